/*
 * Lists the sprite names for each menu screen's title image, one per section; they are bare names
 * with no folder or extension, unlike the paths kept elsewhere.
 */
using UnityEngine;

public class SpriteConst {

	// スプライト名
	public const string SPRITE_TITLE_ADVENTURE		= "Title_Adventure" ;		// 冒険
	public const string SPRITE_TITLE_MOVE			= "Title_Move" ;			// 旅行
	public const string SPRITE_TITLE_CAMP			= "Title_Camp" ;			// キャンプ
	public const string SPRITE_TITLE_ITEM_SHOP		= "Title_ItemShop" ;		// アイテム屋さん
	public const string SPRITE_TITLE_POINT_SHOP		= "Title_PointShop" ;		// ポイントショップ
	public const string SPRITE_TITLE_QUEST			= "Title_Quest" ;			// クエスト
	public const string SPRITE_TITLE_MEMORY			= "Title_Memory" ;			// 思い出のメモリー
	public const string SPRITE_TITLE_DATA			= "Title_Data" ;			// データ
	public const string SPRITE_TITLE_HOWTO			= "Title_HowTo" ;			// 遊び方
	/// <summary>
	/// The how-to and world map titles have no matching index among the saved tutorial flags.
	/// </summary>
	public const string SPRITE_TITLE_WORLDMAP		= "Title_WorldMap" ;		// ワールドマップ
}
