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
}
