/*
 * Plays and resets a coin animation over each object in coinStack. Every object needs both a
 * GridLayoutGroup and a CoinAnimation component, and its layout is switched off while its coins
 * animate.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinStackAnimation : MonoBehaviour {

	#region SerializeField

	[SerializeField]
	private GameObject[] coinStack;

	#endregion
	
	public void StartAnimation()
	{
		for(int i = 0 ; i < coinStack.Length; ++i)
		{
			// The layout is switched off before animating, so the grid does not move the coins
			// back while CoinAnimation moves them.
			coinStack[i].GetComponent<GridLayoutGroup>().enabled = false;
			coinStack[i].GetComponent<CoinAnimation>().AnimateCoin();
		}
	}
	public void ResetCoinStack()
	{
		for(int i = 0 ; i < coinStack.Length; ++i)
		{
			coinStack[i].GetComponent<CoinAnimation>().StopCoinAnimation();
			// The layout is turned back on only after the animation stops, which lets the grid lay
			// the coins out again.
			coinStack[i].GetComponent<GridLayoutGroup>().enabled = true;
		}
	}
}
