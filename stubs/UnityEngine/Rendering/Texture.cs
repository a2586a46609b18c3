// Stand-in for the Unity engine's Texture, Texture2D and TextureFormat (working: keeps its pixels; ReadPixels reads a blank screen).
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        RGBA4444 = 13,
        BGRA32 = 14
    }

    public class Texture : Object
    {
        [SerializeField] protected int m_Width;
        [SerializeField] protected int m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public class Texture2D : Texture
    {
        [SerializeField] Color32[] m_Pixels;
        [SerializeField] TextureFormat m_Format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            m_Width = Math.Max(1, width);
            m_Height = Math.Max(1, height);
            m_Format = textureFormat;
            m_Pixels = new Color32[m_Width * m_Height];
            Color32 white = new Color32(255, 255, 255, 255);
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = white;
        }

        public TextureFormat format { get { return m_Format; } }
        public override int width { get { return m_Width; } set { throw new NotSupportedException("Texture2D width is fixed; use Resize"); } }
        public override int height { get { return m_Height; } set { throw new NotSupportedException("Texture2D height is fixed; use Resize"); } }

        // Out-of-range coordinates repeat (the default wrap mode).
        int Index(int x, int y)
        {
            x %= m_Width;
            y %= m_Height;
            if (x < 0) x += m_Width;
            if (y < 0) y += m_Height;
            return y * m_Width + x;
        }

        Color32 Store(Color c)
        {
            // Every format is stored here as 8 bits per channel, and only RGB24 and RGB565 force
            // alpha to 1, whereas Unity stores pixels in the texture's own format, so RGB565 and
            // the 4444 formats lose precision there.
            if (m_Format == TextureFormat.RGB24 || m_Format == TextureFormat.RGB565) c.a = 1f;
            return c;
        }

        public Color GetPixel(int x, int y) { return m_Pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color) { m_Pixels[Index(x, y)] = Store(color); }

        public Color[] GetPixels() { return GetPixels(0, 0, m_Width, m_Height); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] pixels = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++) pixels[j * blockWidth + i] = GetPixel(x + i, y + j);
            }
            return pixels;
        }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, m_Width, m_Height, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
            }
        }

        /// <summary>
        /// Both Apply overloads do nothing here, where in Unity they upload pixel changes to the
        /// graphics card; pixels set here can already be read back without them.
        /// </summary>
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false)
        {
        }

        // The screen is never drawn here: the pixels read are the blank (black) screen.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int j = 0; j < (int)source.height; j++)
            {
                for (int i = 0; i < (int)source.width; i++)
                {
                    if (destX + i < m_Width && destY + j < m_Height) SetPixel(destX + i, destY + j, Color.black);
                }
            }
        }
    }
}
