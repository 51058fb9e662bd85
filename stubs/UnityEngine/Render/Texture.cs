// Stand-in for the Unity engine (UnityEngine.Texture, Texture2D, RenderTexture, Sprite): art we lack is a blank image of a size, with no pixels to draw.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_width;
        internal int m_height;

        public int width { get { return m_width; } }
        public int height { get { return m_height; } }
    }

    public class Texture2D : Texture
    {
        // A blank placeholder (Resources.Load of art we lack) is 2x2, the size Unity gives an image it cannot read.
        private Texture2D()
            : this(2, 2)
        {
        }

        public Texture2D(int width, int height)
        {
            m_width = width;
            m_height = height;
        }
    }

    public class RenderTexture : Texture
    {
    }

    public sealed class Sprite : Object
    {
        private Texture2D m_texture;
        private Rect m_rect;

        // A blank placeholder sprite covers a placeholder texture.
        private Sprite()
        {
            m_texture = new Texture2D(2, 2);
            m_rect = new Rect(0f, 0f, 2f, 2f);
        }

        public Texture2D texture { get { return m_texture; } }
        public Rect rect { get { return m_rect; } }
    }
}
