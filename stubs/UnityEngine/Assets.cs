// Stands in for Unity's engine: assets. ScriptableObject and TextAsset carry data; the art types (Sprite, Texture,
// Material, Shader, Font) are blank holders, and nothing draws with them.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        /// <summary>
        /// Internal here, and it runs only the constructor; Unity's public CreateInstance also
        /// calls Awake and OnEnable.
        /// </summary>
        internal static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset(string text) { m_Text = text; }

        public string text { get { return m_Text; } }
        public override string ToString() { return m_Text; }
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    public class Texture : Object
    {
        internal int m_Width = 100;
        internal int m_Height = 100;

        internal Texture() { }

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public sealed class Texture2D : Texture
    {
        internal Texture2D() { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
        }

        // There are no pixels: reading and applying them does nothing.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        internal RenderTexture() { }

        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
        }
    }

    // A placeholder sprite is 100 x 100 pixels.
    public sealed class Sprite : Object
    {
        private Rect m_Rect = new Rect(0f, 0f, 100f, 100f);

        internal Sprite() { }

        public Rect rect { get { return m_Rect; } }
        public Rect textureRect { get { return m_Rect; } }

        /// <summary>
        /// Keeps only the rect; Unity's sprite also keeps the texture, pivot and pixelsPerUnit.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite sprite = new Sprite();
            sprite.m_Rect = rect;
            return sprite;
        }
    }

    public sealed class Shader : Object
    {
        internal Shader() { }
    }

    public class Material : Object
    {
        internal Material() { }

        public Material(Shader shader) { }

        public void SetFloat(string name, float value) { }
        public void SetTexture(string name, Texture value) { }
    }

    public sealed class Font : Object
    {
        internal Font() { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Does nothing; Unity draws source into dest through the material.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
}
