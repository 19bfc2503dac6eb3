/*
 * Models a three-card hand built from card indices, sorts it into a HandType and ranks it against
 * another hand. Set stores the cards and, once all three indices are real, runs EvaluateType;
 * CompareTo later reads that type, so Set must come before any comparison. EvaluateJokerCard
 * treats cards of the listed ranks as wild, builds a substitute hand from the remaining cards, and
 * keeps it in evaluatedHand only when it beats the current one. CompareTo ranks each side's
 * evaluatedHand in place of its own cards when one is present, with SeqRank and PairRank supplying
 * the tie-break values.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

//http://en.m.wikipedia.org/wiki/List_of_poker_hands#Ranking_hands

public class HandE
{
	/// <summary>
	/// Declaration order does not rank hands. CompareTo's cascade tests TRIPLE, then PURE_SEQUENCE,
	/// SEQUENCE, COLOR and PAIR, and lets anything else, NONE included, fall through to the
	/// high-card comparison.
	/// </summary>
	public enum HandType
	{
		NONE = -1,
		TRIPLE,
		PURE_SEQUENCE,
		SEQUENCE,
		COLOR,
		PAIR,
		HIGH_CARD,
	}
	/// <summary>
	/// Stays NONE until Set receives three indices, none of them -1.
	/// </summary>
	public HandType type;
	/// <summary>
	/// Substitute hand chosen by EvaluateJokerCard; when it is not null, CompareTo ranks it instead
	/// of cards.
	/// </summary>
	public HandE evaluatedHand;

	public Card[] cards = new Card[3];

	public HandE()
	{
		type = HandType.NONE;
	}
	/// <summary>
	/// Any index of -1 skips evaluation and leaves type at its previous value, which is NONE for a
	/// fresh hand.
	/// </summary>
	public void Set (int c1, int c2, int c3)
	{
		cards [0] = Card.FromIndex (c1);
		cards [1] = Card.FromIndex (c2);
		cards [2] = Card.FromIndex (c3);
		if (c1 != -1 && c2 != -1 && c3 != -1) {
			EvaluateType ();
		}
	}

	public void EvaluateType ()
	{
		// Checked first, because a triple would also pass the pair test further down.
		bool isThreeOfaKind = cards [0].Rank == cards [1].Rank && cards [0].Rank == cards [2].Rank;
	
		if (isThreeOfaKind) {
			type = HandType.TRIPLE;
			return;
		}

		bool isColored = cards [0].Suit == cards [1].Suit
                          && cards [0].Suit == cards [2].Suit;

		List<Card> hand = new List<Card> (cards.ToArray ());
		// The tests below read the sorted list as ascending by rank, with Ace last.
		hand.Sort ();

		bool isSequential = false;
		int seqRank = -1;
		// The second clause lets Ace play low: A-2-3 sorts as Two, Three, Ace.
		if ((hand [0].Rank + 1 == hand [1].Rank
		     && hand [1].Rank + 1 == hand [2].Rank)
		    || (hand [0].Rank == CardRank.Two && hand [1].Rank == CardRank.Three && hand [2].Rank == CardRank.Ace)) {
			isSequential = true;
			seqRank = SeqRank (hand);
		}
	
		// Order matters: a run in one suit must become PURE_SEQUENCE before the separate SEQUENCE
		// and COLOR returns can claim it.
		if (isSequential && isColored) {
			type = HandType.PURE_SEQUENCE;
			return;
		}
	
		if (isSequential) {
			type = HandType.SEQUENCE;
			return;
		}
	
		if (isColored) {
			type = HandType.COLOR;
			return;
		}

		// Reached only when the hand is not a triple, a run or a single-suit hand, so any match
		// here is exactly two cards.
		bool isPaired = hand [0].Rank == hand [1].Rank
                     || hand [0].Rank == hand [2].Rank ||
                        hand [1].Rank == hand [2].Rank;
	
		if (isPaired) {
			type = HandType.PAIR;
			return;
		}
	
		type = HandType.HIGH_CARD;
	}

	/// <summary>
	/// Passing null, or ranks that no card holds, leaves evaluatedHand untouched.
	/// </summary>
	public void EvaluateJokerCard (CardRank[] jokerCards = null)
	{
		HandE evalutedHand = null;
		List<Card> tempHand = new List<Card> (cards.ToArray ());
		bool isColored = cards [0].Suit == cards [1].Suit
			                && cards [0].Suit == cards [2].Suit;
		
		// Sorting here keeps nonJokerCards ascending, which the one-wild-card branches rely on
		// when they treat nonJokerCards[1] as the higher card.
		tempHand.Sort ();
		Debug.Log (string.Format ("{0} {1} {2}", tempHand [0], tempHand [1], tempHand [2]));
		bool isSequential = false;
	
		if(jokerCards != null)
		{

			int jokerCardsLength = 0;
			List<Card> nonJokerCards = new List<Card>();
			bool flag = false;
			// Each card counts once as wild, even if its rank appears several times in jokerCards.
			// flag is reset for every card, so only non-wild cards reach nonJokerCards.
			for (int i = 0; i < 3 ; ++i) {
				for (int j = 0; j < jokerCards.Length; ++j) {
					if (tempHand [i].Rank == jokerCards [j]) {
						jokerCardsLength++;
						flag = true;
						break;
					}
				}
				if(!flag)
					nonJokerCards.Add(tempHand[i]);
				flag = false;
			}
		
			Debug.Log("Non Joker card: " + nonJokerCards.Count);



			if (jokerCardsLength > 0) {
				// With one wild card, the two other cards, in ascending order, decide which third
				// index is built.
				if (jokerCardsLength == 1) {
					evalutedHand = new HandE ();
					isColored = nonJokerCards [0].Suit == nonJokerCards [1].Suit;
					isSequential = nonJokerCards [0].Rank + 1 == nonJokerCards [1].Rank;
					bool isPaired = nonJokerCards[0].Rank == nonJokerCards[1].Rank;
					// Same rank in different suits: the third index is the first's plus 13, or
					// plus 26 when plus 13 lands on the second card, giving a triple. For example,
					// indices 3 and 16 give 29.
					if(isPaired && !isColored)
					{
						int thirdCardIndex = (nonJokerCards[0].Index + 13) % 52 == nonJokerCards[1].Index ? 
							(nonJokerCards[0].Index + 26) % 52 : (nonJokerCards[0].Index + 13) % 52;
						evalutedHand.Set(nonJokerCards[0].Index, nonJokerCards[1].Index,  thirdCardIndex);
					}
					else if (isSequential) {
						int thirdCardIndex = -1;
						// For a Two and a Three, the third index is the Two's index plus 12.
						if(nonJokerCards[0].Rank == CardRank.Two && nonJokerCards[1].Rank == CardRank.Three)
						{
							thirdCardIndex = nonJokerCards[0].Index + 12;
							evalutedHand.Set(nonJokerCards[0].Index, nonJokerCards[1].Index, thirdCardIndex);
						}
						else
						{
							// Otherwise the run grows upward by one index, or downward from the
							// first card when the second sits at position 12 of its block of 13.
							// For example, indices 4 and 5 give 6, while 11 and 12 give 10.
							thirdCardIndex = nonJokerCards[1].Index + 1;
							if(((nonJokerCards[1].Index % 13) + 1) >= 13)
								thirdCardIndex = nonJokerCards[0].Index - 1;
							evalutedHand.Set(nonJokerCards[0].Index, nonJokerCards[1].Index, thirdCardIndex);
						}
			
					}
					else
					{
						int thirdCardIndex = -1;
						// When the ranks within their blocks are two apart, the gap is filled. For
						// example, indices 4 and 6 give 5.
						if((nonJokerCards[1].Index % 13) - (nonJokerCards[0].Index % 13) == 2)
						{
							thirdCardIndex = nonJokerCards[0].Index + 1;
							evalutedHand.Set(nonJokerCards[0].Index, nonJokerCards[1].Index, thirdCardIndex);
						}
						else if(isColored)
						{
							// Same suit: the third index takes the last position (Index % 13 ==
							// 12) of the second card's block, or the slot below it when the second
							// card already holds that position. For example, 2 and 7 give 12.
							thirdCardIndex = (nonJokerCards[1].Index % 13) == 12 ? nonJokerCards[1].Index - 1 : nonJokerCards[1].Index + ( 12 - (nonJokerCards[1].Index % 13) );
							evalutedHand.Set(nonJokerCards[0].Index, nonJokerCards[1].Index, thirdCardIndex);
				
						}
						else
						{
							Debug.Log("Pair");
							// This reduces to the second card's Index % 13; for example, 20 gives
							// 7.
							thirdCardIndex = (nonJokerCards[1].Index + 13) % 13;
							evalutedHand.Set(nonJokerCards[0].Index, nonJokerCards[1].Index, thirdCardIndex);
						}
					}
				}
				else if (jokerCardsLength == 2) {
					evalutedHand = new HandE ();
					// Both wild cards copy the remaining card's position into the other blocks,
					// making a triple. For example, 5 gives 5, 18 and 31.
					evalutedHand.Set (nonJokerCards[0].Index, (nonJokerCards[0].Index  + 13) % 52, (nonJokerCards[0].Index + 26) % 52);
				}
				else if(jokerCardsLength == 3) 
				{
					evalutedHand = new HandE ();
					// With all three cards wild, the hand becomes indices 12, 25 and 38, which
					// share Index % 13 == 12, giving a triple.
					evalutedHand.Set (12, 25, 38);
				}
			} 
		}
		if(evalutedHand != null)
		{
			Debug.Log("Evaluated Hand Type: " + evalutedHand.type);
			Debug.Log("Current Hand Type: " + type);
			// -1 means this hand, or a substitute stored earlier, ranks lower. Repeated calls
			// therefore keep only the strongest substitute.
			int compareResult = CompareTo(evalutedHand);
			Debug.Log("Best Hand: " + compareResult);
			if(compareResult == -1)
			{
				this.evaluatedHand = evalutedHand;
			}
		}
	}
	//A 2 3
	private static int SeqRank (List<Card> hand)
	{
		// Expects a sorted run. Q-K-A scores 12 and A-2-3 scores 11; any other run scores the int
		// value of its lowest card's rank.
		if (hand [2].Rank == CardRank.Ace && hand [0].Rank == CardRank.Queen) {
			return 12;
		} else if (hand [2].Rank == CardRank.Ace && hand [0].Rank == CardRank.Two) {
			return 11;
		} else {
			return (int)hand [0].Rank;
		}
	}

	/// <summary>
	/// Returns the shared rank of a sorted hand and puts the odd card's rank in kicker. With no
	/// pair, the last branch returns hand[2] with hand[1] as kicker; CompareTo only reads these
	/// values when both hands are PAIR.
	/// </summary>
	private static int PairRank (List<Card> hand, out int kicker)
	{
		//Is 1 paired with 2
		if (hand [0].Rank == hand [1].Rank) {
			kicker = (int)hand [2].Rank;
			return (int)hand [0].Rank;
		} else if (hand [1].Rank == hand [2].Rank) { //Is 2 paired with 3
			kicker = (int)hand [0].Rank;
			return (int)hand [1].Rank;
		} else { //is 1 parired with 3
			kicker = (int)hand [1].Rank;
			return (int)hand [2].Rank;
		}
	}

	/**
     * return -1, 0, or 1 if this is a hand of lower, equal, or higher rank
     * than Hand o.
     * @param o Hand we're comparing this hand to
     * @return comparison of ranks
     */
	public int CompareTo (HandE o)
	{
		// A stored substitute stands in for each side, so a hand with wild cards is ranked in its
		// best form.
		var selfHand = (evaluatedHand != null) ? evaluatedHand : this;
		var otherHand = (o.evaluatedHand != null) ? o.evaluatedHand : o;
		
		// debug statement
		Debug.Log("Self Hand: " + selfHand.ToString());
		Debug.Log("Other Hand: " + otherHand.ToString());
		List<Card> hand = new List<Card> (selfHand.cards);
		hand.Sort ();
		List<Card> hand2 = new List<Card> (otherHand.cards);
		hand2.Sort ();
	
		bool selfSequential = false;
		int selfSeqRank = -1;

		// Repeats EvaluateType's run test so both sides have SeqRank values; these only settle
		// ties between two sequences of the same type.
		if ((hand [0].Rank + 1 == hand [1].Rank
		     && hand [1].Rank + 1 == hand [2].Rank)
		    || (hand [0].Rank == CardRank.Two && hand [1].Rank == CardRank.Three && hand [2].Rank == CardRank.Ace)) {
			selfSequential = true;
			selfSeqRank = SeqRank (hand);
		}

		bool otherSequential = false;
		int otherSeqRank = -1;
		if ((hand2 [0].Rank + 1 == hand2 [1].Rank
		     && hand2 [1].Rank + 1 == hand2 [2].Rank)
		    || (hand2 [0].Rank == CardRank.Two && hand2 [1].Rank == CardRank.Three && hand2 [2].Rank == CardRank.Ace)) {
			otherSequential = true;
			otherSeqRank = SeqRank (hand2);
		}

		bool selfPaired = hand [0].Rank == hand [1].Rank
                       || hand [0].Rank == hand [2].Rank ||
                          hand [1].Rank == hand [2].Rank;
		int selfKicker;
		int selfPairRank = PairRank (hand, out selfKicker);
		
		bool otherPaired = hand2 [0].Rank == hand2 [1].Rank
                        || hand2 [0].Rank == hand2 [2].Rank ||
                           hand2 [1].Rank == hand2 [2].Rank;
		int otherKicker;
		int otherPairRank = PairRank (hand2, out otherKicker);

		//3 of a kind
		if (selfHand.type == HandType.TRIPLE) {
			// Each tier returns as soon as either side holds its type, so a lower tier is reached
			// only when neither hand has a higher one. Two triples compare hand[0], since all
			// three ranks match.
			if (otherHand.type == HandType.TRIPLE) {
				//They are both 3 of a kind,high card is the rank of triple card
				if (hand [0].Rank > hand2 [0].Rank) {
					return 1;
				} else if (hand2 [0].Rank > hand [0].Rank) {
					return -1;
				} else {
					return 0;
				}
			} else {
				return 1;
			}
		} else {
			if (otherHand.type == HandType.TRIPLE) {
				return -1;
			}
		}
		//Pure sequence

		if (selfHand.type == HandType.PURE_SEQUENCE) {
			if (otherHand.type == HandType.PURE_SEQUENCE) {
				if (selfSeqRank > otherSeqRank) {
					return 1;
				} else if (otherSeqRank > selfSeqRank) {
					return -1;
				} else {//same rank pure ,sequence dealer win
					return 0;
				}
			} else {
				return 1;
			}
		} else {
			if (otherHand.type == HandType.PURE_SEQUENCE) {
				return -1;
			}
		}

		//Sequence

		if (selfHand.type == HandType.SEQUENCE) {
			if (otherHand.type == HandType.SEQUENCE) {
				if (selfSeqRank > otherSeqRank) {
					return 1;
				} else if (otherSeqRank > selfSeqRank) {
					return -1;
				} else {//same rank pure ,sequence dealer win
					return 0;
				}
			} else {
				return 1;
			}
		} else {
			if (otherHand.type == HandType.SEQUENCE) {
				return -1;
			}
		}

		//Colors

		if (selfHand.type == HandType.COLOR) {
			if (otherHand.type == HandType.COLOR) {

				// Despite its name, this is a rank difference: single-suit hands compare the top
				// card, then the middle, then the lowest.
				int suitDiff = hand [2].Rank - hand2 [2].Rank;

				//if top card is same ,continue checking the next cards
				if (suitDiff != 0) {
					if (suitDiff > 0) {
						return 1;
					} else {
						return -1;
					}
				} else {
					int suitDiff2 = hand [1].Rank - hand2 [1].Rank;
					if (suitDiff2 != 0) {
						if (suitDiff2 > 0) {
							return 1;
						} else {
							return -1;
						}
					} else {
						int suitDiff3 = hand [0].Rank - hand2 [0].Rank;
						if (suitDiff3 != 0) {
							if (suitDiff3 > 0) {
								return 1;
							} else {
								return -1;
							}
						} else {
							return 0;
						}
					}
				}
			} else {
				return 1;
			}
		} else {
			if (otherHand.type == HandType.COLOR) {
				return -1;
			}
		}

		//Pairs

		if (selfHand.type == HandType.PAIR) {
			if (otherHand.type == HandType.PAIR) {
				//They are both 2 of a kind,high card is the rank of the two
				if (selfPairRank > otherPairRank) {
					return 1;
				} else if (otherPairRank > selfPairRank) {
					return -1;
				} else {
					//If they are the same, kicker card will distinguish
					//(if there's no kicker, will still return 0, which is right
					if (selfKicker > otherKicker) {
						return 1;
					} else if (otherKicker > selfKicker) {
						return -1;
					} else {
						return 0;
					}
				}
			} else {
				return 1;
			}
		} else {
			if (otherHand.type == HandType.PAIR) {
				return -1;
			}
		}
		
		//High card
		int rankdif = hand [2].Rank - hand2 [2].Rank;
		// High card works like COLOR: a tie on the top card is settled by the middle card, then
		// the lowest, and 0 comes back only when all three ranks match.
		if (rankdif != 0) {
			if (rankdif > 0)
				return 1;
			else
				return -1;
		} else {
			//if top card is same ,continue checking the next cards
			int rankdif2 = hand [1].Rank - hand2 [1].Rank;
			if (rankdif2 != 0) {
				if (rankdif2 > 0)
					return 1;
				else
					return -1;
			} else {
				int rankdif3 = hand [0].Rank - hand2 [0].Rank;
				if (rankdif3 != 0) {
					if (rankdif3 > 0)
						return 1;
					else
						return -1;
				} else {
					return 0;
				}
			}
		}
	}

	/// <summary>
	/// The text depends only on type and cards. It is empty for NONE, and a SEQUENCE names only the
	/// first consecutive pair of ranks found.
	/// </summary>
	public string Description ()
	{
		string description = string.Empty;
		List<Card> hand = new List<Card> (cards);
		hand.Sort ();
		switch (type) {
		case HandType.HIGH_CARD:
			description = string.Format ("high card {0}", hand [2].RankCharacter ());
			break;
		case HandType.PAIR:
			if (hand [0].Rank == hand [1].Rank) {
				description = string.Format ("two of a kind {0} {1}", hand [0].RankCharacter (), hand [1].RankCharacter ());
			} else if (hand [1].Rank == hand [2].Rank) {
				description = string.Format ("two of a kind {0} {1}", hand [1].RankCharacter (), hand [2].RankCharacter ());

			} else if (hand [0].Rank == hand [2].Rank) {
				description = string.Format ("two of a kind {0} {1}", hand [0].RankCharacter (), hand [2].RankCharacter ());

			}
	    	break;
		case HandType.COLOR:
			description = string.Format ("flush deck of {0}", hand [0].Suit);
			break;
		case HandType.SEQUENCE:

			if (hand [0].Rank + 1 == hand [1].Rank) {
				description = string.Format ("straight  sequence of {0} & {1}", hand [0].RankCharacter (), hand [1].RankCharacter ());

			} else if (hand [1].Rank + 1 == hand [2].Rank) {
				description = string.Format ("straight  sequence of {0} & {1}", hand [1].RankCharacter (), hand [2].RankCharacter ());

			}
			break;
		case HandType.PURE_SEQUENCE:
			description = string.Format ("straight flush  {0} {1} {2}", hand [0].RankCharacter (), hand [1].RankCharacter (), hand [2].RankCharacter ());
			break;
		case HandType.TRIPLE:
			description = string.Format ("three of a kind {0} {1} {2}", hand [0].RankCharacter (), hand [1].RankCharacter (), hand [2].RankCharacter ());
			break;
		default:
			break;
		}
		return description;
	}

	/// <summary>
	/// Lists the cards in stored order, not sorted.
	/// </summary>
	public override string ToString ()
	{
		return String.Format ("[Hand:\nC1={0}\nC2={1}\nC3={2}]", this.cards [0].ToString (), this.cards [1].ToString (), this.cards [2].ToString ());
	}

}
