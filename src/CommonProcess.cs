/*
 * Static helpers that read comma-separated tables from the Resources/DATA text assets and derive
 * game values from them and from UserDataManager. Each table lookup loads its asset again on every
 * call and splits it into lines on newline and fields on comma. The id-matched lookups stop at the
 * eof line and return the first row whose id column matches. Other helpers compute HP recovery
 * timing and bonuses from equipped item slots, pick which enemy a mission may spawn, and count
 * progress on the quests numbered from 9000.
 */
using UnityEngine;

//--------------------------------------------------------------------
//!	@brief 共通処理
//--------------------------------------------------------------------
public class CommonProcess
{

	//--------------------------------------------------------------------
	//!	@brief ITEMリストをからパラメーターを検索して返す
	//!	@param		(int)_index	検索するタイプ
	//!	@param		(string[])_param	格納先の配列
	//!	@return		bool		true : パラメーターが見つかった
	//--------------------------------------------------------------------
	public static bool GetItemParams(int _index, out string[] _param)
	{
		// Stays null unless a row matches, so callers must check the return value.
		_param = null;
		
		TextAsset itemList = Resources.Load("DATA/item_list") as TextAsset;
		
		// The char taken from the newline string literal splits the text into one element per
		// line.
		string[] itemParams = itemList.text.Split ("\n"[0]);

		for(int i = 0; i < itemParams.Length; ++i)
		{
			// Rows after the eof marker are never read.
			if(itemParams[i] == "eof")
			{
				break;
			}
			
			string[] rowParam = itemParams[i].Split (","[0]);

			// Every row before eof needs a numeric id column, or int.Parse throws.
			int type = int.Parse(rowParam[ParamConst.ITEM_PARAM_ID]);
			
			if(type != _index)
			{
				continue;
			}

			_param = rowParam;
			
			return true;
		}
		
		// Reached when no row before eof matched _index.
		Debug.LogError("Item Param Error : " + _index);
		
		return false;
	}
	
	//--------------------------------------------------------------------
	//!	@brief ポイントアイテムリストをからパラメーターを検索して返す
	//!	@param		(int)_index	検索するタイプ
	//!	@param		(string[])_param	格納先の配列
	//!	@return		bool		true : パラメーターが見つかった
	//--------------------------------------------------------------------
	public static bool GetPointItemParams(int _index, out string[] _param)
	{
		_param = null;
		
		TextAsset itemList = Resources.Load("DATA/point_list") as TextAsset;
		
		string[] itemParams = itemList.text.Split ("\n"[0]);

		for(int i = 0; i < itemParams.Length; ++i)
		{
			if(itemParams[i] == "eof")
			{
				break;
			}
			
			string[] rowParam = itemParams[i].Split (","[0]);

			int type = int.Parse(rowParam[ParamConst.POINT_PARAM_NO]);
			
			if(type != _index)
			{
				continue;
			}

			_param = rowParam;

			// Logs the matched raw line for tracing.
			Debug.Log("GetPointItemParams( " + _index + ") : " + itemParams[i]);
			
			return true;
		}
		
		Debug.LogError("Point Item Param Error : " + _index);
		
		return false;
	}
	
	//--------------------------------------------------------------------
	//!	@brief チートアイテムリストからパラメーターを検索して返す
	//!	@param		(int)_index	検索するタイプ
	//!	@param		(string[])_param	格納先の配列
	//!	@return		bool		true : パラメーターが見つかった
	//--------------------------------------------------------------------
	public static bool GetCheatItemParams(int _index, out string[] _param)
	{
		_param = null;
		
		TextAsset itemList = Resources.Load("DATA/cheat_list") as TextAsset;
		
		string[] itemParams = itemList.text.Split ("\n"[0]);

		for(int i = 0; i < itemParams.Length; ++i)
		{
			if(itemParams[i] == "eof")
			{
				break;
			}
			
			string[] rowParam = itemParams[i].Split (","[0]);

			// Matches on CHEAT_PARAM_NO, the column that CheatItemObject's itemIndex is looked up
			// against.
			int type = int.Parse(rowParam[ParamConst.CHEAT_PARAM_NO]);
			
			if(type != _index)
			{
				continue;
			}

			_param = rowParam;

			Debug.Log("GetCheatItemParams( " + _index + ") : " + itemParams[i]);
			
			return true;
		}
		
		Debug.LogError("Cheat Item Param Error : " + _index);
		
		return false;
	}

	//--------------------------------------------------------------------
	//!	@brief 改行コードに変換する
	//!	@param		(string)		_str	変換する文字列
	//!	@return		(string)		変換後の文字列
	//--------------------------------------------------------------------
	public static string ConvertNewLine(string _str)
	{
		// Each <@r> becomes a real line break, so a<@r>b prints on two lines.
		return _str.Replace(EventConst.CODE_NEW_LINE, "\n");
	}

	//--------------------------------------------------------------------
	//!	@brief プレイヤーデータの取得
	//!	@param		(int)		_lv		レベル
	//!	@param		(string[])	_param	データ格納用
	//!	@return		-
	//--------------------------------------------------------------------
	public static void GetPlayerData(int _lv, out string[] _param)
	{
		_param = null;
			
		// Only levels 1 to 99 are read; any other level leaves _param null.
		if(_lv < 1) return;
		if(_lv > 99) return;
			
		TextAsset playerData = Resources.Load("DATA/pc_data") as TextAsset;
		string text = playerData.text;
			
		string[] param = text.Split('\n');
			
		// Row lv-1 holds level lv with no id column checked, so level 1 reads the first line.
		_param = param[_lv-1].Split(',');
	}

	//--------------------------------------------------------------------
	//!	@brief プレイヤーの今の攻撃力を返す
	//!	@param		-
	//!	@return		(int)		プレイヤーの今の攻撃力
	//--------------------------------------------------------------------
	public static int GetPlayerPower()
	{
		int lv = UserDataManager.GetLV();
		string[] param;
		GetPlayerData(lv, out param);
		// Looks up the row for the saved level on each call.
		return int.Parse(param[ParamConst.PLAYER_PARAM_POWER]);
	}

	//--------------------------------------------------------------------
	//!	@brief プレイヤーの最大HP
	//!	@param		-
	//!	@return		(int)		プレイヤーの最大HP
	//--------------------------------------------------------------------
	public static int GetMaxHP()
	{
		int lv = UserDataManager.GetLV();
		string[] param;
		GetPlayerData(lv, out param);
		return int.Parse(param[ParamConst.PLAYER_PARAM_MAX_HP]);
	}

	//--------------------------------------------------------------------
	//!	@brief HP回復時間
	//!	@param		-
	//!	@return		(int)		回復時間
	//--------------------------------------------------------------------
	public static int GetHpRecoveryTime()
	{
		// Each equipped slot holding item 2 halves the remaining time, so two such slots quarter
		// it. With a base of 60, 60 becomes 30 and then 15.
		float time = ParamConst.HP_RECOVERY_SECONDS;
		
		ItemSlotParam[] slotParam = UserDataManager.itemSlotList;
		if(slotParam == null)
		{
			return ParamConst.HP_RECOVERY_SECONDS;
		}

		for(int i = 0; i < slotParam.Length; ++i)
		{
			if(slotParam[i].itemIndex == 2)
			{
				time -= time * 0.5f;
			}
		}

		// Rounds down after the float halving, so 45 halved gives 22.
		return Mathf.FloorToInt(time);
	}

	//--------------------------------------------------------------------
	//!	@brief 共通オブジェクトのチェック
	//!	@param		-
	//!	@return		-
	//--------------------------------------------------------------------
	public static void CheckCommonObject()
	{
		// Makes sure an object named CommonObject exists, instantiating the prefab only when none
		// is found.
		GameObject obj = GameObject.Find ("CommonObject");
		if (obj == null)
		{
			obj = Object.Instantiate (Resources.Load ("Prefabs/CommonObject")) as GameObject;
			// Renamed because Instantiate appends (Clone); later Find calls by this name then
			// locate it instead of spawning another.
			obj.name = "CommonObject";
		}
	}

	//--------------------------------------------------------------------
	//!	@brief ミッションIDのデータを返す
	//!	@param		-
	//!	@return		bool		ミッションのデータが見つかった場合はtrue
	//--------------------------------------------------------------------
	public static bool GetMissionData(int _missionID, out string[] _param)
	{
		_param = null;
		
		// ミッションデータのファイルを読み込み
		TextAsset missionData	= Resources.Load ("DATA/mission_data") as TextAsset;
		
		string[] missionList	= missionData.text.Split('\n');
		
		for(int i = 0; i < missionList.Length; ++i)
		{
			if(missionList[i] == "eof") break;		
			
			// _param holds the latest parsed row during the scan and is reset to null below if
			// none matched.
			_param					= missionList[i].Split(',');
			
			int id   				= int.Parse(_param[ParamConst.MISSION_DATA_PARAM_NO]);
			
			// ミッションIDと一致したら
			if(id == _missionID)
			{
				return true;
			}
		}
		
		_param = null;
		return false;
	}
	
	//--------------------------------------------------------------------
	//!	@brief ミッションIDの敵リストからポップしてよい敵IDを返す
	//!	@param		(int)		_missionID		ミッションID
	//!	@return		(int)		敵ID			戻り値が -1の場合はポップしないように
	//--------------------------------------------------------------------
	public static int GetPopEnemyID(int _missionID)
	{
		// Each of the five POP_EN and EN column pairs gives an enemy id and its weight. An empty
		// cell counts as 0, which removes that slot from the draw.
		string[] param = null;
		
		if(!GetMissionData(_missionID, out param))
		{
			Debug.LogError("Misson ID Error : " + _missionID);
			return -1;
		}

		// ミッションタイプ
		int type = int.Parse(param[ParamConst.MISSION_DATA_PARAM_MISSION_TYPE]);
		// 条件(データーにIDがあるかどうか)
		int[] enemyList = new int[5];
		// 確率(分母)
		int[] percentageList = new int[5];
		
		// 合計パーセンテージ
		float totalPercentage = 0f;
		
		for(int i = 0; i < enemyList.Length; ++i)
		{
			// 敵IDが入っていない時は
			if(param[ParamConst.MISSION_DATA_PARAM_POP_EN_1+i] == string.Empty)
			{
				// なしに設定
				enemyList[i] = 0;
			}
			else
			{
				// 敵のIDを保存
				enemyList[i] = int.Parse(param[ParamConst.MISSION_DATA_PARAM_POP_EN_1+i]);
			}

			// 敵出現率
			string percentage = param[ParamConst.MISSION_DATA_PARAM_EN_1+i];
			
			if(percentage == string.Empty)
			{
				percentageList[i] = 0;
			}
			else
			{
				percentageList[i] = int.Parse(percentage);
			}
			
			// Added before the boss check below, so weights of removed bosses still count in the
			// total.
			totalPercentage += percentageList[i];

			// ボス戦ではボスは出ない
			if(IsBossBattle(type))
			{
				// In boss missions (type 10 to 99), enemies with ids 2000 to 2999, the same range
				// IsBoss tests, are removed from the draw.
				if((enemyList[i] >= 2000) && (enemyList[i] < 3000))
				{
					enemyList[i] = 0;
					percentageList[i] = 0;
				}
			}

		}
		
		// 確率計算
		float[] newPercentageList = new float[5];
		// Only scores above 0 raise maxNumber. If every score is 0 or below, the second loop finds
		// no match and the method returns -1.
		float maxNumber = 0f;
		for(int i = 0; i < 5; ++i)
		{
			if(enemyList[i] == 0)
			{
				continue;
			}
			
			if(percentageList[i] <= 0)
			{
				continue;
			}
			
			// Each eligible slot scores the total minus a random value from 1 to 10000 divided by
			// its weight, so a higher weight loses less. For example, weights 50 and 10 give a
			// total of 60: the first slot scores between about 59.98 and -140, the second between
			// 59.9 and -940.
			newPercentageList[i] = totalPercentage - Random.Range(1f, 10000f)/(float)percentageList[i];
			if(maxNumber < newPercentageList[i])
			{
				maxNumber = newPercentageList[i];
			}
		}
		
		for(int i = 0; i < 5; ++i)
		{
			if(enemyList[i] == 0)
			{
				continue;
			}
			
			if(percentageList[i] <= 0)
			{
				continue;
			}
			
			// The first slot whose score equals the maximum is returned.
			if(maxNumber > newPercentageList[i])
			{
				continue;
			}
			
			return enemyList[i];
		}
		
		return -1;
	}

	//--------------------------------------------------------------------
	//!	@brief 敵データの取得
	//!	@param		(int)	_id		取得するエネミーデータのリスト上のID
	//!	@return		-
	//--------------------------------------------------------------------
	public static bool GetEnemyParam(int _id, out string[] _param)
	{
		_param = null;
					
		TextAsset enemyData	= Resources.Load ("DATA/en_data") as TextAsset;
		string[] enemyList	= enemyData.text.Split('\n');
		
		for(int i = 0; i < enemyList.Length; ++i)
		{
			if(enemyList[i] == "eof") break;		

			// Same scan as GetMissionData, run against en_data on the ENEMY_PARAM_NO column.
			_param			= enemyList[i].Split(',');
			
			int setID		= int.Parse(_param[ParamConst.ENEMY_PARAM_NO]);
			
			if(setID == _id)
			{
				return true;
			}
		}

		_param = null;

		return false;
	}

	//--------------------------------------------------------------------
	//!	@brief BGスプライトのインデックス値を返す
	//!	@param		(int)	_missionID		ミッションID
	//!	@return		-
	//--------------------------------------------------------------------
	public static int GetBGSpriteIndex(int _missionID)
	{
		TextAsset stageBgData	= Resources.Load ("DATA/mission_data") as TextAsset;
		string[] bgList			= stageBgData.text.Split('\n');
		
		for(int i = 0; i < bgList.Length; ++i)
		{
			if(bgList[i] == "eof") break;		

			string[] bgParam		= bgList[i].Split(',');
			
			int missionID			= int.Parse(bgParam[ParamConst.MISSION_DATA_PARAM_NO]);
			
			if(missionID != _missionID) continue; 
			
			// Reads the BG column of the mission_data row with this id.
			return int.Parse(bgParam[ParamConst.MISSION_DATA_PARAM_BG]);
		}
		
		Debug.LogError("Missing MissonID ; " + _missionID);

		// Logs the error and falls back to index 0 when no row matches.
		return 0;
	}

	//--------------------------------------------------------------------
	//!	@brief チャートIDのパラメータを返す
	//!	@param		(int)	_chartID		チャートID
	//!	@return		(bool)	パラメータがあればtrue
	//--------------------------------------------------------------------
	public static bool GetChartParam(int _chartID, out string[] _param)
	{
		_param = null;
		
		TextAsset chart = Resources.Load("DATA/chart") as TextAsset;
		
		string[] chartList = chart.text.Split ("\n"[0]);

		for(int i = 0; i < chartList.Length; ++i)
		{
			if(chartList[i] == "eof")
			{
				break;
			}
			
			_param = chartList[i].Split (","[0]);

			int id = int.Parse(_param[ParamConst.CHART_PARAM_NO]);
			
			if(id != _chartID)
			{
				continue;
			}

			Debug.Log("GetChartParam( _chardID = " + _chartID + ", _param = " + chartList[i] + ")");
			
			return true;
		}
		
		Debug.Log("GetChartParam( _chardID = " + _chartID + ", _param = null )");
		
		// On a miss, callers get a one-element array holding the eof tag instead of null, so
		// reading its first field finds the end marker.
		_param = new string[1];
		_param[0] = EventConst.TAG_END_OF_FILE;
		
		return false;
	}

	//--------------------------------------------------------------------
	//!	@brief レビューを入力したらカウントを行う 
	//!	@param		-
	//!	@return		-
	//--------------------------------------------------------------------
	public static void AddReviewCount()
	{
		string[] param = null;
		
		UserDataManager.GetQuestItemSaveData(9000, out param);
		
		// Quest 9000 is completed once. Later calls return early once its clear field reads True,
		// the text of true.ToString().
		if(param[SaveParamConst.QUEST_ITEM_PARAM_CLEAR] == true.ToString()) return;
		
		// Sets the target count to 1, saves the record and raises the quest attention flag.
		param[SaveParamConst.QUEST_ITEM_PARAM_CLEAR] = true.ToString();
		param[SaveParamConst.QUEST_ITEM_PARAM_TARGET_NUM] = 1.ToString();
		
		UserDataManager.SetQuestItemSaveData(9000, param);
		
		UserDataManager.SetAttention("ATTENTION_QUEST", SaveParamConst.ATTENTION_FLAG_CHECK);
	}

	//--------------------------------------------------------------------
	//!	@brief LINE情報をカウントを行う
	//!	@param		-
	//!	@return		-
	//--------------------------------------------------------------------
	public static void AddLineCount()
	{
		// １つ目のクエストは設定画面要素なので飛ばす
		string[] param = null;
		
		TextAsset questData  = Resources.Load("DATA/ex_quest_data") as TextAsset;
		
		string[] questParams = questData.text.Split ("\n"[0]);
		
		// Rows 1 to 3 of ex_quest_data must hold quests 9001 to 9003. A row whose id differs from
		// 9000 + i is skipped.
		for(int i = 1; i <= 3; i++)
		{
			if(questParams[i] == "eof") break;

			string[] questParam = questParams[i].Split(","[0]);

			int missionID = int.Parse(questParam[ParamConst.QUEST_PARAM_NO]);

			if(missionID != (9000 + i))
			{
				continue;
			}
			
			UserDataManager.GetQuestItemSaveData(missionID, out param);

			if(param[SaveParamConst.QUEST_ITEM_PARAM_CLEAR] == true.ToString())
			{
				continue;
			}
			
			// Adds one to the saved count. Reaching the QUEST_PARAM_NUM target marks the quest
			// cleared and raises the attention flag, so a target of 3 clears on the third call.
			// The record is saved on every call, whether cleared or not.
			int count = int.Parse(param[SaveParamConst.QUEST_ITEM_PARAM_TARGET_NUM]);			
			count++;

			param[SaveParamConst.QUEST_ITEM_PARAM_TARGET_NUM] = count.ToString();

			int maxCount = int.Parse(questParam[ParamConst.QUEST_PARAM_NUM]);

			if(count >= maxCount)
			{
				param[SaveParamConst.QUEST_ITEM_PARAM_CLEAR] = true.ToString();
				UserDataManager.SetAttention("ATTENTION_QUEST", SaveParamConst.ATTENTION_FLAG_CHECK);
			}

			UserDataManager.SetQuestItemSaveData(missionID, param);
		}
	}

	//--------------------------------------------------------------------
	//!	@brief Twitter情報をカウントを行う
	//!	@param		-
	//!	@return		-
	//--------------------------------------------------------------------
	public static void AddTwitterCount()
	{
		string[] param = null;
		
		TextAsset questData  = Resources.Load("DATA/ex_quest_data") as TextAsset;
		
		string[] questParams = questData.text.Split ("\n"[0]);
		
		// Same counting as AddLineCount, applied to rows 4 to 6, which must hold quests 9004 to
		// 9006.
		for(int i = 4; i <= 6; i++)
		{
			if(questParams[i] == "eof") break;
			
			string[] questParam = questParams[i].Split(","[0]);
			
			int missionID = int.Parse(questParam[ParamConst.QUEST_PARAM_NO]);
			
			if(missionID != (9000 + i))
			{
				continue;
			}
			
			UserDataManager.GetQuestItemSaveData(missionID, out param);
			
			if(param[SaveParamConst.QUEST_ITEM_PARAM_CLEAR] == true.ToString())
			{
				continue;
			}
			
			int count = int.Parse(param[SaveParamConst.QUEST_ITEM_PARAM_TARGET_NUM]);			
			count++;
			
			param[SaveParamConst.QUEST_ITEM_PARAM_TARGET_NUM] = count.ToString();
			
			int maxCount = int.Parse(questParam[ParamConst.QUEST_PARAM_NUM]);
			
			if(count >= maxCount)
			{
				param[SaveParamConst.QUEST_ITEM_PARAM_CLEAR] = true.ToString();
				UserDataManager.SetAttention("ATTENTION_QUEST", SaveParamConst.ATTENTION_FLAG_CHECK);
			}

			UserDataManager.SetQuestItemSaveData(missionID, param);
		}

	}

	//--------------------------------------------------------------------
	//!	@brief ボーナスが出た場合のHP回復量取得
	//!	@param		(int)	_add	元値
	//!	@return		(int)	回復量
	//--------------------------------------------------------------------
	public static int CheckRecoveryHpBonus(int _add)
	{
		// Zero or negative amounts pass through unchanged.
		if(_add <= 0)
		{
			return _add;
		}
		
		float newAdd = _add;
		
		// Reloads the saved slots so itemSlotList is current before it is read.
		UserDataManager.LoadItemSlot();
		
		ItemSlotParam[] slotParam = UserDataManager.itemSlotList;
		if(slotParam == null)
		{
			return _add;
		}
		
		// Item 0 multiplies the amount by 1.5 and item 1 by 1.8, once for each slot holding it.
		// For example, 10 with both equipped gives 10 × 1.5 × 1.8 = 27.
		for(int i = 0; i < slotParam.Length; ++i)
		{
			if(slotParam[i].itemIndex == 0)
			{
				newAdd *= 1.5f;
			}
			else if(slotParam[i].itemIndex == 1)
			{
				newAdd *= 1.8f;
			}
		}
		
		return Mathf.FloorToInt(newAdd);
	}

	//--------------------------------------------------------------------
	//!	@brief ボス戦のIDかどうか
	//!	@param		(int)	_missionType	ミッションタイプ
	//!	@return		bool
	//--------------------------------------------------------------------
	public static bool IsBossBattle(int _missionType)
	{
		// Mission types 10 to 99 count as boss battles.
		if(_missionType >= 10 && _missionType < 100)
		{
			return true;
		}
		return false;
	}

	//--------------------------------------------------------------------
	//!	@brief ボスのIDかどうか
	//!	@param		(int)	_enemyID	エネミーID
	//!	@return		bool
	//--------------------------------------------------------------------
	public static bool IsBoss(int _enemyID)
	{
		// Ids 2000 to 2999; GetPopEnemyID applies the same range inline.
		if(_enemyID >= 2000 &&  _enemyID < 3000)
		{
			return true;
		}
		return false;
	}

	//--------------------------------------------------------------------
	//!	@brief 最後のミッションIDを返す
	//!	@param		-
	//!	@return		(int)		最後のミッションID（見つからない場合は0）
	//--------------------------------------------------------------------
	public static int GetLastMissionID()
	{
		// チャートリストのファイルを読み込み
		TextAsset chartList		= Resources.Load ("DATA/chart") as TextAsset;
		
		// 改行でidを分ける
		string[] charts			= chartList.text.Split ("\n"[0]);
		
		// 末尾から検索する
		for(int i = charts.Length-1; i >= 0; --i)
		{
			// Scanning backwards returns the last mission row. The eof line and any row of another
			// type are skipped.
			if(charts[i] == EventConst.TAG_END_OF_FILE) continue;

			string[] param = charts[i].Split(","[0]);

			if(param[ParamConst.CHART_PARAM_TYPE] != "mission")
			{
				continue;
			}

			Debug.Log("GetLastMissionID() : " + param[ParamConst.CHART_PARAM_NO]);
			
			return int.Parse(param[ParamConst.CHART_PARAM_NO]);
		}
		
		// Returned when no row has the mission type.
		return 0;
	}
}
