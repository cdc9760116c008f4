using System;
using UnityEngine;
namespace TELVOZO.Image.BMP
{
    /// <summary>
    /// Values match the compression field of the BMP info header.
    /// </summary>
    public enum BMPComressionMode
    {
        BI_RGB = 0x00,
        BI_RLE8 = 0x01,
        BI_RLE4 = 0x02,
        BI_BITFIELDS = 0x03,
        BI_JPEG = 0x04,
        BI_PNG = 0x05,
        BI_ALPHABITFIELDS = 0x06,
        BI_CMYK = 0x0B,
        BI_CMYKRLE8 = 0x0C,
        BI_CMYKRLE4 = 0x0D
    }
    // see https://en.wikipedia.org/wiki/BMP_file_format

    public struct BMPFileHeader
    {
        /// <summary>
        /// A ushort holding the two-character "BM" signature.
        /// </summary>
        public UInt16 magic; // Magic identifier: "BM"
        public UInt32 filesize; // Size of the file (in bytes)
        public UInt32 reserved; // Reserved
        public UInt32 offset; // Offset of image data from the beginning of the file.
    }

    public struct BMPInfoHeader
    {
        public UInt32 size; // Size of this header (in bytes)
        public Int32 width; // Width of the image in pixels
        public Int32 height; // Height in pixels; positive when the rows are stored bottom-up
        public UInt16 nColorPlanes; // Number of color planes, always 1
        public UInt16 nBitsPerPixel; // Bits per pixel: 1, 4, 8, 16, 24 or 32
        public BMPComressionMode compressionMethod;
        public UInt32 rawImageSize; // Size of the pixel data (in bytes), may be 0 for BI_RGB
        public Int32 xPPM; // Horizontal resolution in pixels per meter
        public Int32 yPPM; // Vertical resolution in pixels per meter
        public UInt32 nPaletteColors; // Number of colors in the palette
        public UInt32 nImportantColors; // Number of important colors, 0 when all are
    }

    /// <summary>
    /// A loaded BMP: its headers and, for uncompressed 24- and 32-bit images, its pixels with the
    /// bottom row first, as Texture2D holds them.
    /// </summary>
    public class BMPImage
    {
        public BMPFileHeader header;
        public BMPInfoHeader info;
        public Color32[] imageData;

        public Texture2D ToTexture2D()
        {
            Texture2D tex = new Texture2D(info.width, Math.Abs(info.height));
            if (imageData != null)
            {
                tex.SetPixels32(imageData);
                tex.Apply();
            }
            return tex;
        }
    }

    public class BMPLoader
    {
        /// <summary>
        /// Reads the file header and the info header, then the pixel rows of an uncompressed 24- or
        /// 32-bit image. Returns null when the file does not start with "BM".
        /// </summary>
        public BMPImage LoadBMP(string aFileName)
        {
            using (var file = System.IO.File.OpenRead(aFileName))
            using (var r = new System.IO.BinaryReader(file))
            {
                BMPImage bmp = new BMPImage();
                bmp.header.magic = r.ReadUInt16();
                if (bmp.header.magic != ('B' | ('M' << 8)))
                {
                    return null;
                }
                bmp.header.filesize = r.ReadUInt32();
                bmp.header.reserved = r.ReadUInt32();
                bmp.header.offset = r.ReadUInt32();

                bmp.info.size = r.ReadUInt32();
                bmp.info.width = r.ReadInt32();
                bmp.info.height = r.ReadInt32();
                bmp.info.nColorPlanes = r.ReadUInt16();
                bmp.info.nBitsPerPixel = r.ReadUInt16();
                bmp.info.compressionMethod = (BMPComressionMode)r.ReadUInt32();
                bmp.info.rawImageSize = r.ReadUInt32();
                bmp.info.xPPM = r.ReadInt32();
                bmp.info.yPPM = r.ReadInt32();
                bmp.info.nPaletteColors = r.ReadUInt32();
                bmp.info.nImportantColors = r.ReadUInt32();

                int bytesPerPixel = bmp.info.nBitsPerPixel / 8;
                bool uncompressed = bmp.info.compressionMethod == BMPComressionMode.BI_RGB || bmp.info.compressionMethod == BMPComressionMode.BI_BITFIELDS;
                if (!uncompressed || (bytesPerPixel != 3 && bytesPerPixel != 4))
                {
                    return bmp;
                }

                int width = bmp.info.width;
                int height = Math.Abs(bmp.info.height);
                int rowSize = (width * bytesPerPixel + 3) / 4 * 4; // rows are padded to 4 bytes
                bmp.imageData = new Color32[width * height];
                for (int row = 0; row < height; row++)
                {
                    r.BaseStream.Seek(bmp.header.offset + (long)row * rowSize, System.IO.SeekOrigin.Begin);
                    int y = bmp.info.height > 0 ? row : height - 1 - row;
                    for (int x = 0; x < width; x++)
                    {
                        byte blue = r.ReadByte();
                        byte green = r.ReadByte();
                        byte red = r.ReadByte();
                        byte alpha = bytesPerPixel == 4 ? r.ReadByte() : (byte)255;
                        bmp.imageData[y * width + x] = new Color32(red, green, blue, alpha);
                    }
                }
                return bmp;
            }
        }
    }
}
