// Stand-in for the JPGEncoder script (a JPEG encoder for a Texture2D). This is a stand-in: it makes
// real JPEG bytes with StbImageWriteSharp's JPG writer.
using System;
using System.IO;
using StbImageWriteSharp;
using UnityEngine;

public class JPGEncoder
{
    readonly Color32[] pixels;
    readonly int width;
    readonly int height;
    readonly int quality;
    byte[] bytes;

    public bool isDone { get; private set; }

    /// <summary>
    /// Takes the texture's pixels now, so the texture may be destroyed before encoding. Quality
    /// runs from 1 to 100.
    /// </summary>
    public JPGEncoder(Texture2D texture, float quality)
    {
        pixels = texture.GetPixels32();
        width = texture.width;
        height = texture.height;
        this.quality = Math.Clamp((int)Math.Round(quality), 1, 100);
    }

    public void doEncoding()
    {
        // Texture rows run bottom-up, as in Unity; a JPEG's run top-down.
        byte[] rgb = Texture2D.TopDownBytes(pixels, width, height, 3);

        using (MemoryStream stream = new MemoryStream())
        {
            ImageWriter writer = new ImageWriter();
            writer.WriteJpg(rgb, width, height, ColorComponents.RedGreenBlue, stream, quality);
            bytes = stream.ToArray();
        }
        isDone = true;
    }

    public byte[] GetBytes()
    {
        if (!isDone)
        {
            doEncoding();
        }
        return bytes;
    }
}
