/*
 * Holds three cards built from integer indices. Clear replaces the array with three default cards
 * so that ToString can still format them.
 */
using UnityEngine;

public class Hand {
	public Card[] cards=new Card[3];
	public void Set(int c1,int c2,int c3)
	{
		cards[0]= Card.FromIndex(c1);
		cards[1] = Card.FromIndex(c2);
		cards[2] = Card.FromIndex(c3);
	}
	public void Clear()
	{
		cards=new Card[3];
		cards[0]=new Card();
		cards[1]=new Card();
		cards[2]=new Card();
	}

	public override string ToString ()
	{
		return string.Format ("[Hand:\nC1={0}\nC2={1}\nC3={2}]", cards[0].ToString (), cards[1].ToString (), cards[2].ToString ());
	}
}
