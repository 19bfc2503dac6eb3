/*
 * Moves the transform's local position in a straight line over time. StartTween and ReverseTween
 * set up a run, and Update advances it each frame until it ends, then fires the callback once.
 */
using System;
using UnityEngine;

//Slides the object between its start and end local positions.
public class _TweenPosition : MonoBehaviour
{
	[SerializeField] private Vector3 startPosition;
	[SerializeField] private Vector3 endPosition;
	[SerializeField] private float duration = 0.5f;

	private Vector3 fromPosition;
	private Vector3 toPosition;
	private float tweenDuration;
	private float elapsed;
	private bool isTweening;
	private Action complete;

	public void StartTween( Action callback = null )
	{
		StartTween( startPosition, endPosition, duration, callback );
	}

	public void ReverseTween( Action callback = null )
	{
		StartTween( endPosition, startPosition, duration, callback );
	}

	public void StartTween( Vector3 from, Vector3 to, float time, Action callback )
	{
		fromPosition = from;
		toPosition = to;
		tweenDuration = time;
		complete = callback;
		elapsed = 0f;
		isTweening = true;
		// Jumps to the start at once, so a restarted tween begins over rather than from where the
		// object stands.
		transform.localPosition = from;
	}

	void Update()
	{
		if( !isTweening ) return;

		elapsed += Time.deltaTime;
		float t = tweenDuration > 0f ? Mathf.Min( elapsed / tweenDuration, 1f ) : 1f;
		transform.localPosition = Vector3.Lerp( fromPosition, toPosition, t );

		if( t >= 1f )
		{
			isTweening = false;
			// Clearing complete before the call lets the callback start a new tween without its
			// new callback being wiped.
			Action callback = complete;
			complete = null;
			if( callback != null )
				callback();
		}
	}
}
