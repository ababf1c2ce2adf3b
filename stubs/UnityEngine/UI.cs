// Stand-in for UnityEngine's UI module (UnityEngine.UI), its events (UnityEngine.Events) and the
// empty UnityEngine.Rendering namespace: graphics rebuilt through mesh effects, and controls that
// call what the scene binds to them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) { listeners.Add(call); }
        public void Invoke() { foreach (Action a in listeners.ToList()) a(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<Action<T0>> listeners = new List<Action<T0>>();
        public void AddListener(Action<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg) { foreach (Action<T0> a in listeners.ToList()) a(arg); }
    }
}

namespace UnityEngine.Rendering
{
    // Imported by PhysicalSpotlight; nothing of it is used.
    internal static class Unused { }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        internal readonly List<UIVertex> vertices = new List<UIVertex>();
        public int currentVertCount { get { return vertices.Count; } }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = vertices[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { vertices[i] = vertex; }
    }

    // A graphic is one quad in its colour: top-left, top-right, bottom-right, bottom-left.
    public class Graphic : MonoBehaviour
    {
        Color graphicColor = Color.white;
        [NonSerialized] internal bool dirty = true;
        [NonSerialized] public UIVertex[] mesh = new UIVertex[0];

        public Color color
        {
            get { return graphicColor; }
            set { graphicColor = value; SetVerticesDirty(); }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public void SetVerticesDirty() { dirty = true; }

        internal void Rebuild()
        {
            dirty = false;
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0, 0, 1, 1);
            var vh = new VertexHelper();
            foreach (Vector2 corner in new[] { new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax), new Vector2(r.xMax, r.yMin), new Vector2(r.xMin, r.yMin) })
            {
                vh.vertices.Add(new UIVertex { position = corner, color = color });
            }
            foreach (BaseMeshEffect effect in gameObject.components.OfType<BaseMeshEffect>().Where(e => e.enabled)) effect.ModifyMesh(vh);
            mesh = vh.vertices.ToArray();
        }
    }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>
    /// Image and RawImage add nothing to Graphic: each draws the plain quad, with no sprite or
    /// texture, unlike Unity's.
    /// </summary>
    public class Image : Graphic { }

    public class RawImage : Graphic { }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    // Setting the value to a new one calls what is bound to it, as Unity's slider does.
    public class Slider : MonoBehaviour
    {
        float sliderValue;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>
        /// There is no min, max or whole-number rounding, so any float is stored as given, whereas
        /// Unity's slider clamps to its range, 0 to 1 by default.
        /// </summary>
        public float value
        {
            get { return sliderValue; }
            set
            {
                if (sliderValue == value) return;
                sliderValue = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Toggle : MonoBehaviour
    {
        bool on = true;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
