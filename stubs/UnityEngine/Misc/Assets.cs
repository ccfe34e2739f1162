// Stand-in for Unity's asset types (Sprite, Texture, Texture2D, Font, Material, TextAsset) as blank named placeholders, and SpriteRenderer.
using System.Text;

namespace UnityEngine
{
    public class Texture : Object { }
    /// <summary>
    /// Holds no size or pixel data here, unlike Unity's Texture2D.
    /// </summary>
    public class Texture2D : Texture { }
    public class Sprite : Object { }
    public class Font : Object { }
    public class Material : Object { }

    public class TextAsset : Object
    {
        byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        public TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }
        public byte[] bytes => data;
        public string text => Encoding.UTF8.GetString(data);
        public override string ToString() => text;
    }

    public class Renderer : Component { }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Sprite m_Sprite;
        public Color color { get => m_Color; set => m_Color = value; }
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }
}
