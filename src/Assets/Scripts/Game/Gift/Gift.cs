/*
 * A gift's id, price, sprite and sound, serializable so Unity can store it.
 */
using UnityEngine;

[System.Serializable]
public class Gift
{
    public string giftId;
    public int price;
    public Sprite sprite;
    public AudioClip audio;
}
