/*
 * Keeps one pool of inactive copies for each prefab name. Start launches FillPools, which builds
 * the pools through MakePools, instantiates each pool's quota one pool per frame while raising
 * GameManager's loading progress, and then sets loadingDone. Get and Free also call MakePools, so
 * they work before filling starts. Names are compared with "(Clone)" removed, so a copy returns to
 * its prefab's pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolManager : Singleton<ObjectPoolManager>
{
    // 풀에 넣을 프리팹과 미리 만들 개수 (개수가 없거나 0이면 defaultAmount)
    public GameObject[] prefabs;
    /// <summary>
    /// amounts[i] belongs to prefabs[i]; for example, amounts {10} gives the first pool 10 and the
    /// rest defaultAmount.
    /// </summary>
    public int[] amounts;
    public int defaultAmount = 5;

    private List<ObjectPool> poolList;
    private Dictionary<string, ObjectPool> poolDic;

    void Start()
    {
        StartCoroutine(FillPools());
    }

    void MakePools()
    {
        // Builds the pools only once; later calls return at once.
        if (poolDic != null)
            return;

        poolList = new List<ObjectPool>();
        poolDic = new Dictionary<string, ObjectPool>();

        for (int i = 0; i < prefabs.Length; i++)
        {
            // Null entries are skipped, and so is any later prefab whose name is already pooled;
            // the first one wins.
            if (prefabs[i] == null || poolDic.ContainsKey(PoolName(prefabs[i].name)))
                continue;

            ObjectPool pool = new ObjectPool();
            pool.source = prefabs[i];
            pool.maxAmount = (i < amounts.Length && amounts[i] > 0) ? amounts[i] : defaultAmount;
            pool.folder = new GameObject("Pool_" + PoolName(prefabs[i].name));
            pool.folder.transform.SetParent(transform);

            poolList.Add(pool);
            poolDic.Add(PoolName(prefabs[i].name), pool);
        }
    }

    // 씬 시작 시 풀을 채우며 로딩 진행값을 올린다
    IEnumerator FillPools()
    {
        MakePools();

        int total = 0;
        for (int i = 0; i < poolList.Count; i++)
            total += poolList[i].maxAmount;

        int made = 0;
        for (int i = 0; i < poolList.Count; i++)
        {
            for (int j = 0; j < poolList[i].maxAmount; j++)
            {
                GameObject obj = Instantiate(poolList[i].source, poolList[i].folder.transform);
                obj.SetActive(false);
                poolList[i].unusedList.Add(obj);
            }
            made += poolList[i].maxAmount;
            // For example, with a total of 50 and maxProgress 100, finishing a pool of 5 sets
            // progress to 10. Max keeps a total of 0 from dividing by zero.
            GameManager.Instance.currProgVal = UIManager.Instance.maxProgress * made / Mathf.Max(total, 1);
            yield return null;
        }

        GameManager.Instance.currProgVal = UIManager.Instance.maxProgress;
        // MainScene.RunToMainMenu waits on this flag.
        GameManager.Instance.loadingDone = true;
    }

    // 복사본 이름의 "(Clone)"은 떼고 찾는다
    string PoolName(string name)
    {
        return name.Replace("(Clone)", "");
    }

    public GameObject Get(string name)
    {
        MakePools();

        ObjectPool pool;
        if (!poolDic.TryGetValue(PoolName(name), out pool))
        {
            Debug.LogError("ObjectPoolManager: no pool for " + name);
            return null;
        }

        GameObject obj = null;
        // Null entries in the unused list are dropped until a live one is found.
        while (obj == null && pool.unusedList.Count > 0)
        {
            obj = pool.unusedList[0];
            pool.unusedList.RemoveAt(0);
        }

        // 남은 게 없으면 하나 더 만든다
        if (obj == null)
            obj = Instantiate(pool.source, pool.folder.transform);

        obj.SetActive(true);
        return obj;
    }

    public void Free(GameObject obj)
    {
        if (obj == null)
            return;

        MakePools();

        ObjectPool pool;
        // Objects that have no pool are only deactivated.
        if (!poolDic.TryGetValue(PoolName(obj.name), out pool))
        {
            obj.SetActive(false);
            return;
        }

        // 이미 반납된 것은 무시
        if (pool.unusedList.Contains(obj))
            return;

        obj.SetActive(false);
        obj.transform.SetParent(pool.folder.transform);
        pool.unusedList.Add(obj);
    }

    public void EffectFree(GameObject obj, float delay)
    {
        // Frees the object after delay seconds, through a coroutine on this manager.
        StartCoroutine(FreeDelay(obj, delay));
    }

    IEnumerator FreeDelay(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);
        Free(obj);
    }
}
