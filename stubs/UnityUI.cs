// Stand-in for Unity (not the engine): the UI parts (UnityEngine.UI, UnityEngine.Events) and
// the scene manager, as plain state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Widgets and canvases keep their settings as fields. UnityEvent stores listeners in a list,
    /// and Copy rebuilds an event by passing each listener through a mapping function.
    /// </summary>
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Canvas : Behaviour
    {
        internal override bool NeedsRectTransform { get { return true; } }
        public int sortingOrder;
    }

    public class CanvasGroup : Component
    {
        internal override bool NeedsRectTransform { get { return true; } }
        public float alpha = 1f;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
        internal UnityEvent Copy(Func<Delegate, Delegate> mapListener)
        {
            UnityEvent e = new UnityEvent();
            foreach (UnityAction call in listeners) e.listeners.Add((UnityAction)mapListener(call));
            return e;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        internal override bool NeedsRectTransform { get { return true; } }
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        internal override bool NeedsRectTransform { get { return true; } }
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
        /// <summary>What a tap on the button does: the listeners run when it is active and interactable.</summary>
        public void Press() { if (enabled && interactable && gameObject.activeInHierarchy) onClick.Invoke(); }
    }

    public class HorizontalLayoutGroup : Behaviour
    {
        internal override bool NeedsRectTransform { get { return true; } }
        public bool childForceExpandHeight = true, childForceExpandWidth = true;
        public TextAnchor childAlignment;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int index) { Application.LoadLevel(index); }
    }
}
