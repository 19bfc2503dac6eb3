public class Grid
{
	private static int[] tiers = new int[0];//Lower coin bound of each tier, ascending.

	public static void SetUpTiers( string data )
	{
		if( string.IsNullOrEmpty( data ) )
		{
			tiers = new int[0];
			return;
		}
		string[] parts = data.Split( ',' );
		tiers = new int[ parts.Length ];
		for( int i = 0; i < parts.Length; i ++ )
		{
			tiers[ i ] = int.Parse( parts[ i ].Trim() );
		}
	}

	public static int GetGridIndex( int coins )
	{
		int index = 0;
		for( int i = 0; i < tiers.Length; i ++ )
		{
			if( coins >= tiers[ i ] )
				index = i;
		}
		return index;
	}

	public static int GetGiftGrid()//Price multiplier of gifts and dealer girls.
	{
		return PlayerProfile.TierIndex + 1;
	}
}
