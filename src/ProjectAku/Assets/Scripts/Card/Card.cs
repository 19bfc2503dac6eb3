/*
 * A playing card stored as one index, suit * 13 + rank, with -1 for no card; rank and suit are
 * derived from it, e.g. index 27 is the Three of Hearts. Cards compare by rank only, ignoring
 * suit.
 */
using System;

public class Card : IComparable<Card>
{
	private static readonly string[] rankCharacters = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };

	//-1 means no card
	private int index = -1;

	public Card ()
	{
	}

	public static Card FromIndex (int index)
	{
		Card card = new Card ();
		// Every negative index becomes -1, meaning no card.
		card.index = index < 0 ? -1 : index;
		return card;
	}

	public int Index {
		get { return index; }
	}

	public CardRank Rank {
		get { return index < 0 ? CardRank.None : (CardRank)(index % 13); }
	}

	public CardSuit Suit {
		get { return index < 0 ? CardSuit.None : (CardSuit)(index / 13); }
	}

	public string RankCharacter ()
	{
		return index < 0 ? string.Empty : rankCharacters [index % 13];
	}

	public int CompareTo (Card other)
	{
		if (other == null)
			return 1;
		return Rank.CompareTo (other.Rank);
	}

	public override string ToString ()
	{
		if (index < 0)
			return "[Card: none]";
		return string.Format ("[Card: {0} of {1}]", RankCharacter (), Suit);
	}
}
