/// <summary>
/// Card ranks, Two lowest at 0 up to Ace at 12; None is -1.
/// </summary>
public enum CardRank
{
	None = -1,
	Two = 0,
	Three,
	Four,
	Five,
	Six,
	Seven,
	Eight,
	Nine,
	Ten,
	Jack,
	Queen,
	King,
	Ace = 12,
}
