/*
 * Logs currency-formatted lower and upper bounds for ten tiers of one million each, then for tiers
 * one to nine of one hundred million each.
 */
using UnityEngine;

public class TestTexture : MonoBehaviour {
	int startAmt = 1000000;
	// Use this for initialization
	void Start () {
		for(int i = 0; i < 10; ++i)
		{
			int LL = startAmt *  i;
			int UL = startAmt * (i+1);
			Debug.Log(string.Format("Tier: {0} ll: {1} & ul: {2}",i,Constants.CurrencyString(LL),Constants.CurrencyString(UL)));
		}

		startAmt = 100000000;
		// The loop starts at 1, so the zero tier is skipped. The largest bound, 100000000 * 10,
		// still fits in an int.
		for(int i = 1; i < 10; ++i)
		{
			int LL = startAmt *  i;
			int UL = startAmt * (i+1);

			Debug.Log(string.Format("Tier: {0} ll: {1} & ul: {2}",i,Constants.CurrencyString(LL),Constants.CurrencyString(UL)));
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
