using System;
using UnityEngine;

//Pops a window: scale zero to one when shown, back to zero when hidden.
public class _TweenScale : MonoBehaviour
{
	[SerializeField] private float duration = 0.25f;

	private Vector3 fromScale;
	private Vector3 toScale;
	private float elapsed;
	private bool isTweening;
	private Action complete;

	public void StartTween( Action callback = null )
	{
		gameObject.SetActive( true );
		Tween( Vector3.zero, Vector3.one, callback );
	}

	public void ReverseTween( Action callback = null )
	{
		Tween( transform.localScale, Vector3.zero, callback );
	}

	private void Tween( Vector3 from, Vector3 to, Action callback )
	{
		fromScale = from;
		toScale = to;
		complete = callback;
		elapsed = 0f;
		isTweening = true;
		transform.localScale = from;
	}

	void Update()
	{
		if( !isTweening ) return;

		elapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Min( elapsed / duration, 1f ) : 1f;
		transform.localScale = Vector3.Lerp( fromScale, toScale, t );

		if( t >= 1f )
		{
			isTweening = false;
			Action callback = complete;
			complete = null;
			if( callback != null )
				callback();
		}
	}
}
