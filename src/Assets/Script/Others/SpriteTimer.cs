/*
 * Shows a sprite whose material "_CutOff" float Counting sets to 1 minus sec, so 0.25 gives 0.75.
 * StopTimer, only after StartTimer, zeroes the cutoff and hides the sprite.
 */
using UnityEngine;

public class SpriteTimer : MonoBehaviour
{
	private bool timerStarted;
	private SpriteRenderer spriteRenderer;
	public bool TimerStarted { get { return timerStarted; } }
	
	void Start ()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	public void StartTimer(int seconds)
	{
		timerStarted = true;
		spriteRenderer.enabled=true;
	}


	public void StopTimer()
	{
		if (!timerStarted)
		{
			return;
		}

		spriteRenderer.material.SetFloat("_CutOff",0f);
		spriteRenderer.enabled=false;
		timerStarted = false;
	}

	public void Counting (float sec)
	{
		spriteRenderer.material.SetFloat("_CutOff",(1f - sec)/1f);
	}

}
