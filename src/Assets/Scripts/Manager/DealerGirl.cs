using UnityEngine;

[System.Serializable]
public class DealerGirl
{
    /// <summary>
    /// GetDealerGirl falls back to the first girl when no id matches.
    /// </summary>
    public string id;//Dealer girl id sent to the server.
    public int price;//Base price, multiplied by the player's grid.
    public Sprite sprite;//Dealer girl image.
}
