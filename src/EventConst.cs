/*
 * Constants for event script data: tag names, two-character option codes, inline markup codes,
 * image and sprite name parts, separators, and the field indexes of an event row. CommonProcess
 * uses TAG_END_OF_FILE and CODE_NEW_LINE directly.
 */
using UnityEngine;

public class EventConst
{
	/// <summary>
	/// Also the single element GetChartParam returns when a chart id is missing; GetLastMissionID
	/// skips lines equal to it.
	/// </summary>
	public const string TAG_END_OF_FILE			= "eof";			//!< ファイルの終わり示すタグ名
	public const string TAG_COMMENT				= "comment";		//!< コメントを示すタグ名
	public const string TAG_MESSAGE				= "mes";			//!< メッセージを示すタグ名
	public const string TAG_GRAPHICS			= "gr";				//!< グラフィックを示すタグ名
	public const string TAG_SOUND				= "sd";				//!< サウンドを示すタグ名
	public const string TAG_TITLE				= "title";			//!< タイトルメッセージを示すタグ名
	public const string TAG_REVIEW	 			= "review";			//!< レビュー書き込みを示すタグ名

	/// <summary>
	/// Options are compared as text, so 00 and 0 would be different codes.
	/// </summary>
	public const string OPTION_00				= "00";				//!< 立つ下がる入る出る表示を行わないオプション
	public const string OPTION_01				= "01";				//!< サイズ変更せず立ち上がるオプション
	public const string OPTION_02				= "02";				//!< 立たずに左右から入って出るオプション
	public const string OPTION_03				= "03";				//!< 立たずに左右から入って残るオプション
	public const string OPTION_04				= "04";				//!< メッセージを消して表示を行わないオプション

	/// <summary>
	/// The A series runs through two-character codes from A0 to AF.
	/// </summary>
	public const string OPTION_A0				= "A0";				//!< スクリーンを真っ白にするオプション
	public const string OPTION_A1				= "A1";				//!< フェードアウトするオプション
	public const string OPTION_A2				= "A2";				//!< フェードインするオプション
	public const string OPTION_A3				= "A3";				//!< マスク１を使ったフェードアウト
	public const string OPTION_A4				= "A4";				//!< マスク１を使ったフェードイン
	public const string OPTION_A5				= "A5";				//!< テキスト表示を「やったあ」に変更
	public const string OPTION_A6				= "A6";				//!< 音再生を止める
	public const string OPTION_A7				= "A7";				//!< BGを暗くする
	public const string OPTION_A8				= "A8";				//!< BGアニメーション無し（止まる）
	public const string OPTION_A9				= "A9";				//!< BGアニメーション有り（動き出す）
	public const string OPTION_AA				= "AA";				//!< 影の取り払い
	public const string OPTION_AB				= "AB";				//!< マスク２を使ったフェードアウト
	public const string OPTION_AC				= "AC";				//!< マスク２を使ったフェードイン
	public const string OPTION_AD				= "AD";				//!< マスク3を使ったフェードアウト
	public const string OPTION_AE				= "AE";				//!< マスク3を使ったフェードイン
	public const string OPTION_AF				= "AF";

	public const string OPTION_FF				= "FF";				//!< フラグ操作オプション
	
	public const string CODE_TARGET				= "<t>";			//!< 対像の場所
	/// <summary>
	/// ConvertNewLine turns each occurrence into a real line break.
	/// </summary>
	public const string CODE_NEW_LINE			= "<@r>";			//!< 改行
	public const string CODE_BLACK				= "<gr_black>";		//!< 黒
	public const string CODE_WHITE				= "<gr_white>";		//!< 白
	public const string CODE_TRANSPARENCY		= "<gr_transparency>";//!< 透明
	/// <summary>
	/// Because CODE_STOP is a comma, text uses this code where a literal comma is meant.
	/// </summary>
	public const string CONVERT_COMMA			= "<@c>";			//!< 置換用のカンマコード
	
	public const string IMAGE_BLACK				= "gr_black";		//!< 黒
	public const string IMAGE_WHITE				= "gr_white";		//!< 白
	
	public const string SPRITE_ICON				= "_Icon";			//!< アイコン用スプライト名
	public const string SPRITE_MAIN				= "_Main";			//!< 通常用スプライト名
	
	/// <summary>
	/// A newline and a comma, the same line and field separators the DATA tables are split on.
	/// </summary>
	public const string COMMAND_STOP			= "\n";				//!< 止まるコマンド
	public const string CODE_STOP				= ",";				//!< コードストップ
	
	public const int EVENT_PARAM_TAG			=  0;				//!< タグのパラメータ
	public const int EVENT_PARAM_OPTION			=  1;				//!< オプションのパラメータ
	public const int EVENT_PARAM_BACKIMAGE_CODE =  2;				//!< 背景画像識別パラメータ
	/// <summary>
	/// Indexes 4 through 11 lie between this start index and EVENT_PARAM_BGM_1_CODE.
	/// </summary>
	public const int EVENT_PARAM_ICONIMAGE_CODE_START=  3;			//!< アイコン画像識別パラメータ
	public const int EVENT_PARAM_BGM_1_CODE		= 12;				//!< BGM用のパラメータ
	public const int EVENT_PARAM_BGM_2_CODE		= 13;				//!< BGM用のパラメータ
	public const int EVENT_PARAM_SE_1_CODE		= 14;				//!< SE用のパラメータ
	public const int EVENT_PARAM_SE_2_CODE		= 15;				//!< SE用のパラメータ
	/// <summary>
	/// The highest field index listed, so a row needs at least 17 fields for this field to exist.
	/// </summary>
	public const int EVENT_PARAM_MESSAGE		= 16;				//!< メッセージ入れるパラメータ
}
