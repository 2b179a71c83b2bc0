/*
 * Holds resource path strings as constants: folder prefixes ending in a slash so a name can be
 * appended, full paths to single images, and data-table paths built from the data folder. No path
 * starts with a slash or has a file extension, and nothing here loads an asset or checks that one
 * exists.
 */
using UnityEngine;


public class PathConst
{
	//フォルダ
	public const string PATH_PREFAB              = "Prefabs/" ;
	public const string PATH_TEXTURE             = "Textures/" ;
	public const string PATH_EVENT_FILE          = "EventFile/" ;
	public const string PATH_EVENT_IMAGE_FILE    = "EventImage/" ;
	public const string PATH_ENEMY_IMAGE_FILE    = "EnemyImage/" ;
	public const string PATH_SOUND               = "Sound/" ;
	/// <summary>
	/// The sound subfolders, like the nested texture, prefab and animation folders below, repeat
	/// their parent's text literally instead of building on PATH_SOUND, so renaming a parent folder
	/// means editing every such line.
	/// </summary>
	public const string PATH_BGM                 = "Sound/BGM/" ;
	public const string PATH_SE                  = "Sound/SE/" ;
	public const string PATH_ANIMATION           = "Animation/" ;
	/// <summary>
	/// Every data-table path near the end of this class is this prefix joined with a table name,
	/// e.g. PATH_DATA plus "item_list" gives "DATA/item_list", so changing this value moves all the
	/// tables at once.
	/// </summary>
	public const string PATH_DATA                = "DATA/" ;                                    // DATAフォルダ
	public const string PATH_PICTURE_BOOK_IMAGE  = "PictureBookImage/" ;
	public const string PATH_PICTURE_BOOK_ICON   = "PictureBookIcon/" ;
	public const string PATH_HOW_TO_PLAY_IMAGE   = "HowToPlayImage/" ;
	public const string PATH_CHARA_ANIMA         = "Animation/CharaAnima/" ;
	public const string PATH_FIELD_BG            = "Textures/FieldBG/" ;

	public const string PATH_BGOBJECT            = "Prefabs/BGObject/" ;
	public const string PATH_PLAYER_TEXTURE      = "Textures/PlayerTexture/" ;
	public const string PATH_PLAYER_ANIMATOR      = "Animation/PlayerAnima/" ;


	public const string EVENT_DOWNLOAD_FAILED_IMAGE_NAME       = "ev_load_error" ;
	/// <summary>
	/// The full path is the event image folder plus the image name, written out by hand, so a
	/// change to PATH_EVENT_IMAGE_FILE or to the name above does not carry over here.
	/// </summary>
	public const string EVENT_DOWNLOAD_FAILED_IMAGE_PATH       = "EventImage/ev_load_error" ;

	public const string PICTURE_BOOK_DOWNLOAD_FAILED_IMAGE_NAME = "pb_load_error" ;
	/// <summary>
	/// Unlike the event fallback, this path sits under the textures folder rather than
	/// PATH_PICTURE_BOOK_IMAGE, so joining that folder with the name above would not reach it.
	/// </summary>
	public const string PICTURE_BOOK_DOWNLOAD_FAILED_IMAGE_PATH = "Textures/pb_load_error" ;

	//ポップ画像
	public const string PATH_POP_IMAGE_FILE = "Textures/test_pop" ;

	//UI画像
	public const string UI_TEXTURE_00 = "Textures/ui_texture00" ;
	public const string UI_TEXTURE_01 = "Textures/ui_texture01" ;
	public const string UI_TEXTURE_b00 = "Textures/ui_texture_b00" ;
	public const string UI_TEXTURE_b01 = "Textures/ui_texture_b01" ;
	public const string UI_TEXTURE_b02 = "Textures/ui_texture_b02" ;
	public const string UI_TEXTURE_b03 = "Textures/ui_texture_b03" ;
	public const string UI_TEXTURE_b04 = "Textures/ui_texture_b04" ;

	//図鑑アイコン画像
	public const string PICTURE_BOOK_ICON_HUMAN_0    = "PictureBookIcon/ipb_chip_a00" ;
	/// <summary>
	/// Each picture book category has numbered icon variants, two each for people, places and items
	/// and three for enemies, all written as full paths under the icon folder.
	/// </summary>
	public const string PICTURE_BOOK_ICON_HUMAN_1    = "PictureBookIcon/ipb_chip_a01" ;
	public const string PICTURE_BOOK_ICON_LOCATION_0 = "PictureBookIcon/ipb_chip_b00" ;
	public const string PICTURE_BOOK_ICON_LOCATION_1 = "PictureBookIcon/ipb_chip_b01" ;
	public const string PICTURE_BOOK_ICON_ENEMY_0    = "PictureBookIcon/ipb_chip_c00" ;
	public const string PICTURE_BOOK_ICON_ENEMY_1    = "PictureBookIcon/ipb_chip_c01" ;
	public const string PICTURE_BOOK_ICON_ENEMY_2    = "PictureBookIcon/ipb_chip_c02" ;
	public const string PICTURE_BOOK_ICON_ITEM_0     = "PictureBookIcon/ipb_chip_d00" ;
	public const string PICTURE_BOOK_ICON_ITEM_1     = "PictureBookIcon/ipb_chip_d01" ;

	// データリスト

	//プレイヤーデーター
	public const string PATH_PC_DATA            = PATH_DATA + "pc_data" ;

	//アイテムリスト
	public const string PATH_ITEM_LIST          = PATH_DATA + "item_list" ;

	//敵データー
	public const string PATH_ENEMY_DATA         = PATH_DATA + "en_data" ;

	//ミッションリスト
	public const string PATH_MISSION_DATA       = PATH_DATA + "mission_data" ;

	//クエストデータ
	public const string PATH_QUEST_DATA         = PATH_DATA + "quest_data" ;

	//エクストラクエストデータ
	public const string PATH_EX_QUEST_DATA      = PATH_DATA + "ex_quest_data" ;

	//図鑑リスト
	public const string PATH_PICTURE_BOOK       = PATH_DATA + "picture_book" ;

	//ポイント情報
	public const string PATH_POINT_LIST       = PATH_DATA + "point_list" ;

	//チート情報
	public const string PATH_CHEAT_LIST       = PATH_DATA + "cheat_list" ;


	//chartデータ
	public const string PATH_CHART                                  = PATH_DATA + "chart" ;

	//メッセージデータ
	public const string PATH_MESSAGE                                = PATH_DATA + "message" ; 

	//ゲームの遊び方
	public const string PATH_HOW_TO_PLAY = PATH_DATA + "HowToPlay" ; 
}
