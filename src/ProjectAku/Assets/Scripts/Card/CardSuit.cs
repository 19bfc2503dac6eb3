//Suits in card index order: index = suit * 13 + rank
public enum CardSuit
{
	None = -1,
	Clubs = 0,
	Diamonds,
	Hearts,
	Spades,
}
