/*
 * Checks that PNG.IDEncodeToPNG matches Unity's EncodeToPNG byte for byte and that each chunk
 * carries a correct CRC-32, computed bit by bit with the reflected polynomial 0xEDB88320. After
 * zeroing every CRC, correctCRCsInPNG must restore them all.
 */
using UnityEngine;
using Xunit;

public class PngTests
{
    static uint Crc32(byte[] data, int offset, int length)
    {
        uint c = 0xFFFFFFFF;
        for (int i = offset; i < offset + length; i++)
        {
            c ^= data[i];
            for (int k = 0; k < 8; k++)
                c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
        }
        return ~c;
    }

    static uint ReadBE(byte[] data, int offset)
    {
        return (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
    }

    [Fact]
    public void IDEncodeToPNGGivesEveryChunkItsCrc32()
    {
        // Enough varied pixels for an image chunk longer than 255 bytes.
        Texture2D texture = new Texture2D(40, 30);
        for (int i = 0; i < 1200; i++)
            texture.SetPixel(i % 40, i / 40, new Color((i * 37 % 256) / 255f, (i * 91 % 256) / 255f, (i % 7) / 7f, 1f));
        byte[] written = texture.EncodeToPNG();

        byte[] png = PNG.IDEncodeToPNG(texture);
        Assert.Equal(written, png);
        int chunks = 0, longest = 0;
        // Chunks start after the 8-byte signature as length, type, data and CRC. The CRC covers
        // type and data (length + 4 bytes), and the next chunk is 12 + length further on.
        for (int offset = 8; offset < png.Length; chunks++)
        {
            int length = (int)ReadBE(png, offset);
            longest = System.Math.Max(longest, length);
            Assert.Equal(Crc32(png, offset + 4, length + 4), ReadBE(png, offset + 8 + length));
            for (int i = 0; i < 4; i++)
                written[offset + 8 + length + i] = 0;
            offset += 12 + length;
        }
        // A longest chunk over 255 bytes makes the length use more than its lowest byte.
        Assert.True(chunks >= 3 && longest > 255);

        PNG.correctCRCsInPNG(written);
        Assert.Equal(png, written);
    }
}
