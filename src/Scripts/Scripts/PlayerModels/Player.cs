/*
 * Holds one seat's state at a card table: identity, seat numbers, a three-card Hand, round flags
 * and profile statistics. The constructors and NewRound reset the per-round flags and hand,
 * SetHand deals cards, and RoundEnd updates the statistics.
 */
using UnityEngine;

public class Player
{
    private int id;
    private string uniqueId;
    private string nickname;
    public bool packed;
    public int seat = -1;
    public int serverSeat = -1;
    public Hand hand = new Hand();
    public bool blind = true;
    public int money;
    public Sprite profileImg;
    public int handPlayed,handWon,amountWon,exp;

    public Player(int id, string uniqueId, int seat = -1)
    {
        this.id = id;
        this.uniqueId = uniqueId;
        this.seat = seat;
        // A new player starts blind, not packed, with a cleared hand.
        NewRound();
    }

    public Player(int id, string uniqueId, string nick, int seat = -1)
    {
        this.id = id;
        this.uniqueId = uniqueId;
        nickname = nick;
        this.seat = seat;
        NewRound();
    }

    public int Id
    {
        get { return id; }
    }

    public string UniqueId
    {
        get { return uniqueId; }
    }

    public string Nickname
    {
        get { return nickname; }
    }

    public void SetNickName(string nick)
    {
        nickname = nick;
    }

    public void SetProfileDetails(string nick, int hPlayed, int hWon, int aWon, int e)
    {
        nickname = nick;
        handPlayed = hPlayed;
        handWon = hWon;
        amountWon = aWon;
        exp = e;
    }

    public void NewRound()
    {
        blind = true;
        packed = false;
        hand.Clear();
    }

    public void SetHand(int c1, int c2, int c3)
    {
        blind = false;
        hand.Set(c1, c2, c3);
        Debug.Log(hand.ToString());
    }

    public void RoundEnd(string wonId,int amount)
    {
        // Ids starting "fb" or containing "simple" are compared as they are, and any other id gets
        // "simple" prefixed, so "42" must match a wonId of "simple42".
        string tmpId = uniqueId.StartsWith("fb") ? uniqueId : uniqueId.Contains("simple") ? uniqueId : ("simple" + uniqueId);
        if (tmpId == wonId)
        {
            // Keeps the largest single win, not a total: wins of 50 then 30 leave 50.
            amountWon = amountWon > amount ? amountWon : amount;
            handWon += 1;
            exp += 2;
        }
        // Counts every round, won or lost.
        handPlayed += 1;
    }
}
