using UnityEngine;
using System.Collections.Generic;

public class GifeTest : MonoBehaviour {

	#region Serialized

	[SerializeField]
	private int deckStartIndex;
	[SerializeField]
	private List<int> deck = new List<int>();

	#endregion
	// Use this for initialization
	void Start () {
		for(int i = deckStartIndex ; i < 52; ++i)
		{
			if(i % 13 == 0)
				i += deckStartIndex;
			deck.Add(i);
		}
		
	}
	
	// Update is called once pe frame
	void Update () {
	
	}
}
