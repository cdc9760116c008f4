// Stand-in for UnityEngine's Texture2D: a buffer of Color32 pixels, bottom row first as in Unity,
// decoded and encoded through StbImageSharp and StbImageWriteSharp.
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        Color32[] m_pixels;

        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int a_width, int a_height)
        {
            width = a_width;
            height = a_height;
            m_pixels = new Color32[a_width * a_height];
        }

        public void SetPixels32(Color32[] a_colors) { m_pixels = (Color32[])a_colors.Clone(); }
        /// <summary>
        /// An empty body: Unity's Apply uploads the pixels to the graphics card, but this stub
        /// keeps them only in its array.
        /// </summary>
        public void Apply() { }

        /// <summary>Replaces size and pixels with the decoded image (JPEG, PNG, TGA, BMP ...).</summary>
        public bool LoadImage(byte[] a_data)
        {
            ImageResult image = ImageResult.FromMemory(a_data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            m_pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int src = ((height - 1 - y) * width + x) * 4;
                    m_pixels[y * width + x] = new Color32(image.Data[src], image.Data[src + 1], image.Data[src + 2], image.Data[src + 3]);
                }
            }
            return true;
        }

        public byte[] EncodeToJPG(int a_quality = 75)
        {
            byte[] rgba = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color32 c = m_pixels[(height - 1 - y) * width + x];
                    int dst = (y * width + x) * 4;
                    rgba[dst] = c.r;
                    rgba[dst + 1] = c.g;
                    rgba[dst + 2] = c.b;
                    rgba[dst + 3] = c.a;
                }
            }
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WriteJpg(rgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, a_quality);
                return stream.ToArray();
            }
        }
    }
}
