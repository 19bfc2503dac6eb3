/*
 * Plays a staggered coin animation: a coroutine starts each Coin under coinHead, last child first,
 * 0.1 seconds apart; stopping halts the coroutine, then every child's animation.
 */
using UnityEngine;
using System.Collections;
public class CoinAnimation : MonoBehaviour {
	#region Serialized Props

	[SerializeField]
	private GameObject coinHead;
	#endregion

	#region Unity Events

	#endregion

	#region Coin Animation

	public void AnimateCoin()
	{
		StartCoroutine(StartCoinAnimation());
	}

	IEnumerator StartCoinAnimation()
	{
		for(int i = coinHead.transform.childCount - 1 ; i >= 0 ; --i)
		{
			coinHead.transform.GetChild(i).GetComponent<Coin>().StartCoinAnimation();
			yield return new WaitForSeconds(0.1f);
		}
	}
	public void StopCoinAnimation()
	{
		// Halted first so the loop cannot start any more coins after the stop.
		StopAllCoroutines();
		for(int i = coinHead.transform.childCount - 1 ; i >= 0 ; --i)
		{
			coinHead.transform.GetChild(i).GetComponent<Coin>().StopAnimation();
		}
	}

	#endregion
}
