/*
 * Reads PNG, JPEG, TIFF and BMP headers by hand, so the tests can check format, size, depth, TIFF
 * pages and BMP pixels without an imaging library. Format chooses the parser from the leading
 * bytes, Size dispatches on it, TIFF pages come from walking the IFD chain, and BMP pixels are
 * found from the header's offset and row size. TIFF and BMP fields are read with BitConverter,
 * that is, in the machine's byte order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TalvoDor.PdfImagerLP.Tests
{
    // Reads what the tests check in picture files: format, size, depth, TIFF pages, BMP pixels.
    public static class Images
    {
        public static string Format(byte[] b)
        {
            // Only the little-endian TIFF mark II followed by 42 is recognised; anything else
            // becomes "unknown", and Size then throws.
            if (b.Length > 8 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G') return "png";
            if (b.Length > 2 && b[0] == 0xFF && b[1] == 0xD8) return "jpeg";
            if (b.Length > 4 && b[0] == 'I' && b[1] == 'I' && b[2] == 42) return "tiff";
            if (b.Length > 2 && b[0] == 'B' && b[1] == 'M') return "bmp";
            return "unknown";
        }

        private static int BigEndian(byte[] b, int at, int n)
        {
            int v = 0;
            // Reads n bytes with the most significant first, as PNG and JPEG store them; bytes 01
            // 2C give 300.
            for (int i = 0; i < n; i++) v = v << 8 | b[at + i];
            return v;
        }

        // width, height, and PNG colour type, JPEG components or BMP bits
        public static (int width, int height, int kind) Size(string path)
        {
            byte[] b = File.ReadAllBytes(path);
            switch (Format(b))
            {
                case "png":
                    // The PNG IHDR data starts at 16 with width and height, and the colour type
                    // sits at 25: 0 gray, 2 RGB, 6 RGBA.
                    return (BigEndian(b, 16, 4), BigEndian(b, 20, 4), b[25]);
                case "bmp":
                    // BITMAPINFOHEADER fields: width at 18, height at 22, bits per pixel at 28.
                    return (BitConverter.ToInt32(b, 18), BitConverter.ToInt32(b, 22), BitConverter.ToInt16(b, 28));
                case "jpeg":
                    // Each JPEG segment length counts its own two bytes, so the next marker lies
                    // at at + 2 + length. The walk stops at an SOF0 or SOF2 frame, where height
                    // comes before width and the component count follows.
                    for (int at = 2; at + 9 < b.Length; at += 2 + BigEndian(b, at + 2, 2))
                    {
                        if (b[at + 1] == 0xC0 || b[at + 1] == 0xC2)
                            return (BigEndian(b, at + 7, 2), BigEndian(b, at + 5, 2), b[at + 9]);
                    }
                    // A JPEG without such a frame falls through to the throw below.
                    break;
                case "tiff":
                    // The first page stands for the whole TIFF.
                    var first = TiffPages(path)[0];
                    return (first.width, first.height, first.bits);
            }
            throw new InvalidDataException(path);
        }

        public static List<(int width, int height, int bits, int compression)> TiffPages(string path)
        {
            byte[] b = File.ReadAllBytes(path);
            var pages = new List<(int, int, int, int)>();
            // The first IFD offset is at byte 4; each IFD holds a 2-byte entry count, then 12-byte
            // entries (tag, type, count, value), then the next offset, with 0 ending the chain.
            for (int ifd = BitConverter.ToInt32(b, 4); ifd != 0; )
            {
                int count = BitConverter.ToUInt16(b, ifd);
                var tags = new Dictionary<int, int>();
                for (int i = 0; i < count; i++)
                {
                    int e = ifd + 2 + i * 12;
                    int type = BitConverter.ToUInt16(b, e + 2), at = e + 8;
                    // A SHORT (type 3) entry with more than two values does not fit in the 4 value
                    // bytes, so the field holds an offset and only the first value is read; an RGB
                    // BitsPerSample of 8,8,8 gives 8.
                    if (type == 3 && BitConverter.ToInt32(b, e + 4) > 2) at = BitConverter.ToInt32(b, e + 8);
                    tags[BitConverter.ToUInt16(b, e)] = type == 3 ? BitConverter.ToUInt16(b, at) : BitConverter.ToInt32(b, at);
                }
                // Tags 256 to 259 are width, length, bits per sample and compression; a page
                // missing any of them makes the dictionary lookup throw.
                pages.Add((tags[256], tags[257], tags[258], tags[259]));
                ifd = BitConverter.ToInt32(b, ifd + 2 + count * 12);
            }
            return pages;
        }

        // R, G, B of a pixel of a 24-bit BMP (origin top left)
        public static (int r, int g, int b) BmpPixel(string path, int x, int y)
        {
            byte[] b = File.ReadAllBytes(path);
            int width = BitConverter.ToInt32(b, 18), height = BitConverter.ToInt32(b, 22);
            // Rows are padded to 4 bytes: width 2 gives (48 + 31) / 32 * 4 = 8 bytes, 6 of them
            // used.
            int stride = (width * 24 + 31) / 32 * 4;
            // Row data starts at the offset held at byte 10, and rows are stored bottom up, so y
            // is flipped.
            int at = BitConverter.ToInt32(b, 10) + (height - 1 - y) * stride + x * 3;
            // Pixels are stored B, G, R, hence the reversed order.
            return (b[at + 2], b[at + 1], b[at]);
        }
    }
}
