/*
 * Builds avatar sprites from numbered textures under Resources, cuts them to a circle when asked,
 * and saves the player's Facebook picture to a PNG in persistent storage and reads it back.
 */
using System.IO;
using UnityEngine;

public class AvatarManager
{
    const string PROFILE_IMG_FILE = "ProfileImg.png";//Saved facebook picture, under Application.persistentDataPath.

    public static Texture2D GetAvatarTexture(int index)
    {
        // Index 3 loads Resources/Avatars/Avatar3. A missing file gives null, which
        // GetNormalSprite turns into a null sprite.
        return Resources.Load<Texture2D>("Avatars/Avatar" + index);
    }

    public static Sprite GetNormalSprite(int index)
    {
        return WebImageManager.GetImageSprite(GetAvatarTexture(index), 100f);
    }

    public static Sprite GetMaskedSprite(int index)
    {
        return GetMaskedSprite(GetAvatarTexture(index), 100);
    }

    public static Sprite GetMaskedSprite(Texture2D texture, int pixelsPerUnit)//Circle-masked sprite of the texture.
    {
        return WebImageManager.GetImageSprite(TextureMask.CreateUsingMaskAlpha(texture, CircleMask(texture.width, texture.height)), pixelsPerUnit);
    }

    private static Texture2D CircleMask(int width, int height)
    {
        Texture2D mask = new Texture2D(width, height);
        Color[] pixels = new Color[width * height];
        float rx = width / 2f, ry = height / 2f;
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // Pixel centres are scaled so the ellipse fills the texture. In a 4x4 mask, pixel
                // (0,0) gives dx = dy = -0.75 and a sum of 1.125, so it is clear; pixel (1,1)
                // gives -0.25 each, so it is white.
                float dx = (x + 0.5f - rx) / rx, dy = (y + 0.5f - ry) / ry;
                pixels[y * width + x] = dx * dx + dy * dy <= 1f ? Color.white : Color.clear;
            }
        }
        mask.SetPixels(pixels);
        mask.Apply();
        return mask;
    }

    public static void SaveFbPlayerImg(Texture2D texture)
    {
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, PROFILE_IMG_FILE), texture.EncodeToPNG());
    }

    public static Sprite ReadSaveProfileImg()//Saved picture as a sprite, null where none was saved.
    {
        string path = Path.Combine(Application.persistentDataPath, PROFILE_IMG_FILE);
        if (!File.Exists(path))
            return null;
        // The 2x2 size is only a starting size; LoadImage resizes the texture to match the PNG.
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(path));
        return WebImageManager.GetImageSprite(texture, 100f);
    }
}
