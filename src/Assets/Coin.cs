/*
 * Drops a coin in a straight line from dropHeight above its resting place down to it over duration
 * seconds.
 */
using UnityEngine;

//One coin of a winner coin stack: falls from above into its place.
public class Coin : MonoBehaviour {
	[SerializeField]
	private float dropHeight = 500f;
	[SerializeField]
	private float duration = 0.3f;

	private Vector3 place;
	private Vector3 startPosition;
	private float elapsed;
	private bool isDropping;
	private bool moved;

	public void StartCoinAnimation()
	{
		// The resting place is taken only on the first start, so restarting mid-drop does not
		// record a raised position; StopAnimation puts the coin back and forgets it.
		if(!moved)
			place = transform.localPosition;
		moved = true;
		startPosition = place + Vector3.up * dropHeight;
		transform.localPosition = startPosition;
		elapsed = 0f;
		isDropping = true;
	}

	public void StopAnimation()
	{
		isDropping = false;
		if(moved)
			transform.localPosition = place;
		moved = false;
	}

	void Update()
	{
		if(!isDropping)
			return;

		elapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Min(elapsed / duration, 1f) : 1f;
		transform.localPosition = Vector3.Lerp(startPosition, place, t);
		isDropping = t < 1f;
	}
}
