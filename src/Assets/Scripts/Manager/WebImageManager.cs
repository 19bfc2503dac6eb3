/*
 * Turns textures into sprites centred on their pivot, and loads a user's Facebook profile picture
 * at a given size on a caller's coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

public class WebImageManager
{
    public static Sprite GetImageSprite(Texture2D texture, float pixelsPerUnit)
    {
        // A null texture gives a null sprite instead of throwing.
        if (texture == null)
            return null;
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), pixelsPerUnit);
    }

    //Loads the facebook picture of the user on the runner; on error hands on the default where there is one.
    public static void LoadPicture(string fbId, Texture2D defaultImg, MonoBehaviour runner, Action<Texture2D> callback, int width, int height)
    {
        runner.StartCoroutine(LoadPictureRoutine(fbId, defaultImg, callback, width, height));
    }

    private static IEnumerator LoadPictureRoutine(string fbId, Texture2D defaultImg, Action<Texture2D> callback, int width, int height)
    {
        WWW www = new WWW("https://graph.facebook.com/" + fbId + "/picture?width=" + width + "&height=" + height);
        yield return www;

        // When the request fails and there is no default, the callback is never called, so the
        // caller gets no answer at all.
        if (string.IsNullOrEmpty(www.error))
            callback(www.texture);
        else if (defaultImg != null)
            callback(defaultImg);
    }
}
