using UnityEngine;
using System;

//Moves and scales a token pile (world position) over time.
public class TokenTween : MonoBehaviour
{
	private Vector3 fromPosition;
	private Vector3 toPosition;
	private Vector3 fromScale;
	private Vector3 toScale;
	private float duration;
	private float elapsed;
	private bool isTweening;
	private Action complete;

	public void StartTween(Vector3 fromPos, Vector3 toPos, Vector3 fromScale, Vector3 toScale, float duration, Action callback)
	{
		fromPosition = fromPos;
		toPosition = toPos;
		this.fromScale = fromScale;
		this.toScale = toScale;
		this.duration = duration;
		complete = callback;
		elapsed = 0f;
		isTweening = true;
		transform.position = fromPos;
		transform.localScale = fromScale;
	}

	void Update()
	{
		if (!isTweening)
			return;

		elapsed += Time.deltaTime;
		// t is clamped to 1, and a zero or negative duration jumps straight to the end values.
		float t = duration > 0f ? Mathf.Min(elapsed / duration, 1f) : 1f;
		transform.position = Vector3.Lerp(fromPosition, toPosition, t);
		transform.localScale = Vector3.Lerp(fromScale, toScale, t);

		if (t >= 1f)
		{
			isTweening = false;
			// The callback is cleared before it is invoked, so a callback that starts a new tween
			// keeps that tween's callback.
			Action callback = complete;
			complete = null;
			if (callback != null)
				callback();
		}
	}
}
