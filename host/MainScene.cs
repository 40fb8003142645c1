// The host's part of Unity for the main scene: there is no scene file, so the scene is built from blank
// placeholders: every scene script on an active object, the named objects the scripts look up, a blank for
// each serialized reference the inspector would fill, and blank prefabs for every pooled name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

/// <summary>
/// Build runs in a fixed order: named scene objects first, then one object per Singleton&lt;&gt;
/// subclass plus DataManager, then Fill over every script so null serialized references get blanks,
/// then FillPool for the pooled prefabs, then Configure for the few values scripts compare. Each
/// later step reads what an earlier one made.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// BootScene uses this as LoadManager.nextLoadLevel, and Build writes it to
    /// Application.loadedLevelName.
    /// </summary>
    public const string Name = "Main";

    /// <summary>
    /// Inactive root kept across scene loads. Pooled prefabs, asset objects and blanks for prefab
    /// slots sit under it, and Blank skips everything beneath it when it looks for the scene's
    /// single instance of a script.
    /// </summary>
    static GameObject prefabRoot;
    /// <summary>
    /// Objects Fill has already visited, compared by reference so equality overrides on engine
    /// objects cannot merge two of them. It stops Fill looping through references that point back
    /// at each other, and it keeps a prefab from being filled twice.
    /// </summary>
    static readonly HashSet<object> filled = new HashSet<object>(ReferenceEqualityComparer.Instance);

    // 이름으로 풀에서 꺼내는 프리팹과 호출하는 쪽이 쓰는 컴포넌트
    static readonly string[] Enemies = { "E_Plane_Easy", "E_Plane_WW1_A_0", "E_Plane_WW1_A_1", "E_Plane_WW2_A", "E_Plane_WW2_B", "E_Plane_WW2_C", "EnemyA", "EnemyItemA", "EnemyBoss_1", "EnemyBoss_2", "EnemyBoss_3" };
    static readonly string[] Bullets = { "bullet_Enemy", "bullet_EnemyBoss", "bullet_PC", "bullet_PC_Iron", "bullet_PC_Roket", "bullet_Grenade", "bullet_Laser" };
    static readonly string[] Effects = { "Eff_Smoke_1", "Eff_Smoke_2", "EFF_Evasion", "Eff_Shield", "Eff_Shield_Break", "Eff_Explode", "Eff_Explode_Mine", "Eff_Grenade", "Eff_BulletIron", "Eff_DMG", "EFF_DMG_PC", "EFF_GetItem", "Eff_SlimeBreak", "Eff_Bomb" };
    static readonly string[] TextCanvases = { "Canvas_CharInfo", "Canvas_GetTime", "Canvas_ItemInfo", "Canvas_EscapeMass", "Canvas_Good" };
    static readonly string[] Items = { "ItemBullet", "ItemHeart", "ItemCoin", "ItemGem", "ItemRotUp", "ItemRangeUp", "ItemHeartFull", "ItemPowUp", "ItemBomb", "ItemShield", "ItemSpeedUp", "ItemGlistium", "ItemBulletInfi", "ItemHeartUp", "ItemBulletUp", "ItemWingMan", "ItemTimer15", "ItemTimer30", "ItemTimer60" };
    /// <summary>
    /// Also gives the child names "GetItem_" plus each entry; each child gets an Animator and is
    /// made under the blank for ItemManager.secondCam.
    /// </summary>
    static readonly string[] GetItemIcons = { "Bullet", "HP", "HPFull", "Coin", "Gem", "RotUp", "SpeedUp", "RangeUp", "PowUp", "Timer15", "Timer30", "Timer60", "Shield", "BullInfi", "Magnet", "HPUp", "BulletUp" };
    static readonly string[] Canvases = { "Canvas_Title", "Canvas_Main", "Canvas_Fade", "Canvas_MainMenu", "Canvas_Garage", "Canvas_GarageBack", "Canvas_Challenge", "Canvas_RandomBox", "Canvas_Shop", "Canvas_GameOver", "Canvas_Reward", "Canvas_DailyGift", "Canvas_LogBook", "Canvas_ADS" };
    /// <summary>
    /// Each entry becomes a child of GRP_Cameras with a Camera. Camera_Main is made separately
    /// inside Camera_Main_GRP/Cam_Play.
    /// </summary>
    static readonly string[] Cameras = { "Camera_UI", "Camera_Title", "Camera_Fade", "Camera_MainMenu", "Camera_Garage_UI", "Camera_Garage_3D", "Camera_Garage_Base", "Camera_Challenge", "Camera_RandomBox", "Camera_RandomBox_3D", "Camera_Shop", "Camera_GameOver", "Camera_Reward", "Camera_Reward_3D", "Camera_DailyGift", "Camera_LogBook", "Camera_ADS" };

    // 코드가 인덱스로 읽는 배열의 크기 (나머지는 DefaultArray)
    const int DefaultArray = 3;
    /// <summary>
    /// Keys are the declaring type's name and the field name, as Fill builds them. For example,
    /// UIManager.animCoinVals gets two blanks and FireCtrl.firePoints_sub an empty array. Unlisted
    /// keys starting with SC_LevelEmblem get 5, and every other unlisted key gets DefaultArray.
    /// </summary>
    static readonly Dictionary<string, int> ArraySizes = new Dictionary<string, int>
    {
        { "SC_Planes.attTypeImgs", 21 }, { "SC_LevelEmblem.img_Lv18", 1 }, { "ResultBarCtrl.resultBars", 3 },
        { "TaskManager.taskBars", 3 }, { "PlaneInfoDispCtrl.jicsaws", 10 }, { "DailyGiftCtrl.bars", 7 },
        { "ChallengeManager.medalSources", 4 }, { "PlaneInfoDispCtrl.abilLvBarImgs", 10 }, { "LanguageCtrl.btns", 4 },
        { "UIManager.animCoinVals", 2 }, { "UIManager.animGemVals", 2 }, { "Joystick.joyImgs", 2 },
        { "FireCtrl.firePoints", 2 }, { "FireCtrl.firePoints_sub", 0 }, { "SoundManager.sfxGetItem", 4 },
    };

    // 코드가 그 자리의 오브젝트에서 GetComponent로 찾는 컴포넌트
    static readonly Dictionary<string, Type[]> Extras = new Dictionary<string, Type[]>
    {
        { "ShopManager.contentsRect", new[] { typeof(GridLayoutGroup) } },
        { "LogBookManager.scrollContents", new[] { typeof(GridLayoutGroup) } },
        { "GarageManager.garagePoint", new[] { typeof(GaragePlane) } },
        { "EnemyBase.eIconSource", new[] { typeof(IconMov) } },
        { "EnemyMissile.eIconSource", new[] { typeof(IconMov) } },
        { "EnemySlime.eIconSource", new[] { typeof(IconMov) } },
        { "WingManBase.eIconSource", new[] { typeof(IconMov) } },
        { "Item.itemIconSource", new[] { typeof(IconMov) } },
        { "Item.itemIconSource2", new[] { typeof(IconMov) } },
        { "UIManager.hpIconSource", new[] { typeof(HPIconCtrl) } },
        { "ResultBarCtrl.btnPresent", new[] { typeof(Button) } },
        { "ResultBarCtrl.btnRndBox", new[] { typeof(Button) } },
        { "ResultBarCtrl.btnSell", new[] { typeof(Button) } },
        { "ResultBarCtrl.btnAD", new[] { typeof(Button) } },
        { "ResultBarCtrl.btnNoAD", new[] { typeof(Button) } },
    };

    // 코드가 그 자리의 오브젝트 아래에서 이름으로 찾는 자식 ("이름:컴포넌트")
    static readonly Dictionary<string, string[]> Children = new Dictionary<string, string[]>
    {
        { "UIManager.bulletBarGroup", new[] { "bar_bullet:UnityEngine.UI.Image", "bar_bg:UnityEngine.UI.Image" } },
        { "UIManager.textCombo", new[] { "Fill:UnityEngine.UI.Image" } },
        { "GarageManager.grpPlaneCnt", new[] { "Text_Get:UnityEngine.UI.Text", "Text_Total:UnityEngine.UI.Text" } },
        { "PlaneInfoDispCtrl.grpJicsaw", Enumerable.Range(0, 10).Select(i => "Piece_" + i + ":UnityEngine.UI.Image:JicsawCtrl").ToArray() },
        { "ItemManager.secondCam", GetItemIcons.Select(n => "GetItem_" + n + ":UnityEngine.Animator").ToArray() },
        { "FireCtrl.firePoints", new[] { "Particle_Shell:UnityEngine.ParticleSystem", "Particle_MuzzleFlash:UnityEngine.ParticleSystem" } },
    };

    // 프리팹 자리: 씬 밖 (비활성 Prefabs 아래)에 둔다
    static readonly HashSet<string> Prefabs = new HashSet<string>
    {
        "GarageManager.garagePoint", "GaragePlane.shadow", "EnemyBase.eIconSource", "EnemyMissile.eIconSource", "EnemySlime.eIconSource",
        "WingManBase.eIconSource", "Item.itemIconSource", "Item.itemIconSource2", "LogBookManager.barSource", "UIManager.hpIconSource",
        "ResultBarCtrl.btnPresent", "ResultBarCtrl.btnRndBox", "ResultBarCtrl.btnSell", "ResultBarCtrl.btnAD", "ResultBarCtrl.btnNoAD",
        "ResultBarCtrl.imgNoAD", "ResultBarCtrl.imgNoVideoAD", "ResultBarCtrl.imgUFO", "ResultBarCtrl.imgPackage", "BackGroundManager.pcTarget",
    };

    /// <summary>
    /// For these types and every Singleton&lt;&gt; subclass, Blank returns the existing scene
    /// instance instead of a new blank, so all references to them share one object.
    /// </summary>
    static readonly HashSet<Type> Shared = new HashSet<Type> { typeof(LanguageCtrl), typeof(PlaneInfoDispCtrl), typeof(CameraTarget), typeof(Joystick) };

    // 코드가 실행 중에 채우는 자리: 인스펙터에서는 비어 있다
    static readonly HashSet<string> Runtime = new HashSet<string>
    {
        "GameManager.pc", "GarageManager.selPlane", "WaveManager.pc", "GaragePlane.plane", "PlaneBase.missileLockTarget", "PlaneBase.joyStick",
        "EnemyBase.eIcon", "EnemyMissile.eIcon", "EnemySlime.eIcon", "PlaneBase.effShield", "PlaneBase.effShieldBreak",
        "Plane.anim", "Plane.bodyColl", "EnemyBase.grpHpbar", "Item.itemColl", "EnemySlime.collider",
        "ResultBar.btn",
    };

    /// <summary>Builds the main scene; its scripts wake on the next frame.</summary>
    public static void Build()
    {
        // Cleared on each build so the visited set covers only this build's objects.
        filled.Clear();
        EngineLoop.Loading = true;
        Application.loadedLevel = 1;
        Application.loadedLevelName = Name;
        // Cleared so a later RunUntilLevelRequested does not return at once with the level the
        // boot scene asked for.
        Application.RequestedLevel = null;
        prefabRoot = new GameObject("Prefabs");
        // Deactivated at once, so every prefab and blank parented under it is inactive in the
        // hierarchy.
        prefabRoot.SetActive(false);
        // 프리팹과 에셋은 씬을 다시 읽어도 남는다
        UnityEngine.Object.DontDestroyOnLoad(prefabRoot);

        // 이름으로 찾는 씬 오브젝트
        GameObject canvasGrp = new GameObject("GRP_Canvas");
        foreach (string n in Canvases)
        {
            // Each canvas gets a Canvas and an Animator. RunToMainMenu finds the title canvas by
            // the path GRP_Canvas/Canvas_Title.
            GameObject c = Child(canvasGrp, n);
            c.AddComponent<Canvas>();
            c.AddComponent<Animator>();
        }
        // RunToMainMenu calls StartLoading on this AnimEvent to raise what the title animation's
        // event would.
        canvasGrp.transform.Find("Canvas_Title").gameObject.AddComponent<AnimEvent>();
        GameObject canvasMain = canvasGrp.transform.Find("Canvas_Main").gameObject;
        canvasMain.AddComponent<CanvasScaler>();
        Child(canvasMain, "Group_HP");
        Child(canvasMain, "Group_EIcon");
        Child(canvasMain, "Group_ItemIcon");
        // This Joystick exists before Fill runs, so any Joystick field resolves to it through
        // Shared. JoysticOption.joysticTr is pointed at the same object further down.
        Child(canvasMain, "Group_Joystick").AddComponent<Joystick>();
        Child(canvasGrp.transform.Find("Canvas_Fade").gameObject, "Image_FadeBlack").AddComponent<Animator>();

        GameObject camGrp = new GameObject("GRP_Cameras");
        GameObject mainGrp = Child(camGrp, "Camera_Main_GRP");
        mainGrp.AddComponent<Animator>();
        GameObject camPlay = Child(mainGrp, "Cam_Play");
        camPlay.AddComponent<CameraFollow>();
        GameObject camMain = Child(camPlay, "Camera_Main");
        // The tag marks this Camera as the main camera; its path is
        // GRP_Cameras/Camera_Main_GRP/Cam_Play/Camera_Main.
        camMain.tag = "MainCamera";
        camMain.AddComponent<Camera>();
        camMain.AddComponent<Animator>();
        foreach (string n in Cameras) Child(camGrp, n).AddComponent<Camera>();

        // Placed 10 units up and made before the scripts, so it exists when they look it up by
        // name.
        new GameObject("PlaneSpawn").transform.position = new Vector3(0f, 10f, 0f);
        GameObject garage = new GameObject("GRP_Garage");
        Child(garage, "GRP_GaragePlanes");
        Child(garage, "Pos_Target");
        // Made before Fill so CameraTarget fields, which Shared redirects, find this object
        // instead of getting a blank.
        new GameObject("CameraTarget").AddComponent<CameraTarget>();

        // 씬 스크립트: 싱글톤마다 하나, DataManager는 FPSDisplay와 함께
        foreach (Type t in typeof(GameManager).Assembly.GetTypes())
            if (t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(Singleton<>))
                Shape(UiBlank(new GameObject(t.Name)).AddComponent(t));
        // DataManager is made by hand rather than by the Singleton<> loop. It must exist before
        // FillPool, which reads the planes list that Fill creates for it through FillAsset.
        GameObject data = new GameObject("DataManager");
        data.AddComponent<DataManager>();
        data.AddComponent<FPSDisplay>();
        // 아무도 참조하지 않는 씬 스크립트
        JoysticOption joyOption = UiBlank(Child(canvasGrp.transform.Find("Canvas_MainMenu").gameObject, "Group_JoyOption")).AddComponent<JoysticOption>();
        // Set by hand because Fill only touches null fields. Once this points at the joystick
        // group, Fill leaves it alone instead of making a blank.
        joyOption.joysticTr = canvasMain.transform.Find("Group_Joystick");

        // 인스펙터가 채웠을 참조
        foreach (GameObject go in EngineLoop.AllObjects.ToArray())
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Fill(mb, 0);
        // Runs after Fill because the pool's prefabs include the planes and stages that Fill
        // created while filling DataManager's and BackGroundManager's asset fields.
        FillPool();
        // Runs last because every field it writes into (progBar, btnHP, btnPow, challBar1..4,
        // btns) is a blank made by Fill.
        Configure();
        EngineLoop.Loading = false;
    }

    /// <summary>Runs the scene as Unity would from the title: 5 s on the title, the title animation's
    /// StartLoading event, the pools filling, then 6 s on the main menu (room MAIN).</summary>
    public static void RunToMainMenu()
    {
        // Five seconds on the title before its loading event is raised.
        EngineLoop.Run(5f);
        GameObject.Find("GRP_Canvas/Canvas_Title").GetComponent<AnimEvent>().StartLoading();
        // Runs at most 600 frames of 1/30 s, 20 s in all, and stops early once
        // ObjectPoolManager.FillPools sets loadingDone after its last pool.
        for (int i = 0; i < 600 && !GameManager.Instance.loadingDone; i++) EngineLoop.RunFrame(1f / 30f);
        // Six more seconds of frames before Program reads the room, currencies and selected plane.
        EngineLoop.Run(6f);
    }

    /// <summary>The values the inspector sets that the code tells apart.</summary>
    static void Configure()
    {
        UIManager ui = UnityEngine.Object.FindObjectOfType<UIManager>();
        // FillPools scales its progress by this value, so with 100 the progress runs from 0 to
        // 100.
        ui.maxProgress = 100f;
        // Gives the progress bar a 400 by 20 size instead of a blank's default.
        ui.progBar.sizeDelta = new Vector2(400f, 20f);
        PlaneInfoDispCtrl info = UnityEngine.Object.FindObjectOfType<PlaneInfoDispCtrl>();
        // Blanks would all share the enum's zero value, so each upgrade button gets its own type
        // here.
        info.btnHP.type = UpgradeBtn.UPTYPE.HP;
        info.btnPow.type = UpgradeBtn.UPTYPE.POW;
        ChallengeManager chall = UnityEngine.Object.FindObjectOfType<ChallengeManager>();
        // Each challenge bar gets its own ChallengeType, from bar 1 to bar 4.
        chall.challBar1.type = ChallengeBar.ChallengeType.TIMEATT;
        chall.challBar2.type = ChallengeBar.ChallengeType.MISSILE;
        chall.challBar3.type = ChallengeBar.ChallengeType.ONEKILL;
        chall.challBar4.type = ChallengeBar.ChallengeType.SLIME;
        LanguageCtrl lang = UnityEngine.Object.FindObjectOfType<LanguageCtrl>();
        // lang.btns has 4 entries from ArraySizes, so the buttons get LanType values 0 to 3 in
        // array order.
        for (int i = 0; i < lang.btns.Length; i++) lang.btns[i].type = (LanguageCtrl.LanType)i;
    }

    /// <summary>
    /// Gives a blank the components scripts commonly fetch with GetComponent: an Animator, an
    /// Image, a Button and a child named Text holding a Text. It returns the same object so calls
    /// can be chained.
    /// </summary>
    static GameObject UiBlank(GameObject go)
    {
        go.AddComponent<Animator>();
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        Child(go, "Text").AddComponent<Text>();
        return go;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        // The RectTransform is added before parenting so UI children have one. SetParent with
        // false keeps the local values instead of compensating for the parent's transform.
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// Makes a named child of prefabRoot that carries only T, so the prefab stays inactive along
    /// with its parent.
    /// </summary>
    static T Prefab<T>(string name) where T : Component
    {
        GameObject go = Child(prefabRoot, name);
        T c = go.AddComponent<T>();
        return c;
    }

    /// <summary>
    /// Collects every pooled prefab in a fixed order, fills their scripts' references, and hands
    /// the array to the scene's ObjectPoolManager, whose FillPools copies them later.
    /// </summary>
    static void FillPool()
    {
        ObjectPoolManager pool = UnityEngine.Object.FindObjectOfType<ObjectPoolManager>();
        List<GameObject> prefabs = new List<GameObject>();
        foreach (string n in Enemies)
        {
            // 모델 (첫 Animator), HP 바, 조준 표시; 적 종류는 이름으로
            GameObject go = Child(prefabRoot, n);
            // The Model child is added first, so it holds the first Animator under the enemy.
            Child(go, "Model").AddComponent<Animator>();
            Child(Child(Child(go, "Canvas"), "Group_HPBar"), "bar_hp").AddComponent<Image>();
            Child(go, "Canvas_Sight").AddComponent<Animator>();
            EnemyBase e = go.AddComponent<EnemyBase>();
            // The type follows the name: E_Plane_Easy is EASY, EnemyA and E_Plane_WW2_C are
            // MIDDLE, EnemyItemA is ITEM and the rest are BASIC. For bosses, n[10] is the digit
            // after "EnemyBoss_", so EnemyBoss_3 gives BOSS1 + 2.
            e.eType = n == "E_Plane_Easy" ? EnemyBase.ENEMYTYPE.EASY : n == "EnemyA" || n == "E_Plane_WW2_C" ? EnemyBase.ENEMYTYPE.MIDDLE
                : n == "EnemyItemA" ? EnemyBase.ENEMYTYPE.ITEM : n.StartsWith("EnemyBoss_") ? EnemyBase.ENEMYTYPE.BOSS1 + (n[10] - '1') : EnemyBase.ENEMYTYPE.BASIC;
            e.tag = "Enemy";
            e.gameObject.AddComponent<FireCtrl>();
            e.gameObject.AddComponent<SphereCollider>();
            prefabs.Add(e.gameObject);
        }
        // 폭발 범위 검사 (OverlapSphere)와 총알이 찾는 태그와 콜라이더
        foreach (Component h in new Component[] { Prefab<EnemyMissile>("Enemy_Missile_A"), Prefab<EnemyMine>("Enemy_Mine"), Prefab<EnemySlime>("Enemy_Slime") })
        {
            // Each hazard gets its own tag and a SphereCollider on its root.
            h.tag = h is EnemyMissile ? "MISSILE" : h is EnemyMine ? "MINE" : "EnemySlime";
            h.gameObject.AddComponent<SphereCollider>();
            prefabs.Add(h.gameObject);
        }
        prefabs.Add(Prefab<AirMine>("E_AirMine").gameObject);
        prefabs.Add(Prefab<PCMissile>("pc_Missile").gameObject);
        foreach (string n in Bullets)
        {
            BulletCtrl b = Prefab<BulletCtrl>(n);
            b.gameObject.AddComponent<MeshRenderer>();
            b.gameObject.AddComponent<SphereCollider>();
            prefabs.Add(b.gameObject);
        }
        foreach (string n in Effects)
        {
            GameObject e = Child(prefabRoot, n);
            e.AddComponent<ParticleSystem>();
            // Each effect has a ParticleSystem on its root and another on a child named Particle.
            Child(e, "Particle").AddComponent<ParticleSystem>();
            prefabs.Add(e);
        }
        foreach (string n in TextCanvases)
        {
            GameObject c = Child(prefabRoot, n);
            GameObject t = Child(c, "Text");
            t.AddComponent<Text>();
            t.AddComponent<Animator>();
            prefabs.Add(c);
        }
        foreach (string n in Items)
        {
            // 아이템 종류는 이름으로 (ItemHeartUp = HPUP, ItemBulletInfi = INFINITE), 콜라이더는 루트에
            Item item = Prefab<Item>(n);
            // Drops the "Item" prefix, upper-cases the rest and renames two cases. ItemHeartUp
            // gives HEARTUP, then HPUP; ItemBulletInfi gives INFINITE; ItemCoin gives COIN.
            // Enum.Parse throws if a result is not an ITEMTYPE member.
            string kind = n.Substring(4).ToUpper().Replace("HEARTUP", "HPUP").Replace("BULLETINFI", "INFINITE");
            item.type = (Item.ITEMTYPE)Enum.Parse(typeof(Item.ITEMTYPE), kind);
            item.gameObject.AddComponent<SphereCollider>();
            prefabs.Add(item.gameObject);
        }

        DataManager dm = UnityEngine.Object.FindObjectOfType<DataManager>();
        // These are the 20 plane prefabs FillAsset made when Fill reached the DataManager's
        // SC_Planes field.
        prefabs.AddRange(dm.planes.pcPlanes);
        SC_Stages stages = UnityEngine.Object.FindObjectOfType<BackGroundManager>().stageSource;
        // The three regular and four challenge stages that FillAsset made.
        foreach (StageCtrl s in stages.stages.Concat(stages.challStages)) prefabs.Add(s.gameObject);
        foreach (GameObject p in prefabs)
            foreach (MonoBehaviour mb in p.GetComponentsInChildren<MonoBehaviour>(true)) Fill(mb, 1);
        // Replaces the pool's list. With the 20 planes and 7 stages FillAsset made, it holds 11
        // enemies + 3 hazards + 2 missiles + 7 bullets + 14 effects + 5 text canvases + 19 items +
        // 27 = 88 prefabs.
        pool.prefabs = prefabs.ToArray();
    }

    static bool Serialized(FieldInfo f)
    {
        // Matches the fields the inspector would set: instance fields that are not readonly,
        // [NonSerialized] or [HideInInspector], and that are either public or marked
        // [SerializeField].
        return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && !f.IsDefined(typeof(HideInInspector), false)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
    }

    /// <summary>A blank for each null serialized Object reference (and each empty array of them).</summary>
    static void Fill(object owner, int depth)
    {
        // Stops on null, beyond depth 3, or when the owner was already visited; the Add call both
        // tests for a visit and records it.
        if (owner == null || depth > 3 || !filled.Add(owner)) return;
        // Null for assets, so their blanks are parented under prefabRoot.
        GameObject at = (owner as Component)?.gameObject;
        // Walks up the class chain so inherited fields are filled too, stopping at the engine base
        // classes. DeclaredOnly yields each field once, keyed by the class that declares it, so
        // eIcon declared in EnemyBase is "EnemyBase.eIcon" on every subclass.
        for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!Serialized(f)) continue;
                Type ft = f.FieldType;
                string key = t.Name + "." + f.Name;
                // Fields in Runtime stay null for the scripts to set themselves.
                if (Runtime.Contains(key)) continue;
                if (typeof(UnityEngine.Object).IsAssignableFrom(ft))
                {
                    // The cast makes the null test use the engine's equality for Object. Only
                    // empty fields are replaced, so values already set by Build or FillAsset are
                    // kept.
                    if ((UnityEngine.Object)f.GetValue(owner) == null) f.SetValue(owner, Blank(ft, f.Name, at, depth, key));
                }
                else if (ft.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(ft.GetElementType()))
                {
                    Array a = (Array)f.GetValue(owner);
                    // Arrays that already have elements are kept as they are.
                    if (a != null && a.Length > 0) continue;
                    // For example, SC_Planes.attTypeImgs gets 21, SC_LevelEmblem.img_Lv18 gets 1,
                    // any other SC_LevelEmblem field gets 5, and any other unlisted array gets 3.
                    int n = ArraySizes.TryGetValue(key, out int size) ? size : key.StartsWith("SC_LevelEmblem") ? 5 : DefaultArray;
                    a = Array.CreateInstance(ft.GetElementType(), n);
                    // Every element uses the field's key, so Extras, Children and Prefabs apply to
                    // each element. Blanks are named like resultBars_0, resultBars_1.
                    for (int i = 0; i < n; i++) a.SetValue(Blank(ft.GetElementType(), f.Name + "_" + i, at, depth, key), i);
                    f.SetValue(owner, a);
                }
            }
        }
    }

    static object Blank(Type t, string name, GameObject parent, int depth, string key)
    {
        // 씬에 하나뿐인 스크립트는 그것을 가리킨다
        if (Shared.Contains(t) || (t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(Singleton<>)))
        {
            // Searches only objects outside prefabRoot, so a prefab's reference points to the live
            // scene instance and never to another prefab. If none is found, a blank is made below.
            UnityEngine.Object one = EngineLoop.AllObjects.Where(g => g.transform.root.gameObject != prefabRoot)
                .Select(g => (UnityEngine.Object)g.GetComponent(t)).FirstOrDefault(c => c != null);
            if (one != null) return one;
        }
        if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
        {
            // 빈 UI 오브젝트: 코드가 GetComponent로 찾는 Animator, Image, Button, 자식 Text와 이 자리만의 컴포넌트를 붙인다
            GameObject go = UiBlank(Child(parent != null && !Prefabs.Contains(key) ? parent : prefabRoot, name));
            if (Children.TryGetValue(key, out string[] kids))
                foreach (string k in kids)
                {
                    string[] nt = k.Split(':');
                    GameObject kid = Child(go, nt[0]);
                    // Each "name:Type:Type" entry becomes a child with those components. A type
                    // name Type.GetType cannot resolve is looked up in the assembly that holds
                    // Image, so "Piece_3:UnityEngine.UI.Image:JicsawCtrl" gives a child Piece_3
                    // with an Image and a JicsawCtrl.
                    for (int i = 1; i < nt.Length; i++) kid.AddComponent(Type.GetType(nt[i]) ?? typeof(Image).Assembly.GetType(nt[i]));
                }
            List<Type> types = new List<Type>();
            if (Extras.TryGetValue(key, out Type[] extra)) types.AddRange(extra);
            // Transform types are skipped because the object already has one. The field's own type
            // is added after any extras.
            if (typeof(Component).IsAssignableFrom(t) && !typeof(Transform).IsAssignableFrom(t)) types.Add(t);
            foreach (Type e in types)
            {
                // Reuses a component UiBlank already added, such as Button or Image, instead of
                // adding a second one.
                Component c = go.GetComponent(e) ?? go.AddComponent(e);
                Shape(c);
                // Each blank's own references are filled one level deeper, so a chain stops once
                // depth passes 3.
                Fill(c, depth + 1);
            }
            if (t == typeof(GameObject)) return go;
            if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
            return go.GetComponent(t);
        }
        if (typeof(ScriptableObject).IsAssignableFrom(t))
        {
            // CreateInstance<T> is called through reflection because the asset type is only known
            // at run time.
            ScriptableObject so = (ScriptableObject)typeof(ScriptableObject).GetMethod("CreateInstance", Type.EmptyTypes).MakeGenericMethod(t).Invoke(null, null);
            FillAsset(so);
            return so;
        }
        // TextAsset fields stay null.
        if (t == typeof(TextAsset)) return null;
        // Any other engine object is created with its constructor, private ones included, and
        // named after the field.
        UnityEngine.Object o = (UnityEngine.Object)Activator.CreateInstance(t, true);
        o.name = name;
        return o;
    }

    /// <summary>The named children that the code looks up on a component's object.</summary>
    static void Shape(Component c)
    {
        GameObject go = c.gameObject;
        switch (c)
        {
            case DailyGiftBar _:
                foreach (string n in new[] { "Text_dayVal", "Text_day", "Text_val" }) Child(go, n).AddComponent<Text>();
                foreach (string n in new[] { "Image_icon", "Image_icon2" }) Child(go, n).AddComponent<Image>();
                break;
            case ResultBar _:
                Child(go, "Text").AddComponent<Text>();
                Child(go, "Btn_Position");
                break;
            case LevelIconCtrl _:
                foreach (string n in new[] { "GRP_Big", "GRP_Small" })
                {
                    GameObject grp = Child(go, n);
                    // Five Icon_ children, each with an Image, under both GRP_Big and GRP_Small.
                    for (int i = 0; i < 5; i++) Child(grp, "Icon_" + i).AddComponent<Image>();
                }
                break;
            case UpgradeBtn _:
                Child(go, "Text_Price").AddComponent<Text>();
                break;
            case GaragePlane _:
                Child(go, "Table");
                break;
            case IconMov _:
                Child(go, "Image_Fill").AddComponent<Image>();
                break;
            case UseItem _:
                foreach (string n in new[] { "Image_Front", "Image_Back" }) Child(go, n).AddComponent<Image>();
                break;
        }
    }

    static void FillAsset(ScriptableObject so)
    {
        switch (so)
        {
            case SC_Planes planes:
                List<GameObject> pc = new List<GameObject>();
                // Twenty player planes, PC_Plane_0 to PC_Plane_19, under prefabRoot.
                for (int i = 0; i < 20; i++) pc.Add(PlanePrefab("PC_Plane_" + i));
                // 기체마다 공격 방식 Type1..Type20 (9: 유탄, 10: 미사일)
                for (int i = 0; i < pc.Count; i++) pc[i].GetComponent<PlaneBase>().attType = (Plane.ATTTYPE)i;
                // 0과 15..19는 랜덤 박스와 격납고 구매로 얻는 기체: 15..19는 스토어 상품 id를 가진다
                string[] iapIds = { IAPManager.PRODUCT_PLANE_WW1_B, IAPManager.PRODUCT_PLANE_WW1_C, IAPManager.PRODUCT_PLANE_WW1_E, IAPManager.PRODUCT_PLANE_WW1_F, IAPManager.PRODUCT_PLANE_WW1_G };
                // Index 15 + i pairs plane 15 with the first product id and plane 19 with the
                // fifth.
                for (int i = 0; i < iapIds.Length; i++) pc[15 + i].GetComponent<PlaneBase>().iapId = iapIds[i];
                planes.pcPlanes = pc.ToArray();
                // The groups are contiguous index ranges: goods 1 to 3, pay 4 to 7, challenge 8 to
                // 11, boss 12 to 14. For example, Skip(4).Take(4) picks 4, 5, 6 and 7.
                planes.goodsPlanes = pc.Skip(1).Take(3).Select(p => p.GetComponent<PlaneBase>()).ToArray();
                planes.payPlanes = pc.Skip(4).Take(4).Select(p => p.GetComponent<PlaneBase>()).ToArray();
                planes.challPlanes = pc.Skip(8).Take(4).Select(p => p.GetComponent<PlaneBase>()).ToArray();
                planes.bossPlanes = pc.Skip(12).Take(3).Select(p => p.GetComponent<PlaneBase>()).ToArray();
                break;
            case SC_Stages stages:
                // These stage prefabs carry only StageCtrl; Fill in FillPool gives them their
                // references later.
                stages.stages = Enumerable.Range(0, 3).Select(i => Prefab<StageCtrl>("Stage_" + i)).ToArray();
                stages.challStages = Enumerable.Range(0, 4).Select(i => Prefab<StageCtrl>("ChallStage_" + i)).ToArray();
                break;
        }
        // Filled after the arrays are set, so those arrays count as non-empty and only the
        // remaining fields get blanks.
        Fill(so, 0);
    }

    /// <summary>
    /// Tagged Player, with a Model child holding an Animator and a SkinnedMeshRenderer, a camTarget
    /// child, and FireCtrl and a SphereCollider on the root.
    /// </summary>
    static GameObject PlanePrefab(string name)
    {
        GameObject go = Child(prefabRoot, name);
        go.tag = "Player";
        Child(go, "Model").AddComponent<Animator>();
        go.transform.Find("Model").gameObject.AddComponent<SkinnedMeshRenderer>();
        Child(go, "camTarget");
        PlaneBase plane = go.AddComponent<PlaneBase>();
        // 플레이어 비행기의 체력은 강화 레벨 (0..4)로 쓰인다
        plane.maxHP = 3f;
        go.AddComponent<FireCtrl>();
        go.AddComponent<SphereCollider>();
        return go;
    }
}
