/*
 * Holds one parsed row of the chart script. SetParam splits a comma-separated line into these
 * fields: a control tag, its option, a background image code, nine pop codes, two BGM codes, two
 * SE codes and the message text. Each field is placed by a column index from EventConst.
 */
using UnityEngine;

/// <summary>
/// チャートデータを全て保持しています。
/// chart_data.csvの1レコードと対応しています。
/// </summary>
public class CommandData
{
		public int	 		index;					// chart_dataの行番号。章が切り替わるとき、0に戻ります。
		public string 		controlTag;				// 命令の識別タグ。talk,effect,battle,survey,wait,endなど。
		public string 		controlOption;			// 命令パラメタ。effectfilter=gray, battleskip,fade_bg=start, exist=Enemy_0など多岐に渡る。
		public string 		backImageCode;				// 背景に表示する画像のファイル名を指定。
		public string[]		popCode = new string[9];				// 敵の配置に関するパラメタ。
		public string [] 	bgmCode	= new string[2];	// 演奏するBGMのIDを指定。
		public string []	seCode	= new string[2];	// 演奏するSEのIDを指定。
		public string 	 	messageText;			// 冒険譚の表示テキスト。“ ” で囲まれている中はそのまま表示する 

		public CommandData(){}
		
		// CSVのパース
		// param 	_index
		// param 	_text
		// return 	終了コードかどうかを返す。
		public bool SetParam( int _index, string _text )
		{
			index = _index;
			
			// 終了コードか。
			if( _text.IndexOf("eof") >= 0 ) {
				controlTag = "eof";
				return true;
			}
			
			string [] words = _text.Split(","[0]);
			
			// A line must split into exactly 17 fields. A message containing a comma makes more
			// fields, so that line is logged as an error and the method returns false without
			// filling any field.
			if( words.Length != 17 ){ 
				Debug.LogError("Line: " + _index + "\nScripte Format Error:" + _text );
				return false;
			}
			
			controlTag		= 	words[EventConst.EVENT_PARAM_TAG];
			controlOption	= 	words[EventConst.EVENT_PARAM_OPTION];
			backImageCode		= 	words[EventConst.EVENT_PARAM_BACKIMAGE_CODE];
			for( int i=0; i<9; ++i ) popCode[i] = words[i+EventConst.EVENT_PARAM_ICONIMAGE_CODE_START];
			bgmCode[0]		= 	words[EventConst.EVENT_PARAM_BGM_1_CODE];
			bgmCode[1]		= 	words[EventConst.EVENT_PARAM_BGM_2_CODE];
			seCode[0]		= 	words[EventConst.EVENT_PARAM_SE_1_CODE];
			seCode[1]		= 	words[EventConst.EVENT_PARAM_SE_2_CODE];
			messageText		= 	words[EventConst.EVENT_PARAM_MESSAGE];
			
			return false;
		}
}
