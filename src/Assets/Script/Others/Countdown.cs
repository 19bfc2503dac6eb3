using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//Round start count on a text, and the turn timer of a seat.
public class Countdown : MonoBehaviour
{
	[SerializeField]
	private Text countText;

	[SerializeField]
	private SpriteTimer[] seatTimers;

	private SpriteTimer activeTimer;

	public void CountDownFrom(int seconds)
	{
		// Stopping first ensures only one count, text or seat timer, runs at a time.
		StopCountdown();
		StartCoroutine(CountText(seconds));
	}

	public void CountDownFrom(int seconds, int seat)
	{
		StopCountdown();
		// seat indexes seatTimers and must be within its length.
		activeTimer = seatTimers[seat];
		activeTimer.StartTimer(seconds);
		StartCoroutine(CountTimer(seconds));
	}

	public void StopCountdown()
	{
		// Stops both CountText and CountTimer, whichever is running.
		StopAllCoroutines();
		countText.text = string.Empty;

		if (activeTimer != null)
			activeTimer.StopTimer();
		activeTimer = null;
	}

	public void HideAnyActiveTimer()
	{
		StopCountdown();

		for (int i = 0; i < seatTimers.Length; i++)
		{
			if (seatTimers[i].TimerStarted)
				seatTimers[i].StopTimer();
		}
	}

	private IEnumerator CountText(int seconds)
	{
		for (int i = seconds; i > 0; i--)
		{
			countText.text = i.ToString();
			yield return new WaitForSeconds(1f);
		}
		countText.text = string.Empty;
	}

	private IEnumerator CountTimer(int seconds)
	{
		float left = seconds;
		while (left > 0f)
		{
			// Passes the fraction of time left, from 1 down to 0: with 10 s and 4 s left it passes
			// 0.4.
			activeTimer.Counting(left / seconds);
			yield return null;
			left -= Time.deltaTime;
		}
		activeTimer.StopTimer();
		activeTimer = null;
	}
}
