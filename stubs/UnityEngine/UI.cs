// Stand-in for Unity UI (UnityEngine.UI): nothing is drawn; the components keep what the game sets.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        float fill = 1f;
        public Sprite sprite;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : Behaviour
    {
        /// <summary>
        /// Unity's default reference resolution is 800 by 600; this stub starts at 1920 by 1080 and
        /// scales nothing.
        /// </summary>
        public Vector2 referenceResolution = new Vector2(1920f, 1080f);
    }

    public class GridLayoutGroup : Behaviour
    {
        public int constraintCount;
        public Vector2 cellSize;
    }
}

namespace UnityEngine.SceneManagement
{
    // 게임은 이 이름공간을 쓰기만 하고 (using) 아무것도 부르지 않는다
    public static class SceneManager { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        // 버튼을 누르면 엔진이 부른다 (여기서는 호스트나 테스트가)
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}
