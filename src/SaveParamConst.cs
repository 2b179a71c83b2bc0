/*
 * Names the keys and record layouts used to save player progress, plus fixed limits for items,
 * tutorials and notifications. Keys ending in an underscore are prefixes that take a suffix, and
 * the int groups are positions inside a saved record. Changing any key string leaves values saved
 * under the old text unread.
 */
using UnityEngine;

public class SaveParamConst {

	// セーブバージョンのインデックス
	public const int SAVE_DATA_VERSION_INDEX = 1 ;		// セーブデータバージョン
	public const int IMAGE_RESOURCE_VERSION_INDEX = 1 ;	// 画像リソースバージョン

	// プレイヤーデータ
	public const string SAVE_DATA_VERSION		= "SAVE_DATA_VERSION" ;			// セーブバージョン
	/// <summary>
	/// The stored key text is "PLAYRE_LV", spelled unlike the constant name; levels already saved
	/// live under that exact text, so changing it would orphan them.
	/// </summary>
	public const string PLAYER_LV				= "PLAYRE_LV" ;					// プレイヤーレベル
	public const string NOW_HP					= "NOW_HP" ;					// HPの状態を保存
	public const string NOW_EXP					= "NOW_EXP" ;					// EXPの状態を保存 
	public const string MY_MONEY				= "MY_MONEY" ;


	public const string ITEM_STOCK				= "ITEM_STOCK_" ;				// アイテムストック

	public const string ITEM_SLOT				= "ITEM_SLOT_" ;				// アイテムスロット
	/// <summary>
	/// Unlike the prefixes above, this starts with an underscore, so it reads as a suffix joined
	/// after another key.
	/// </summary>
	public const string END_TIME				= "_END_TIME";					// 終了時刻
	
	public const string IS_PLAY_SOUND			= "IS_PLAY_SOUND" ;


	
	public const string KILL_COUNT				= "KILL_COUNT";					// 現在の旅で倒した敵の数

	public const string NEXT_RECOVERY_TIME		= "NEXT_RECOVERY_TIME";			// HP回復開始時間
	
	public const string ATTENTION_QUEST			= "ATTENTION_QUEST" ;			// 未
	
	public const string ATTENTION_MEMORY		= "ATTENTION_MEMORY" ;			// 未
	// NEW=1
	// 確認済み=2
	public const string ATTENTION_DATA			= "ATTENTION_DATA" ;			// 未
	// NEW=1
	// 確認済み=2

	public const int ATTENTION_FLAG_NONE  = 0 ;
	/// <summary>
	/// Values kept under the ATTENTION keys: 0 when nothing is flagged, 1 while new, 2 once viewed.
	/// </summary>
	public const int ATTENTION_FLAG_NEW   = 1 ;
	public const int ATTENTION_FLAG_CHECK = 2 ;



	public const string CHEAT_TYPE				= "CHEART_TYPE_" ;

	public const string CHART_NOW_POSITION		= "CHART_NOW_POSITION";
	public const string CHART_NEW_POSITION		= "CHART_NEW_POSITION";
	public const string MOVE_POSITION			= "MOVE_POSITION";

	public const string QUEST_ITEM				= "QUEST_ITEM_";
	/// <summary>
	/// Each quest record holds four values, indexed 0 to 3 by the constants below, so this count is
	/// the highest index plus one and must grow with them.
	/// </summary>
	public const int    QUEST_ITEM_PARAM_MAX		= 4 ;
	public const int    QUEST_ITEM_PARAM_START		= 0 ;	// ミッション開始
	public const int    QUEST_ITEM_PARAM_CLEAR		= 1 ;	// ミッションクリア
	public const int    QUEST_ITEM_PARAM_GET_REWARD	= 2 ;	// ミッション報酬受取
	public const int    QUEST_ITEM_PARAM_TARGET_NUM	= 3 ;	// ミッション目標討伐数

	public const string MISSION_CURRENT_POS		= "MISSION_CURRENT_POS";		// 現在までに達成したミッションのID(100や101など)
	public const string MISSION_LATEST_POS		= "MISSION_LATEST_POS";

	// 図鑑開放フラグ
	public const string PICTURE_BOOK_RELEASE_FLAG = "PICTURE_BOOK_RELEASE_FLAG";



	//冒険中に倒した敵の数を保存
	public const string NOW_MISSION_KILL_COUNT  = "NOW_MISSON_KILL_COUNT";





	//冒険中発生した敵の情報を保存
	public const string ADVENTURE_ENEMY_LIST    = "ADVENTURE_ENEMY_LIST" ;
	/// <summary>
	/// Positions 0 to 3 inside each stored enemy entry, so every entry needs at least four values.
	/// </summary>
	public const int    ADVENTURE_ENEMY_SLOT    = 0 ;							// 冒険中発生した敵、1,2,3,4のスロットのどこに発生したか
	public const int    ADVENTURE_ENEMY_POP_COUNT = 1 ;							// 冒険中発生した敵の、討伐数
	public const int    ADVENTURE_ENEMY_ID      = 2 ;							// 冒険中発生した敵のEnemyTypeId
	public const int    ADVENTURE_ENEMY_HP      = 3 ;							// 冒険中発生した敵の、体力



	//チュートリアルの「〇」か「×」かのフラグを保存
	//チュートリアルとは、アイテムの使用方法などを教える
	public const string TUTORIAL_FLAG_LIST        = "TUTORIAL_FLAG_LIST" ;
	/// <summary>
	/// Equals the number of tutorial indices below, 0 through 10 giving 11, so it must be raised
	/// with each new index.
	/// </summary>
	public const int    TUTORIAL_FLAG_NUM       = 11 ;	// チュートリアルで教えるフラグの数

	public const int    TUTORIAL_ADVENTURE      = 0 ;		// 冒険
	public const int    TUTORIAL_ATTACK         = 1 ;		// 攻撃
	public const int    TUTORIAL_HP_0           = 2 ;		// 体力回復
	public const int    TUTORIAL_ITEM           = 3 ;		// アイテム
	public const int    TUTORIAL_MOVE           = 4 ;		// 旅行
	public const int    TUTORIAL_CAMP           = 5 ;		// キャンプ
	public const int    TUTORIAL_SHOP           = 6 ;		// アイテムショップ
	public const int    TUTORIAL_POINT_SHOP     = 7 ;		// ポイントアイテムショップ
	public const int    TUTORIAL_QUEST          = 8 ;		// クエスト
	public const int    TUTORIAL_MEMORY         = 9 ;		// 思い出のメモリー
	public const int    TUTORIAL_DATA           = 10 ;	// データ




	// アイテム
	public const int    ITEM_TYPE_NUM           = 15 ;	// アイテム種類数
	public const int    ITEM_STOCK_MAX          = 15 ;	// アイテム所持最大数
	public const int    ITEM_SLOT_NUM           = 4 ;		// アイテムスロット数

	// 周回クリア
	public const int    CLEAR_LOOP_POINT        = 3 ;		// 周回完了時に獲得できるポイント

	// 旅行再評価
	public const string IS_MOVE_REVIEW          = "IS_MOVE_REVIEW" ;

	// 思い出のメモリーとデータの通知

	public const string VIEW_COUNT_MEMORY       = "REVIEW_COUNT_MEMORY" ;
	/// <summary>
	/// Caps for the memory and data view counters; the memory counter's key text is
	/// "REVIEW_COUNT_MEMORY", not its constant name.
	/// </summary>
	public const int    VIEW_COUNT_MEMORY_MAX   = 5 ;
	public const string VIEW_COUNT_DATA         = "VIEW_COUNT_DATA" ;
	public const int    VIEW_COUNT_DATA_MAX     = 10 ;


	/// <summary>
	/// Indexed by the STORY_VERSION values: index 0 gives chart 159, 1 gives 217 and 2 gives -1, so
	/// the array length must track the number of story versions.
	/// </summary>
	public static readonly int[] STORY_END_CHART_ID_LIST = new int[]{
		159,//物語バージョン１終了
		217, //物語バージョン２終了
		-1
	} ;
	public const int     STORY_VERSION_1        = 0 ;
	public const int     STORY_VERSION_2        = 1 ;
	public const int     STORY_VERSION_3        = 2 ;
	public const string  NOW_STORY_VERSION      = "NOW_STORY_VERSION" ;// type=int
}
