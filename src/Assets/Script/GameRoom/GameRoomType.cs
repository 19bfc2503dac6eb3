/*
 * Integer codes for room variants, where 9 marks a private room.
 */
using UnityEngine;

public class GameRoomType {

	//Room types
	public const int CLASSIC=0;
	public const int SINGLE_JOKER=1;
	public const int PACKING_JOKER=2;
	public const int ROYAL=3;
	public const int AK47=4;
	public const int MUFLIS=5;
	public const int HUKAM=6;
	public const int VIP_CLASSIC=7;
	public const int VIP_AK47=8;

	public const int PRIVATE=9;

}
