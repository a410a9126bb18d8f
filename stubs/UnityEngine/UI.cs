// Stand-in for the Unity engine: UnityEvent, the pointer handlers and the UI components. A Graphic
// rebuilds its mesh (a quad over its rect) at the end of a frame in which its text or colour
// changed, and runs each mesh effect of its object over it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal class Persistent
        {
            public Object target;
            public string method;
            public object[] args;
        }
        internal List<Persistent> persistent = new List<Persistent>();
        internal List<Delegate> runtime = new List<Delegate>();

        public void RemoveAllListeners() { runtime.Clear(); }

        protected void InvokeAll(params object[] dynamicArgs)
        {
            foreach (Persistent p in persistent.ToList())
            {
                if (!p.target) continue;
                object[] args = p.args ?? dynamicArgs;
                MethodInfo m = p.target.GetType().GetMethods().FirstOrDefault(x => x.Name == p.method && x.GetParameters().Length == args.Length);
                try
                {
                    m?.Invoke(p.target, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
            foreach (Delegate d in runtime.ToList()) d.DynamicInvoke(dynamicArgs);
        }

        /// <summary>A copy for Instantiate: the inspector's listeners, their targets mapped; not those added at run time.</summary>
        internal UnityEventBase Copy(Func<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistent = persistent.Select(p => new Persistent { target = map(p.target), method = p.method, args = p.args?.Select(a => a is Object o ? map(o) : a).ToArray() }).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { runtime.Add(call); }
        public void Invoke() { InvokeAll(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { runtime.Add(call); }
        public void Invoke(T0 arg0) { InvokeAll(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public class VertexHelper
    {
        List<UIVertex> vertices = new List<UIVertex>();
        List<int> indices = new List<int>();

        public int currentVertCount { get { return vertices.Count; } }
        public void AddVert(UIVertex v) { vertices.Add(v); }
        public void AddTriangle(int a, int b, int c) { indices.AddRange(new[] { a, b, c }); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = vertices[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { vertices[i] = vertex; }
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(indices.Select(i => vertices[i]));
        }
        internal List<UIVertex> Vertices { get { return vertices; } }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>Draws no outline here: nothing is rendered; ColorChange switches it on and off.</summary>
    public class Outline : BaseMeshEffect
    {
        public override void ModifyMesh(VertexHelper vh) { }
    }

    public class Graphic : UIBehaviour
    {
        Color _color = Color.white;
        [NonSerialized] public List<UIVertex> vertices = new List<UIVertex>();

        /// <summary>
        /// Every assignment dirties the graphic, even when the colour is the same. Unity's Graphic
        /// does so only when the colour changes.
        /// </summary>
        public Color color { get { return _color; } set { _color = value; SetVerticesDirty(); } }

        protected void SetVerticesDirty()
        {
            if (!World.dirtyGraphics.Contains(this)) World.dirtyGraphics.Add(this);
        }

        internal void Rebuild()
        {
            if (destroyed) return;
            var vh = new VertexHelper();
            Vector2 size = transform is RectTransform rt ? rt.sizeDelta : new Vector2(100, 100);
            foreach (var corner in new[] { new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, 1), new Vector2(1, -1) })
                vh.AddVert(new UIVertex { position = new Vector3(corner.x * size.x / 2, corner.y * size.y / 2, 0), color = color });
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
            foreach (BaseMeshEffect effect in GetComponents<BaseMeshEffect>()) effect.ModifyMesh(vh);
            vertices = vh.Vertices;
        }
    }

    public class Text : Graphic
    {
        string _text = "";
        /// <summary>
        /// Unlike Unity's Text, an unchanged value still dirties the graphic, and null is kept
        /// rather than turned into an empty string.
        /// </summary>
        public string text { get { return _text; } set { _text = value; SetVerticesDirty(); } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// Any value is kept here. Unity clamps fillAmount to the range 0 to 1.
        /// </summary>
        public float fillAmount = 1;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public struct SpriteState
    {
        public Sprite pressedSprite;
        public Sprite disabledSprite;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public SpriteState spriteState;

        public void OnPointerClick(PointerEventData eventData)
        {
            // No mouse button is checked here. Unity's Button reacts only to the left button.
            if (IsActive() && interactable) onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// A plain field with no clamping to a range and no change event, unlike Unity's Slider,
        /// which clamps the value and raises onValueChanged.
        /// </summary>
        public float value;
    }
}
