using UnityEngine;

public class TextureMask
{
    //New texture with the colours of texture and the alpha of mask (mask scaled to the texture's size).
    public static Texture2D CreateUsingMaskAlpha(Texture2D texture, Texture2D mask)
    {
        int width = texture.width, height = texture.height;
        Texture2D result = new Texture2D(width, height);
        Color[] pixels = texture.GetPixels();
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                Color c = pixels[y * width + x];
                c.a = mask.GetPixel(x * mask.width / width, y * mask.height / height).a;
                pixels[y * width + x] = c;
            }
        }
        result.SetPixels(pixels);
        result.Apply();
        return result;
    }
}
