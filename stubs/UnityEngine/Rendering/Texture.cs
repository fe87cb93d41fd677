// Stand-in for Unity's UnityEngine.Texture, Texture2D and Sprite (the engine is not on this machine):
// images keep their size; nothing is drawn, and the screen that ReadPixels copies is blank.
namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        [SerializeField] protected int m_Width;
        [SerializeField] protected int m_Height;

        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        [SerializeField] Texture2D m_Texture;
        [SerializeField] Rect m_Rect;

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { m_Texture = texture, m_Rect = rect };

        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;
    }
}
