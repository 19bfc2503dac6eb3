/*
 * Plays card sound effects through one shared audio source, using clip 0 for dealing and clip 1
 * for turning. Each call swaps the source's clip and restarts playback.
 */
using UnityEngine;

public class CardSound : MonoBehaviour
{
	public static CardSound _instance;

	public AudioClip[] cardAudioClips;
	public AudioSource audioSource;

	void Awake ()
	{
		if( _instance == null )
			_instance = this;
	}

	public void PlayCardDealSound()
	{
		audioSource.clip = cardAudioClips [0];
		audioSource.Play ();
	}

	public void PlayCardTurnSound()
	{
		audioSource.clip = cardAudioClips [1];
		audioSource.Play ();
	}
}
