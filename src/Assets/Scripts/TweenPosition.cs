/*
 * Moves its transform in a straight line from a start to an end position over a set duration.
 * StartTween sets the endpoints and an optional callback, then Update advances the move each frame
 * and calls the callback when it finishes.
 */
using UnityEngine;
using System;
using System.Linq;

public class TweenPosition : MonoBehaviour {
	public Vector3 startPosition;
	public Vector3 endPosition;
	public float duration = 0.5f;
	public float startTime;
	public Action complete;
	private bool isTweening = false;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(isTweening)
		{
			// Clamping to duration makes the last frame lerp at exactly 1, which lets the exact
			// equality check below succeed.
			float dt = Mathf.Min(Time.time - startTime, duration);
			transform.position = Vector3.Lerp(startPosition, endPosition, dt / duration);
			if(dt == duration)
			{
				transform.position = endPosition;
				isTweening = false;
				if(complete != null)
					complete();
				// Cleared after the call so the callback fires once per tween.
				complete = null;
			}
		}
	}

	public void StartTween(Vector3 start,Vector3 end, float duration, Action callback = null)
	{
		this.startPosition = start;
		this.endPosition = end;
		this.transform.position = start;
		this.duration = duration;
		this.complete = callback;
		this.isTweening = true;
		startTime = Time.time;

		// Equal endpoints finish at once, so the callback runs inside StartTween instead of on a
		// later frame.
		if(this.startPosition == this.endPosition)
		{
			if(complete != null)
			{
				complete();
				complete = null;
			}
			isTweening = false;
		}
	}
}
