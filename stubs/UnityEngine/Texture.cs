// Stand-in for Unity's Texture, Texture2D, RenderTexture and Graphics.Blit: textures hold real
// pixels (Color32, rows bottom-up as in Unity); PNG bytes are written with StbImageWriteSharp and
// PNG/JPEG bytes read with StbImageSharp. Nothing is ever drawn into a render texture: its pixels
// stay cleared unless Blit copies a texture into it.
using System;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum RenderTextureFormat
    {
        Default = 7
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        // Only a RenderTexture's size can be set, as in Unity.
        public virtual int width
        {
            get { return m_Width; }
            set { throw new InvalidOperationException("The width of this texture cannot be set."); }
        }

        public virtual int height
        {
            get { return m_Height; }
            set { throw new InvalidOperationException("The height of this texture cannot be set."); }
        }

        // The pixels Graphics.Blit and ReadPixels copy from (width * height, bottom-up), or null.
        internal virtual Color32[] EnginePixels()
        {
            return null;
        }

        // Copies src (sw x sh) into dst (dw x dh), nearest pixel when the sizes differ.
        internal static void CopyScaled(Color32[] src, int sw, int sh, Color32[] dst, int dw, int dh)
        {
            if (sw <= 0 || sh <= 0)
            {
                return;
            }
            for (int y = 0; y < dh; y++)
            {
                int sy = (int)((y + 0.5f) * sh / dh);
                if (sy >= sh)
                {
                    sy = sh - 1;
                }
                for (int x = 0; x < dw; x++)
                {
                    int sx = (int)((x + 0.5f) * sw / dw);
                    if (sx >= sw)
                    {
                        sx = sw - 1;
                    }
                    dst[y * dw + x] = src[sy * sw + sx];
                }
            }
        }
    }

    public class Texture2D : Texture
    {
        private Color32[] m_Pixels;
        private TextureFormat m_Format;

        // A new texture's pixels are clear (all zero).
        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            m_Format = format;
            m_Pixels = new Color32[m_Width * m_Height];
            if (m_Format == TextureFormat.RGB24)
            {
                for (int i = 0; i < m_Pixels.Length; i++)
                {
                    m_Pixels[i].a = 255;
                }
            }
        }

        // Object.Instantiate of a texture: a copy with its own pixels.
        internal override Object CloneAsset()
        {
            Texture2D copy = (Texture2D)base.CloneAsset();
            copy.m_Pixels = (Color32[])m_Pixels.Clone();
            return copy;
        }

        internal override Color32[] EnginePixels()
        {
            return m_Pixels;
        }

        // A pixel outside the texture is ignored.
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
            {
                return;
            }
            m_Pixels[y * m_Width + x] = Stored(color);
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])m_Pixels.Clone();
        }

        // Uploads to the graphics card in Unity; the pixels here are already current.
        public void Apply()
        {
        }

        // Copies the rectangle (pixels, origin bottom-left) of RenderTexture.active to (destX,
        // destY). With no active render texture it would read the screen, which holds no picture
        // here, so the pixels stay as they are.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture active = RenderTexture.active;
            if (active == null)
            {
                return;
            }
            Color32[] src = active.EnginePixels();
            int sw = active.width;
            int sh = active.height;
            int sx0 = (int)source.x;
            int sy0 = (int)source.y;
            int w = (int)source.width;
            int h = (int)source.height;
            for (int j = 0; j < h; j++)
            {
                int sy = sy0 + j;
                int dy = destY + j;
                if (sy < 0 || sy >= sh || dy < 0 || dy >= m_Height)
                {
                    continue;
                }
                for (int i = 0; i < w; i++)
                {
                    int sx = sx0 + i;
                    int dx = destX + i;
                    if (sx < 0 || sx >= sw || dx < 0 || dx >= m_Width)
                    {
                        continue;
                    }
                    m_Pixels[dy * m_Width + dx] = Stored(src[sy * sw + sx]);
                }
            }
        }

        // Real PNG bytes (RGBA, rows top-down as PNG wants).
        public byte[] EncodeToPNG()
        {
            byte[] rgba = TopDownBytes(m_Pixels, m_Width, m_Height, 4);
            using (MemoryStream stream = new MemoryStream())
            {
                StbImageWriteSharp.ImageWriter writer = new StbImageWriteSharp.ImageWriter();
                writer.WritePng(rgba, m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        // Pixels stored bottom-up (as in Unity) turned into top-down RGB (3 channels) or RGBA (4)
        // bytes, as image files want them.
        internal static byte[] TopDownBytes(Color32[] pixels, int width, int height, int channels)
        {
            byte[] bytes = new byte[width * height * channels];
            for (int y = 0; y < height; y++)
            {
                int source = (height - 1 - y) * width;
                int target = y * width * channels;
                for (int x = 0; x < width; x++)
                {
                    Color32 pixel = pixels[source + x];
                    int at = target + x * channels;
                    bytes[at] = pixel.r;
                    bytes[at + 1] = pixel.g;
                    bytes[at + 2] = pixel.b;
                    if (channels == 4)
                    {
                        bytes[at + 3] = pixel.a;
                    }
                }
            }
            return bytes;
        }

        // Reads PNG or JPEG bytes; the texture takes the image's size and becomes ARGB32. Answers
        // false and keeps the texture as it was when the bytes are no readable image.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return false;
            }
            StbImageSharp.ImageResult image;
            try
            {
                image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (image == null || image.Data == null)
            {
                return false;
            }
            m_Width = image.Width;
            m_Height = image.Height;
            m_Format = TextureFormat.ARGB32;
            m_Pixels = new Color32[m_Width * m_Height];
            for (int y = 0; y < m_Height; y++)
            {
                int source = (m_Height - 1 - y) * m_Width * 4;
                int target = y * m_Width;
                for (int x = 0; x < m_Width; x++)
                {
                    int s = source + x * 4;
                    m_Pixels[target + x] = new Color32(image.Data[s], image.Data[s + 1], image.Data[s + 2], image.Data[s + 3]);
                }
            }
            return true;
        }

        // An RGB24 texture keeps no alpha: it reads back as opaque.
        private Color32 Stored(Color32 color)
        {
            if (m_Format == TextureFormat.RGB24)
            {
                color.a = 255;
            }
            return color;
        }
    }

    public class RenderTexture : Texture
    {
        private static RenderTexture s_Active;

        private Color32[] m_Pixels;
        private int m_Depth;
        private RenderTextureFormat m_Format;
        private bool m_UseMipMap;

        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            m_Depth = depth;
            m_Format = format;
        }

        // Setting the size drops the pixels; they come back cleared at the new size.
        public override int width
        {
            get { return m_Width; }
            set
            {
                m_Width = Math.Max(0, value);
                m_Pixels = null;
            }
        }

        public override int height
        {
            get { return m_Height; }
            set
            {
                m_Height = Math.Max(0, value);
                m_Pixels = null;
            }
        }

        // Object.Instantiate of a render texture: a copy with its own pixels.
        internal override Object CloneAsset()
        {
            RenderTexture copy = (RenderTexture)base.CloneAsset();
            copy.m_Pixels = m_Pixels == null ? null : (Color32[])m_Pixels.Clone();
            return copy;
        }

        public bool useMipMap
        {
            get { return m_UseMipMap; }
            set { m_UseMipMap = value; }
        }

        // The texture every ReadPixels reads from; null for the screen.
        public static RenderTexture active
        {
            get { return s_Active; }
            set { s_Active = value; }
        }

        // Makes the (cleared) pixel buffer.
        public bool Create()
        {
            EnginePixels();
            return true;
        }

        // Frees the pixels; the next use makes them again, cleared.
        public void Release()
        {
            m_Pixels = null;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            RenderTexture texture = new RenderTexture(width, height, depthBuffer);
            texture.name = "TempBuffer";
            return texture;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null)
            {
                temp.Release();
            }
        }

        // Made on first use, as Unity creates a render texture when it is first used.
        internal override Color32[] EnginePixels()
        {
            if (m_Pixels == null)
            {
                m_Pixels = new Color32[m_Width * m_Height];
            }
            return m_Pixels;
        }
    }

    public class Graphics
    {
        // Copies the source's pixels into dest (nearest pixel when the sizes differ). A null dest
        // is the screen, which keeps no picture here.
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (source == null || dest == null)
            {
                return;
            }
            Color32[] src = source.EnginePixels();
            if (src == null)
            {
                return;
            }
            Texture.CopyScaled(src, source.width, source.height, dest.EnginePixels(), dest.width, dest.height);
        }
    }
}
