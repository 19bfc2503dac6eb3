/*
 * Logs the evaluated hand of two HandE objects. Each is set from two card numbers and -1, then
 * evaluated with a joker list that holds only CardRank.None.
 */
using UnityEngine;
using System.Collections.Generic;

public class JokerTest : MonoBehaviour {
	[SerializeField]
	private Transform stick;
	[SerializeField]
	private List<int> deck;
	[SerializeField]
	private int[] royalCards = new int[20] { 8,9,10,11,12,21,22,23,24,25,34,35,36,37,38,47,48,49,50,51 };
	void Start () {
		CardRank[] jokerCards = new CardRank[1] {CardRank.None};
		HandE p1Hand = new HandE ();
		p1Hand.Set (51,50,-1);
		p1Hand.EvaluateJokerCard(jokerCards);

		HandE p2Hand = new HandE();
		p2Hand.Set(35,40,-1);
		p2Hand.EvaluateJokerCard(jokerCards);

		Debug.Log("Player 1 Hand: " + p1Hand.evaluatedHand);
		Debug.Log("player 2 Hand: " + p2Hand.evaluatedHand);
	}
}
/// <summary>
/// Holds a name, an id and a score as public fields, with no behaviour of its own.
/// </summary>
public struct FBScoreList
{
	public string name;
	public string id;
	public int score;
}
