using System;
using System.Collections;
using UnityEngine;

//Deals, turns and collects the three cards under each seat's "Hand" on the Game table.
public class CardDealer : MonoBehaviour
{
	private const float CARD_RETURN_DURATION = 0.3f;

	public static CardDealer instance;

	[SerializeField] private CardAnimations cardAnimations;
	[SerializeField] private Sprite[] cardSprites;	// by card index (suit * 13 + rank)
	[SerializeField] private Sprite cardBack;
	[SerializeField] private Transform jokerCards;	// the round's open joker cards on the table

	[HideInInspector]
	public CardRank[] jokerRankCards;

	void Awake()
	{
		instance = this;
	}

	//No cards on the table before the first deal.
	void Start()
	{
		for( int seat = 0; seat < Game.MAX_SEAT; seat ++ )
			SetPlayerCardActive( seat, false );
	}

	//New round: the last round's jokers go.
	public void Initialize()
	{
		jokerRankCards = null;

		for( int i = 0; i < jokerCards.childCount; i ++ )
			jokerCards.GetChild( i ).gameObject.SetActive( false );
	}

	public void DealCard( int[] seats, Action done )
	{
		Transform[] hands = new Transform[ seats.Length ];
		for( int i = 0; i < seats.Length; i ++ )
		{
			hands[ i ] = GetHand( seats[ i ] );
			ResetHand( hands[ i ] );
			SetPlayerCardActive( seats[ i ], true );
			cardAnimations.SetCardsAngle( hands[ i ], seats[ i ] );
		}

		cardAnimations.TweenCardDeal( hands, seats, done );
	}

	public void TurnCard( Player[] players )
	{
		for( int i = 0; i < players.Length; i ++ )
			TurnCard( players[ i ].seat, players[ i ], false );
	}

	//Shows the player's cards face up; a hand without cards (-1) stays face down.
	//A sideshow turns another player's cards for the local player only, so no turn sound.
	public void TurnCard( int seat, Player p, bool sideShow )
	{
		if( seat == -1 || p == null ) return;

		Transform hand = GetHand( seat );
		bool hasCards = false;

		for( int i = 0; i < 3; i ++ )
		{
			int index = p.hand.cards[ i ].Index;
			hand.GetChild( i ).GetComponent<SpriteRenderer>().sprite = index < 0 ? cardBack : cardSprites[ index ];
			hasCards |= index >= 0;
		}

		if( !hasCards )
		{
			ResetHand( hand );
			return;
		}

		UpdatePlayerJokers( seat, p );

		if( !sideShow )
			CardSound._instance.PlayCardTurnSound();

		cardAnimations.TweenCardTurn( hand );
	}

	public void ReturnCardToDeck( int seat )
	{
		if( seat == -1 ) return;

		Transform hand = GetHand( seat );
		if( !hand.GetChild( 0 ).gameObject.activeSelf ) return;

		cardAnimations.TweenCardToDealer( hand, seat );
		StartCoroutine( HideCards( seat ) );
	}

	public void ReturnCardsToDeck()
	{
		for( int seat = 0; seat < Game.MAX_SEAT; seat ++ )
			ReturnCardToDeck( seat );
	}

	public void SetPlayerCardActive( int seat, bool active )
	{
		Transform hand = GetHand( seat );
		for( int i = 0; i < 3; i ++ )
			hand.GetChild( i ).gameObject.SetActive( active );
	}

	//Lays the open joker cards on the table; their ranks become this round's jokers.
	public void SetGameJokerCards( params int[] cardIndexes )
	{
		jokerRankCards = new CardRank[ cardIndexes.Length ];

		for( int i = 0; i < cardIndexes.Length; i ++ )
		{
			Card card = Card.FromIndex( cardIndexes[ i ] );
			jokerRankCards[ i ] = card.Rank;

			GameObject cardObj = jokerCards.GetChild( i ).gameObject;
			cardObj.GetComponent<SpriteRenderer>().sprite = cardSprites[ card.Index ];
			cardObj.SetActive( true );
		}

		for( int i = cardIndexes.Length; i < jokerCards.childCount; i ++ )
			jokerCards.GetChild( i ).gameObject.SetActive( false );
	}

	public void UpdatePlayerJokers( int seat, Player p )
	{
		if( seat == -1 || p == null ) return;

		Transform hand = GetHand( seat );
		for( int i = 0; i < 3; i ++ )
			SetJokerMark( hand.GetChild( i ), IsJoker( p.hand.cards[ i ] ) || ( i == 2 && Game.gameRoomType == GameRoomType.SINGLE_JOKER && p == Game._instance.GetLocalPlayer() ) );
	}

	//Single Joker mode: the local player's third card is the joker.
	public void SetLocalPlayerJokerCard()
	{
		Player local = Game._instance.GetLocalPlayer();
		if( local == null || local.seat == -1 ) return;

		SetJokerMark( GetHand( local.seat ).GetChild( 2 ), true );
	}

	private bool IsJoker( Card card )
	{
		return jokerRankCards != null && card.Rank != CardRank.None && Array.IndexOf( jokerRankCards, card.Rank ) != -1;
	}

	private Transform GetHand( int seat )
	{
		return Game._instance.playersSeat[ seat ].transform.FindChild( "Hand" );
	}

	private void SetJokerMark( Transform card, bool isJoker )
	{
		card.FindChild( "Joker" ).gameObject.SetActive( isJoker );
	}

	//Face down, no joker marks.
	private void ResetHand( Transform hand )
	{
		for( int i = 0; i < 3; i ++ )
		{
			hand.GetChild( i ).GetComponent<SpriteRenderer>().sprite = cardBack;
			SetJokerMark( hand.GetChild( i ), false );
		}
	}

	private IEnumerator HideCards( int seat )
	{
		yield return new WaitForSeconds( CARD_RETURN_DURATION );
		ResetHand( GetHand( seat ) );
		SetPlayerCardActive( seat, false );
	}
}
