using UnityEngine;
using System;
using System.IO;

/// <summary>
/// Reads uncompressed 24- or 32-bit TGA data only; width and height come from the header, and pixel
/// rows are taken in file order. Run-length encoded data gives no texture.
/// </summary>
public static class TGALoader
{

    /// <summary>
    /// Holds the bit depth of the most recent load, shared by all callers.
    /// </summary>
    public static int lastBitDepth;

    /// <summary>
    /// Loads a Truevision TGA file from disk
    /// </summary>
    /// <param name="fileName">The file to load</param>
    /// <returns>The loaded Texture2d</returns>
    public static Texture2D LoadTGA(string fileName)
    {
        using (var imageFile = System.IO.File.OpenRead(fileName))
        {
            return LoadTGA(imageFile);
        }
    }

    /// <summary>
    /// Loads a Truevision TGA file from a stream
    /// </summary>
    /// <param name="TGAStream">The stream to read from</param>
    /// <returns>The loaded Texture2d, or null for run-length encoded data</returns>
    public static Texture2D LoadTGA(Stream TGAStream)
    {

        using (var r = new BinaryReader(TGAStream))
        {
            // Header bytes 0-7 hold the image ID length, whether there is a color map, the image
            // type, and the color map's first index, entry count and entry size in bits.
            int idLength = r.ReadByte();
            bool hasColorMap = r.ReadByte() == 1;
            int imageType = r.ReadByte();
            r.ReadUInt16();
            int colorMapLength = r.ReadUInt16();
            int colorMapEntryBits = r.ReadByte();

            // Skip some header info we don't care about.
            r.BaseStream.Seek(12, SeekOrigin.Begin);

            // Header bytes 12-15 hold width and height as little-endian 16-bit values, which
            // BinaryReader reads in the same order.
            short width = r.ReadInt16();
            short height = r.ReadInt16();
            int bitDepth = r.ReadByte();
            lastBitDepth = bitDepth;

            // Skip the last header byte, the image ID and the color map, which lie before the pixels.
            r.BaseStream.Seek(18 + idLength + (hasColorMap ? colorMapLength * ((colorMapEntryBits + 7) / 8) : 0), SeekOrigin.Begin);

            // Image type 10 is run-length encoded true-color, so its data is not raw pixels.
            if (imageType == 10)
            {
                return null;
            }

            Texture2D tex = new Texture2D(width, height);
            Color32[] pulledColors = new Color32[width * height];

            if (bitDepth == 32)
            {
                for (int i = 0; i < width * height; i++)
                {
                    byte blue = r.ReadByte();
                    byte green = r.ReadByte();
                    byte red = r.ReadByte();
                    byte alpha = r.ReadByte();

                    // TGA stores pixels as blue, green, red, so the first byte read goes into the
                    // blue channel.
                    pulledColors[i] = new Color32(red, green, blue, alpha);
                }
            }
            else if (bitDepth == 24)
            {

                for (int i = 0; i < width * height; i++)
                {
                    byte blue = r.ReadByte();
                    byte green = r.ReadByte();
                    byte red = r.ReadByte();

                    pulledColors[i] = new Color32(red, green, blue, 255);
                }
            }
            else
            {
                // A depth other than 24 or 32, such as 16 or 8, is rejected here before the
                // texture is filled.
                throw new Exception("TGA texture had non 32/24 bit depth.");
            }

            tex.SetPixels32(pulledColors);
            tex.Apply();

            return tex;
        }


    }
}
