// Stands in for Unity's engine: renderers, particles and animators, as plain holders of what is set on them
// (nothing is drawn, emitted or animated), and the layer and sorting-layer names.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Renderer : Component
    {
        private int m_SortingOrder;
        private string m_SortingLayerName = "Default";
        private Material m_Material;

        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
        public int sortingLayerID { get { return SortingLayer.NameToID(m_SortingLayerName); } }
        public Material material { get { return m_Material; } set { m_Material = value; } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        private Sprite m_Sprite;
        private Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    // Sorting layers are known by name; each new name gets the next id ("Default" is 0).
    public struct SortingLayer
    {
        private static readonly List<string> names = new List<string> { "Default" };

        public static int NameToID(string name)
        {
            int id = names.IndexOf(name);
            if (id >= 0) return id;
            names.Add(name);
            return names.Count - 1;
        }
    }

    public struct LayerMask
    {
        private static readonly string[] builtin = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        // The built-in layers; -1 for another name.
        public static int NameToLayer(string layerName) { return System.Array.IndexOf(builtin, layerName); }
    }

    public sealed class ParticleSystem : Component
    {
        private float m_Duration = 5f;
        private float m_StartSizeMultiplier = 1f;
        private MinMaxGradient m_StartColor;
        private MinMaxCurve m_RateOverTime;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play() { }
        public void Stop() { }

        // The modules are views of their particle system: what is set on a copy is set on the system.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration { get { return system.m_Duration; } set { system.m_Duration = value; } }
            public float startSizeMultiplier { get { return system.m_StartSizeMultiplier; } set { system.m_StartSizeMultiplier = value; } }
            public MinMaxGradient startColor { get { return system.m_StartColor; } set { system.m_StartColor = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve rateOverTime { get { return system.m_RateOverTime; } set { system.m_RateOverTime = value; } }
        }

        public struct MinMaxCurve
        {
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(); }
        }

        public struct MinMaxGradient
        {
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(); }
        }
    }

    // Plays nothing.
    public sealed class Animator : Behaviour
    {
        public void Play(string stateName) { }
    }
}
