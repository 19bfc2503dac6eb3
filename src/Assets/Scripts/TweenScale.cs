/*
 * Scales the transform from one size to another over time; StartTween begins a run, and Update
 * advances it by frame time, ends exactly at the end scale, then calls the callback once.
 */
using UnityEngine;
using System;

public class TweenScale : MonoBehaviour {
	private Vector3 startScale;
	private Vector3 endScale;
	private float duration;
	private float elapsed;
	private bool isTweening = false;
	private Action complete;

	void Update () {
		if(isTweening)
		{
			elapsed += Time.deltaTime;
			// A duration of zero or less jumps straight to the end scale in the next frame.
			float t = duration > 0f ? Mathf.Min(elapsed / duration, 1f) : 1f;
			transform.localScale = Vector3.Lerp(startScale, endScale, t);
			if(t >= 1f)
			{
				isTweening = false;
				Action callback = complete;
				complete = null;
				if(callback != null)
					callback();
			}
		}
	}

	public void StartTween(Vector3 start, Vector3 end, float duration, Action callback = null)
	{
		startScale = start;
		endScale = end;
		this.duration = duration;
		complete = callback;
		elapsed = 0f;
		isTweening = true;
		transform.localScale = start;
	}
}
