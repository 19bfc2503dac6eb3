/*
 * Moves the three card children of each hand between per-seat dealer positions and a fanned
 * layout, and flips them face up, with one coroutine per card. Each public method resets a shared
 * counter and stores its callback. Every finished card tween then calls TweenComplete through the
 * tweenComplete delegate, and when the count reaches maxTweens the stored callback runs once.
 * Because the counter and callback are shared, starting a new animation before the last one ends
 * replaces its callback.
 */
using System.Collections;
using UnityEngine;

public class CardAnimations : MonoBehaviour
{
	private const float DELAY_BETWEEN_HANDS = 0.05f;
	private const float CARD_DEAL_DURATION = 0.1f;
	private const float CARD_RETURN_DURATION = 0.3f;
	private const float CARD_TURN_DURATION = 1.5f;

    /// <summary>
    /// Indexed by seat (0 to 4), the same as startAngles: where each card sits before dealing and
    /// after returning to the dealer.
    /// </summary>
    private Vector3[] startPositions = 
	{ 
		new Vector3( -1.76f, 4.3f, 0f ),
		new Vector3( 1.88f, 4.58f, 0.1f ),
		new Vector3( -0.64f, 5.25f, 0.2f ),
		new Vector3( -0.14f, 3.09f, 0.3f ),
		new Vector3( 0.48f, 5f, 0.4f )
	};

	private Vector3[] startAngles =
	{ 
        new Vector3( 0, 0, -66.5f ),
		new Vector3( 0, 0, 66.5f ),
		new Vector3( 0, 0, -58f ),
		new Vector3( 0, 0, 180f ),
		new Vector3( 0, 0, -302f )
	};
		
	/// <summary>
	/// Indexed by card child (0 to 2), the same as endAngles: the fanned layout inside a hand, with
	/// the left card rolled +17 and the right card -17.
	/// </summary>
	Vector3[] endPositions = 
	{ 
		new Vector3( -0.5f, 0, 0f ),
		new Vector3( 0, 0, -0.1f ),
		new Vector3( 0.5f, 0, -0.2f )
	};

	Vector3[] endAngles =
	{ 
        new Vector3( 0, 0, 17f ),
        new Vector3( 0, 0, 0f ),
        new Vector3( 0, 0, -17f )
	};

	private int tweenCounter;
	private int maxTweens;

	private System.Action tweenComplete = null;
	private System.Action complete = null;

	/// <summary>
	/// Tweens started before Start runs get a null callback and are never counted.
	/// </summary>
	private void Start()
	{
		tweenComplete += TweenComplete;
	}

	private void OnDestroy()
	{
		tweenComplete -= TweenComplete;
	}

    public void TweenCardDeal( Transform[] hands, int[] seatIndex, System.Action callback = null )
	{
		tweenCounter = 0;
		// Example: four hands give 12 tweens, so the callback runs after the twelfth card lands.
		// seatIndex must be parallel to hands.
		maxTweens = hands.Length * 3;
		complete = callback;

		StartCoroutine( CardDeal( hands, seatIndex ) );
	}

	public void TweenCardToDealer( Transform hand, int seat, System.Action callback = null )
	{
		tweenCounter = 0;
		maxTweens = 3;
		complete = callback;

		for( int i = 0; i < 3; i ++ )
			StartCoroutine( Tween( hand.GetChild( i ), Time.time, endPositions[i], endAngles[i], startPositions[seat], startAngles[seat], CARD_RETURN_DURATION, tweenComplete ) );
	}

	public void TweenCardTurn( Transform hand, System.Action callback = null )
	{
		tweenCounter = 0;
		maxTweens = 3;
		complete = callback;

		for( int i = 0; i < 3; i ++ )
			StartCoroutine( TweenAngle( hand.GetChild( i ), Time.time, CARD_TURN_DURATION, tweenComplete ) );
	}

	public void SetCardsAngle( Transform hand, int index )
	{
		for( int i = 0; i < 3; i ++ )
			hand.GetChild( i ).localEulerAngles = startAngles[ index ];
	}

    #region DEALING STUFF

    private IEnumerator CardDeal( Transform[] hands, int[] seatIndex )
	{
		// Deals round-robin. Card i goes to every hand 0.05 s apart, then the sound plays and 0.1
		// s passes before card i+1. With four hands a round takes 0.3 s.
		for( int i = 0; i < 3; i ++ )
		{
			for( int j = 0; j < hands.Length; j ++ )
			{
                StartCoroutine( Tween( hands[j].GetChild( i ), Time.time, startPositions[seatIndex[j]], startAngles[seatIndex[j]], endPositions[i], endAngles[i], CARD_RETURN_DURATION, tweenComplete ) );
				yield return new WaitForSeconds( DELAY_BETWEEN_HANDS );
			}

			CardSound._instance.PlayCardDealSound();
			yield return new WaitForSeconds( CARD_DEAL_DURATION );
		}
	}

    #endregion

    #region INTERNAL USE

    private IEnumerator Tween( Transform targetedTransform, float startTime, Vector3 startPosition, Vector3 startAngle, Vector3 endPosition, Vector3 endAngle, float duration, System.Action callback )
	{
		while( true )
		{
			// Min makes t equal duration exactly on the last frame, and the equality check below
			// relies on this to snap the card into place and stop.
			float t = Mathf.Min( Time.time - startTime, duration );
			targetedTransform.localPosition = Vector3.Lerp( startPosition, endPosition, t / duration );

			targetedTransform.localEulerAngles = Vector3.Lerp( startAngle, endAngle, t / duration );

			if( t == duration )
			{
				targetedTransform.localPosition = endPosition;
				targetedTransform.localEulerAngles = endAngle;

				if( callback != null )
					callback();

				break;
			}

			yield return null;
		}
	}

	private IEnumerator TweenAngle( Transform targetedTransform, float startTime, float duration, System.Action callback )
	{
		float angleY = targetedTransform.localEulerAngles.y;
		float angleZ = targetedTransform.localEulerAngles.z;

        float newAngleY = 180f;
        float newAngleZ = -angleZ;

		while( true )
		{
			float t = Mathf.Min( Time.time - startTime, duration );
			
            // Lerps from last frame's value, not the start, by the growing fraction t/duration.
            // The turn therefore eases in and lands exactly on the target when the fraction hits
            // 1.
            angleY = Mathf.LerpAngle(angleY, newAngleY, t / duration);

			angleZ = Mathf.LerpAngle( angleZ, newAngleZ, t / duration );

			targetedTransform.localEulerAngles = new Vector3( 0, angleY, angleZ );

			if( t == duration )
			{
                targetedTransform.localEulerAngles = new Vector3(0,newAngleY,newAngleZ);
				break;
			}

			// Reports completion once, as the card passes 80 degrees on Y, then nulls the callback
			// so later frames don't count it again.
			if( angleY >= 80 )
			{
				if( callback != null )
					callback();
				callback = null;
			}

			yield return null;
		}
	}

	private void TweenComplete()
	{
		tweenCounter ++;
		// The >= test and the nulling of complete keep the callback to a single call even if extra
		// tweens report in.
		if( tweenCounter >= maxTweens )
		{
			if( complete != null )
			{
				complete();
				complete = null;
			}
		}
	}

    #endregion

}
