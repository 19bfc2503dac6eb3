using System;
using UnityEngine;

//Pops a window: scale zero to one when shown, back to zero when hidden.
public class _TweenScale : TweenScale
{
	[SerializeField] private float time = 0.25f;

	public void StartTween( Action callback = null )
	{
		gameObject.SetActive( true );
		StartTween( Vector3.zero, Vector3.one, time, callback );
	}

	public void ReverseTween( Action callback = null )
	{
		StartTween( transform.localScale, Vector3.zero, time, callback );
	}
}
