/*
 * The game's save data. Every value lives in PlayerPrefs under the keys of SaveParamConst; LoadAll
 * reads them into the static fields at start and each setter writes its key back at once, while
 * PlayerPrefs.Save (FadeManager, GameMainManager) puts them on disk. The Is…Update flags are raised
 * by each change of their value and lowered by the status display through Reset…Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//--------------------------------------------------------------------
//!	@brief ユーザーデータ管理
//--------------------------------------------------------------------
public class UserDataManager
{
	// 記録の区切り文字(フィールドの敵は1体ごとに「,」を使うので別の文字)
	private const char SEPARATOR_LIST		= ',';
	/// <summary>
	/// The field-enemy record joins four comma-separated values per pop, so pops are separated by
	/// ';' to keep the two levels apart when the string is split.
	/// </summary>
	private const char SEPARATOR_ENEMY		= ';';

	/// <summary>
	/// Static field initializers run before the static constructor, and its LoadAll overwrites each
	/// of these fields, so these starting values are replaced straight away.
	/// </summary>
	private static int		lv					= 1;		// レベル
	private static int		hp					= 0;		// HP
	private static int		exp					= 0;		// 経験値
	private static int		money				= 0;		// 所持金
	private static DateTime	recoveryTime		= DateTime.Now;	// 次のHP回復時刻
	private static bool		isPlaySound			= true;		// サウンド再生
	private static int		chartNowPosition	= 0;		// 現在のチャート位置
	private static int		chartNewPosition	= 0;		// 到達した最新のチャート位置
	private static int		movePosition		= -1;		// 移動先(-1はなし)
	private static int		currentMissionID	= 0;		// 現在のミッションID
	private static int		nowMissionKillCount	= 0;		// 現在のミッションで倒した数
	private static int		storyVersion		= 0;		// 物語バージョン
	private static bool		isMoveReview		= false;	// レビュー済み
	private static int		viewCountMemory		= 0;		// 思い出のメモリーの閲覧数
	private static int		viewCountData		= 0;		// データの閲覧数
	/// <summary>
	/// Loading and resetting both replace this array with a new one of the same TUTORIAL_FLAG_NUM
	/// length.
	/// </summary>
	private static bool[]	tutorialFlagList	= new bool[SaveParamConst.TUTORIAL_FLAG_NUM];	// チュートリアルフラグ
	private static List<string> pictureBookReleaseFlagList = new List<string>();	// 図鑑開放フラグ

	// 表示更新フラグ
	private static bool		isLvUpdate			= false;
	private static bool		isHpUpdate			= false;
	private static bool		isExpUpdate			= false;
	private static bool		isMoneyUpdate		= false;

	// アイテムストック
	public static int[]				itemStockList	= null;
	// アイテムスロット
	public static ItemSlotParam[]	itemSlotList	= null;

	//--------------------------------------------------------------------
	//!	@brief 最初に使われた時に読み込む(FadeManagerの無い開発用シーンから始めた時も保存データを扱う)
	//--------------------------------------------------------------------
	static UserDataManager()
	{
		// Because loading happens in the type initializer, the first use of any member reads all
		// saved values; a later call to LoadAll reads them all again.
		LoadAll();
	}

	//--------------------------------------------------------------------
	//!	@brief 全データの読み込み
	//!	@param		-
	//!	@return		-
	//--------------------------------------------------------------------
	public static void LoadAll()
	{
		lv					= PlayerPrefs.GetInt(SaveParamConst.PLAYER_LV, 1);
		// 新規は最大HPから
		hp					= PlayerPrefs.GetInt(SaveParamConst.NOW_HP, CommonProcess.GetMaxHP());
		exp					= PlayerPrefs.GetInt(SaveParamConst.NOW_EXP, 0);
		money				= PlayerPrefs.GetInt(SaveParamConst.MY_MONEY, 0);
		recoveryTime		= LoadDateTime(SaveParamConst.NEXT_RECOVERY_TIME, DateTime.Now);
		// Booleans are stored as ints: 1 means true and any other value false. The default of 1
		// means sound starts switched on when nothing has been saved.
		isPlaySound			= PlayerPrefs.GetInt(SaveParamConst.IS_PLAY_SOUND, 1) == 1;
		chartNowPosition	= PlayerPrefs.GetInt(SaveParamConst.CHART_NOW_POSITION, 0);
		chartNewPosition	= PlayerPrefs.GetInt(SaveParamConst.CHART_NEW_POSITION, 0);
		movePosition		= PlayerPrefs.GetInt(SaveParamConst.MOVE_POSITION, -1);
		currentMissionID	= PlayerPrefs.GetInt(SaveParamConst.MISSION_CURRENT_POS, 0);
		nowMissionKillCount	= PlayerPrefs.GetInt(SaveParamConst.NOW_MISSION_KILL_COUNT, 0);
		storyVersion		= PlayerPrefs.GetInt(SaveParamConst.NOW_STORY_VERSION, SaveParamConst.STORY_VERSION_1);
		isMoveReview		= PlayerPrefs.GetInt(SaveParamConst.IS_MOVE_REVIEW, 0) == 1;
		viewCountMemory		= PlayerPrefs.GetInt(SaveParamConst.VIEW_COUNT_MEMORY, 0);
		viewCountData		= PlayerPrefs.GetInt(SaveParamConst.VIEW_COUNT_DATA, 0);

		// チュートリアルフラグ
		tutorialFlagList = new bool[SaveParamConst.TUTORIAL_FLAG_NUM];
		// A missing key gives an empty string, and splitting an empty string yields one empty
		// element, which never equals "True", so every flag stays false. A saved list shorter than
		// TUTORIAL_FLAG_NUM leaves the remaining flags false, and extra entries are ignored.
		string[] flags = PlayerPrefs.GetString(SaveParamConst.TUTORIAL_FLAG_LIST, string.Empty).Split(SEPARATOR_LIST);
		for(int i = 0; i < tutorialFlagList.Length && i < flags.Length; ++i)
		{
			// Each entry is compared with true.ToString(), which is "True", the same text that
			// SaveTutorialFlag writes.
			tutorialFlagList[i] = flags[i] == true.ToString();
		}

		// 図鑑開放フラグ
		pictureBookReleaseFlagList = new List<string>();
		string releaseFlags = PlayerPrefs.GetString(SaveParamConst.PICTURE_BOOK_RELEASE_FLAG, string.Empty);
		// The empty case is skipped because splitting an empty string would add one empty flag to
		// the list.
		if(releaseFlags != string.Empty)
		{
			pictureBookReleaseFlagList.AddRange(releaseFlags.Split(SEPARATOR_LIST));
		}

		LoadItemStock();
		LoadItemSlot();

		// All four display flags are raised after a load, so each value reads as changed once.
		isLvUpdate		= true;
		isHpUpdate		= true;
		isExpUpdate		= true;
		isMoneyUpdate	= true;
	}

	//--------------------------------------------------------------------
	//!	@brief 日時の読み込み(DateTime.ToBinaryの文字列)
	//!	@param		(string)	_key		キー
	//!	@param		(DateTime)	_default	キーが無い時の値
	//!	@return		(DateTime)	日時
	//--------------------------------------------------------------------
	private static DateTime LoadDateTime(string _key, DateTime _default)
	{
		if(!PlayerPrefs.HasKey(_key))
		{
			return _default;
		}
		// The value is the string form of DateTime.ToBinary, which keeps the DateTime's Kind; a
		// key that is present but holds non-numeric text makes long.Parse throw.
		return DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(_key)));
	}

	//--------------------------------------------------------------------
	//!	@brief 日時の保存(DateTime.ToBinaryの文字列)
	//!	@param		(string)	_key		キー
	//!	@param		(DateTime)	_time		日時
	//!	@return		-
	//--------------------------------------------------------------------
	private static void SaveDateTime(string _key, DateTime _time)
	{
		PlayerPrefs.SetString(_key, _time.ToBinary().ToString());
	}

	//--------------------------------------------------------------------
	//!	@brief レベル
	//--------------------------------------------------------------------
	public static int GetLV()
	{
		return lv;
	}

	public static void SetLV(int _lv)
	{
		lv = _lv;
		PlayerPrefs.SetInt(SaveParamConst.PLAYER_LV, lv);
		isLvUpdate = true;
	}

	public static bool IsLvUpdate()		{ return isLvUpdate; }
	public static void ResetLvUpdate()	{ isLvUpdate = false; }

	//--------------------------------------------------------------------
	//!	@brief HP
	//--------------------------------------------------------------------
	public static int GetHP()
	{
		return hp;
	}

	public static void SetHP(int _hp)
	{
		hp = _hp;
		PlayerPrefs.SetInt(SaveParamConst.NOW_HP, hp);
		isHpUpdate = true;
	}

	//--------------------------------------------------------------------
	//!	@brief HPの加算(0〜最大HP)
	//!	@param		(int)	_add	加算値(マイナスでダメージ)
	//!	@return		-
	//--------------------------------------------------------------------
	public static void AddHP(int _add)
	{
		// The result is clamped to between 0 and the maximum: with a maximum of 50, HP 45 plus 10
		// gives 50, and HP 5 minus 8 gives 0. SetHP itself does no clamping.
		int maxHp = CommonProcess.GetMaxHP();
		int newHp = hp + _add;
		if(newHp > maxHp)
		{
			newHp = maxHp;
		}
		if(newHp < 0)
		{
			newHp = 0;
		}
		SetHP(newHp);
	}

	public static bool IsHpUpdate()		{ return isHpUpdate; }
	public static void ResetHpUpdate()	{ isHpUpdate = false; }

	//--------------------------------------------------------------------
	//!	@brief 経験値
	//--------------------------------------------------------------------
	public static int GetExp()
	{
		return exp;
	}

	public static void SetExp(int _exp)
	{
		exp = _exp;
		PlayerPrefs.SetInt(SaveParamConst.NOW_EXP, exp);
		isExpUpdate = true;
	}

	//--------------------------------------------------------------------
	//!	@brief 経験値の加算(次のレベルの経験値を越えた分は持ち越す、LV99まで)
	//!	@param		(int)	_add	加算値
	//!	@return		bool	true : レベルアップした
	//--------------------------------------------------------------------
	public static bool AddExp(int _add)
	{
		// Experience left over carries across levels. Example: at LV3 needing 100 with exp 80,
		// adding 150 gives 230; that passes 100, so the player reaches LV4 with 130, and if LV4
		// needs 200 the loop stops and the method returns true.
		int newLv  = lv;
		int newExp = exp + _add;

		string[] param;
		CommonProcess.GetPlayerData(newLv, out param);
		int nextExp = int.Parse(param[ParamConst.PLAYER_PARAM_NEXT_EXP]);

		// The level stops at 99, and any further experience stays in exp, even if it exceeds that
		// level's requirement.
		while(newLv < 99 && newExp >= nextExp)
		{
			newExp -= nextExp;
			newLv++;

			CommonProcess.GetPlayerData(newLv, out param);
			nextExp = int.Parse(param[ParamConst.PLAYER_PARAM_NEXT_EXP]);
		}

		// Experience is saved in every case, but SetLV runs only when the level changed, so
		// isLvUpdate is raised only on a level-up.
		SetExp(newExp);

		if(newLv == lv)
		{
			return false;
		}

		SetLV(newLv);
		return true;
	}

	public static bool IsExpUpdate()	{ return isExpUpdate; }
	public static void ResetExpUpdate()	{ isExpUpdate = false; }

	//--------------------------------------------------------------------
	//!	@brief 所持金
	//--------------------------------------------------------------------
	public static int GetMoney()
	{
		return money;
	}

	public static void SetMoney(int _money)
	{
		money = _money;
		PlayerPrefs.SetInt(SaveParamConst.MY_MONEY, money);
		isMoneyUpdate = true;
	}

	/// <summary>
	/// This adds with no limit at all; isAddMoney is the separate check for the int ceiling.
	/// </summary>
	public static void AddNowMoney(int _add)
	{
		SetMoney(money + _add);
	}

	//--------------------------------------------------------------------
	//!	@brief 所持金に加算できるか(保存値intの上限まで)
	//!	@param		(int)	_add	加算値
	//!	@return		bool	true : 加算できる
	//--------------------------------------------------------------------
	public static bool isAddMoney(int _add)
	{
		// For a positive _add the test is written as a subtraction so it cannot overflow itself:
		// with money at 2,147,483,600 and _add at 100, the right side is 2,147,483,547 and the
		// method returns false.
		return money <= int.MaxValue - _add;
	}

	public static bool IsMoneyUpdate()		{ return isMoneyUpdate; }
	public static void ResetMoneyUpdate()	{ isMoneyUpdate = false; }

	//--------------------------------------------------------------------
	//!	@brief 倒した敵の総数の加算
	//!	@param		(int)	_add	加算値
	//!	@return		-
	//--------------------------------------------------------------------
	public static void AddKillCount(int _add)
	{
		// The total kill count has no static copy: it is read from PlayerPrefs and written back
		// within this one call.
		PlayerPrefs.SetInt(SaveParamConst.KILL_COUNT, PlayerPrefs.GetInt(SaveParamConst.KILL_COUNT, 0) + _add);
	}

	//--------------------------------------------------------------------
	//!	@brief 次のHP回復時刻
	//--------------------------------------------------------------------
	public static DateTime GetRecoveryTime()
	{
		return recoveryTime;
	}

	public static void SetRecoveryTime(DateTime _time)
	{
		recoveryTime = _time;
		SaveDateTime(SaveParamConst.NEXT_RECOVERY_TIME, recoveryTime);
	}

	//--------------------------------------------------------------------
	//!	@brief サウンド再生
	//--------------------------------------------------------------------
	public static bool IsPlaySound()
	{
		return isPlaySound;
	}

	public static void SetPlaySound(bool _isPlay)
	{
		isPlaySound = _isPlay;
		PlayerPrefs.SetInt(SaveParamConst.IS_PLAY_SOUND, isPlaySound ? 1 : 0);
	}

	//--------------------------------------------------------------------
	//!	@brief チャート位置
	//--------------------------------------------------------------------
	public static int GetChartNowPosition()
	{
		return chartNowPosition;
	}

	public static int GetChartNewPosition()
	{
		return chartNewPosition;
	}

	//--------------------------------------------------------------------
	//!	@brief 現在のチャート位置の設定(最新位置を越えたら最新位置も進める)
	//!	@param		(int)	_id		チャートID
	//!	@return		-
	//--------------------------------------------------------------------
	public static void SetChartNowPosition(int _id)
	{
		chartNowPosition = _id;
		PlayerPrefs.SetInt(SaveParamConst.CHART_NOW_POSITION, chartNowPosition);

		// Example: with the newest position at 4, setting 6 moves the newest to 6 and marks memory
		// attention as NEW; setting 3 after that changes only the current position.
		if(chartNowPosition > chartNewPosition)
		{
			chartNewPosition = chartNowPosition;
			PlayerPrefs.SetInt(SaveParamConst.CHART_NEW_POSITION, chartNewPosition);
			// 新しい記憶が読めるようになった
			SetAttention(SaveParamConst.ATTENTION_MEMORY, SaveParamConst.ATTENTION_FLAG_NEW);
		}
	}

	public static void ResetChartID()
	{
		// Only the two chart positions return to 0; the move position and the attention flags keep
		// their values.
		chartNowPosition = 0;
		chartNewPosition = 0;
		PlayerPrefs.SetInt(SaveParamConst.CHART_NOW_POSITION, chartNowPosition);
		PlayerPrefs.SetInt(SaveParamConst.CHART_NEW_POSITION, chartNewPosition);
	}

	//--------------------------------------------------------------------
	//!	@brief 移動先(-1はなし)
	//--------------------------------------------------------------------
	public static int GetMovePosition()
	{
		return movePosition;
	}

	public static void SetMovePosition(int _id)
	{
		movePosition = _id;
		PlayerPrefs.SetInt(SaveParamConst.MOVE_POSITION, movePosition);
	}

	public static void ResetMovePosition()
	{
		movePosition = -1;
		PlayerPrefs.SetInt(SaveParamConst.MOVE_POSITION, movePosition);
	}

	//--------------------------------------------------------------------
	//!	@brief 現在のミッションID
	//--------------------------------------------------------------------
	public static int GetCurrentMissionID()
	{
		return currentMissionID;
	}

	public static void SetCurrentMissionID(int _id)
	{
		currentMissionID = _id;
		PlayerPrefs.SetInt(SaveParamConst.MISSION_CURRENT_POS, currentMissionID);
	}

	//--------------------------------------------------------------------
	//!	@brief 現在のミッションで倒した数
	//--------------------------------------------------------------------
	public static int GetNowMissionKillCount()
	{
		return nowMissionKillCount;
	}

	public static void SetNowMissionKillCount(int _count)
	{
		nowMissionKillCount = _count;
		PlayerPrefs.SetInt(SaveParamConst.NOW_MISSION_KILL_COUNT, nowMissionKillCount);
	}

	public static void AddNowMissionKillCount()
	{
		SetNowMissionKillCount(nowMissionKillCount + 1);
	}

	//--------------------------------------------------------------------
	//!	@brief 物語バージョン(SaveParamConst.STORY_END_CHART_ID_LIST のインデックス)
	//--------------------------------------------------------------------
	public static int GetStoryVersion()
	{
		return storyVersion;
	}

	public static void SetStoryVersion(int _version)
	{
		storyVersion = _version;
		PlayerPrefs.SetInt(SaveParamConst.NOW_STORY_VERSION, storyVersion);
	}

	//--------------------------------------------------------------------
	//!	@brief レビュー済み
	//--------------------------------------------------------------------
	public static bool IsMoveReview()
	{
		return isMoveReview;
	}

	public static void SetMoveReview(bool _flag)
	{
		isMoveReview = _flag;
		PlayerPrefs.SetInt(SaveParamConst.IS_MOVE_REVIEW, isMoveReview ? 1 : 0);
	}

	//--------------------------------------------------------------------
	//!	@brief 思い出のメモリーの閲覧数(VIEW_COUNT_MEMORY_MAXまで)
	//--------------------------------------------------------------------
	public static int GetViewCountMemory()
	{
		return viewCountMemory;
	}

	public static void AddViewCountMemory()
	{
		// The count stops at VIEW_COUNT_MEMORY_MAX; once it gets there, further calls neither
		// change it nor write it.
		if(viewCountMemory >= SaveParamConst.VIEW_COUNT_MEMORY_MAX)
		{
			return;
		}
		viewCountMemory++;
		PlayerPrefs.SetInt(SaveParamConst.VIEW_COUNT_MEMORY, viewCountMemory);
	}

	public static void ResetViewCountMemory()
	{
		viewCountMemory = 0;
		PlayerPrefs.SetInt(SaveParamConst.VIEW_COUNT_MEMORY, viewCountMemory);
	}

	//--------------------------------------------------------------------
	//!	@brief データの閲覧数(VIEW_COUNT_DATA_MAXまで)
	//--------------------------------------------------------------------
	public static int GetViewCountData()
	{
		return viewCountData;
	}

	public static void AddViewCountData()
	{
		// The data view count is capped the same way, at VIEW_COUNT_DATA_MAX.
		if(viewCountData >= SaveParamConst.VIEW_COUNT_DATA_MAX)
		{
			return;
		}
		viewCountData++;
		PlayerPrefs.SetInt(SaveParamConst.VIEW_COUNT_DATA, viewCountData);
	}

	public static void ResetViewCountData()
	{
		viewCountData = 0;
		PlayerPrefs.SetInt(SaveParamConst.VIEW_COUNT_DATA, viewCountData);
	}

	//--------------------------------------------------------------------
	//!	@brief 通知(0:なし 1:NEW 2:確認済み)
	//!	@param		(string)	_key	"ATTENTION_QUEST" / "ATTENTION_MEMORY" / "ATTENTION_DATA"
	//--------------------------------------------------------------------
	public static int GetAttention(string _key)
	{
		// Keys with no saved value read as ATTENTION_FLAG_NONE.
		return PlayerPrefs.GetInt(_key, SaveParamConst.ATTENTION_FLAG_NONE);
	}

	public static void SetAttention(string _key, int _flag)
	{
		PlayerPrefs.SetInt(_key, _flag);
	}

	//--------------------------------------------------------------------
	//!	@brief チュートリアルフラグ
	//!	@param		(int)	_index	SaveParamConst.TUTORIAL_*
	//--------------------------------------------------------------------
	public static bool GetTutorialFlag(int _index)
	{
		// _index must lie within 0 to TUTORIAL_FLAG_NUM - 1; any other value throws an index
		// exception.
		return tutorialFlagList[_index];
	}

	public static bool GetTutorialFlag(TutorialType _type)
	{
		// The enum value is used directly as the array index.
		return GetTutorialFlag((int)_type);
	}

	public static void SetTutorialFlag(int _index, bool _flag)
	{
		// Each single change rewrites the whole list under its one key.
		tutorialFlagList[_index] = _flag;
		SaveTutorialFlag();
	}

	public static void ResetTutorialFlag()
	{
		// A new array makes every flag false before the list is saved.
		tutorialFlagList = new bool[SaveParamConst.TUTORIAL_FLAG_NUM];
		SaveTutorialFlag();
	}

	private static void SaveTutorialFlag()
	{
		string[] flags = new string[tutorialFlagList.Length];
		for(int i = 0; i < flags.Length; ++i)
		{
			flags[i] = tutorialFlagList[i].ToString();
		}
		// The list is written as comma-joined "True" and "False" entries, which is the form
		// LoadAll parses.
		PlayerPrefs.SetString(SaveParamConst.TUTORIAL_FLAG_LIST, string.Join(SEPARATOR_LIST.ToString(), flags));
	}

	//--------------------------------------------------------------------
	//!	@brief チート(購入済み)フラグ
	//!	@param		(int)	_index	チートの番号
	//--------------------------------------------------------------------
	public static bool GetCheat(int _index)
	{
		// Each cheat has its own key, CHEAT_TYPE with the index appended as text, so index 5 reads
		// CHEAT_TYPE followed by "5". A missing key means the cheat has not been bought.
		return PlayerPrefs.GetInt(SaveParamConst.CHEAT_TYPE + _index, 0) == 1;
	}

	public static void SetCheat(int _index, bool _flag)
	{
		PlayerPrefs.SetInt(SaveParamConst.CHEAT_TYPE + _index, _flag ? 1 : 0);
	}

	//--------------------------------------------------------------------
	//!	@brief クエストの保存データの取得
	//!	@param		(int)		_questId	クエストID
	//!	@param		(string[])	_param		QUEST_ITEM_PARAM_*の4つ(記録が無い時は未開始の値)
	//!	@return		bool		true : 記録がある
	//--------------------------------------------------------------------
	public static bool GetQuestItemSaveData(int _questId, out string[] _param)
	{
		string key = SaveParamConst.QUEST_ITEM + _questId;

		if(!PlayerPrefs.HasKey(key))
		{
			// With no record, the out array is still filled in with not-started values, which
			// callers can change and save, and the method returns false.
			_param = new string[SaveParamConst.QUEST_ITEM_PARAM_MAX];
			_param[SaveParamConst.QUEST_ITEM_PARAM_START]		= false.ToString();
			_param[SaveParamConst.QUEST_ITEM_PARAM_CLEAR]		= false.ToString();
			_param[SaveParamConst.QUEST_ITEM_PARAM_GET_REWARD]	= false.ToString();
			_param[SaveParamConst.QUEST_ITEM_PARAM_TARGET_NUM]	= 0.ToString();
			return false;
		}

		// A stored record is split on ','; the number of fields comes from what was saved, not
		// from QUEST_ITEM_PARAM_MAX.
		_param = PlayerPrefs.GetString(key).Split(SEPARATOR_LIST);
		return true;
	}

	//--------------------------------------------------------------------
	//!	@brief クエストの保存データの設定
	//!	@param		(int)		_questId	クエストID
	//!	@param		(string[])	_param		QUEST_ITEM_PARAM_*の4つ
	//!	@return		-
	//--------------------------------------------------------------------
	public static void SetQuestItemSaveData(int _questId, string[] _param)
	{
		// The array is joined as it stands, in the same field order that GetQuestItemSaveData
		// splits back.
		PlayerPrefs.SetString(SaveParamConst.QUEST_ITEM + _questId, string.Join(SEPARATOR_LIST.ToString(), _param));
	}

	//--------------------------------------------------------------------
	//!	@brief 倒した敵が対象のクエストの討伐数を進める
	//!	@param		(int)	_enemyId	倒した敵のID
	//!	@return		-
	//--------------------------------------------------------------------
	public static void AddQuestTargetNum(int _enemyId)
	{
		string[] param = null;

		// The quest table is loaded from Resources on each call. Its text is split on '\n' and
		// read until a line that is exactly "eof", and each line is split on ','.
		TextAsset questData  = Resources.Load("DATA/quest_data") as TextAsset;

		string[] questParams = questData.text.Split ("\n"[0]);

		for(int i = 0; i < questParams.Length; i++)
		{
			if(questParams[i] == "eof") break;

			string[] questParam = questParams[i].Split(","[0]);

			// Only quests whose target is this enemy ID advance, so a single kill can advance
			// several quests.
			if(int.Parse(questParam[ParamConst.QUEST_PARAM_TARGET]) != _enemyId)
			{
				continue;
			}

			int missionID = int.Parse(questParam[ParamConst.QUEST_PARAM_NO]);

			// 記録の無いクエストは最初の討伐で開始する
			if(!GetQuestItemSaveData(missionID, out param))
			{
				// A quest with no record starts at this kill, and this kill is counted toward it.
				param[SaveParamConst.QUEST_ITEM_PARAM_START] = true.ToString();
			}
			// 開始していないクエストは飛ばす
			if(param[SaveParamConst.QUEST_ITEM_PARAM_START] != true.ToString())
			{
				continue;
			}

			if(param[SaveParamConst.QUEST_ITEM_PARAM_CLEAR] == true.ToString())
			{
				continue;
			}

			// Example: with 3 needed and "2" saved, the count becomes 3, reaches the goal, marks
			// the quest cleared and sets quest attention to CHECK. Cleared quests are skipped from
			// then on.
			int count = int.Parse(param[SaveParamConst.QUEST_ITEM_PARAM_TARGET_NUM]);
			count++;

			param[SaveParamConst.QUEST_ITEM_PARAM_TARGET_NUM] = count.ToString();

			int maxCount = int.Parse(questParam[ParamConst.QUEST_PARAM_NUM]);

			if(count >= maxCount)
			{
				param[SaveParamConst.QUEST_ITEM_PARAM_CLEAR] = true.ToString();
				SetAttention(SaveParamConst.ATTENTION_QUEST, SaveParamConst.ATTENTION_FLAG_CHECK);
			}

			// The record is written back after every counted kill, so a quest started on this kill
			// gets its record now.
			SetQuestItemSaveData(missionID, param);
		}
	}

	//--------------------------------------------------------------------
	//!	@brief 討伐クエスト(DATA/quest_data)の保存データを消す
	//!	@param		-
	//!	@return		-
	//--------------------------------------------------------------------
	public static void ResetQuestTargetNum()
	{
		TextAsset questData  = Resources.Load("DATA/quest_data") as TextAsset;

		string[] questParams = questData.text.Split ("\n"[0]);

		for(int i = 0; i < questParams.Length; i++)
		{
			if(questParams[i] == "eof") break;

			string[] questParam = questParams[i].Split(","[0]);

			// This deletes the saved record of every quest in the table, so each one reads as not
			// started afterwards.
			PlayerPrefs.DeleteKey(SaveParamConst.QUEST_ITEM + int.Parse(questParam[ParamConst.QUEST_PARAM_NO]));
		}
	}

	//--------------------------------------------------------------------
	//!	@brief 図鑑開放フラグの追加(チャートIDから、チャートの図鑑フラグ列)
	//!	@param		(int)	_chartId	チャートID
	//!	@return		-
	//--------------------------------------------------------------------
	public static void AddPictureBookReleaseFlag(int _chartId)
	{
		string[] chartParam;
		// An unknown chart ID returns without any change.
		if(!CommonProcess.GetChartParam(_chartId, out chartParam))
		{
			return;
		}
		AddPictureBookReleaseFlag(chartParam[ParamConst.CHART_PARAM_PICTUREBOOK_FLAG]);
	}

	//--------------------------------------------------------------------
	//!	@brief 図鑑開放フラグの追加
	//!	@param		(string)	_flag	図鑑フラグ(データの1列目と同じ文字列)
	//!	@return		-
	//--------------------------------------------------------------------
	public static void AddPictureBookReleaseFlag(string _flag)
	{
		// Empty flags and duplicates are ignored, so the list holds each flag once and the
		// attention flag is raised only for a new one.
		if(_flag == string.Empty || pictureBookReleaseFlagList.Contains(_flag))
		{
			return;
		}
		pictureBookReleaseFlagList.Add(_flag);
		// The whole list is rewritten as a single comma-joined string each time a flag is added.
		PlayerPrefs.SetString(SaveParamConst.PICTURE_BOOK_RELEASE_FLAG, string.Join(SEPARATOR_LIST.ToString(), pictureBookReleaseFlagList.ToArray()));
		// 新しい図鑑が開放された
		SetAttention(SaveParamConst.ATTENTION_DATA, SaveParamConst.ATTENTION_FLAG_NEW);
	}

	//--------------------------------------------------------------------
	//!	@brief 図鑑開放フラグの取得
	//!	@param		(string[])	_releaseList	開放済みの図鑑フラグ
	//!	@return		bool		true : 開放済みがある
	//--------------------------------------------------------------------
	public static bool GetPictureBookReleaseFlag(out string[] _releaseList)
	{
		// ToArray returns a copy, so changes a caller makes to the returned array do not reach the
		// list.
		_releaseList = pictureBookReleaseFlagList.ToArray();
		return _releaseList.Length > 0;
	}

	public static void ResetPictureBookReleaseFlag()
	{
		// Both the list in memory and the saved key are cleared, so the next LoadAll also finds no
		// flags.
		pictureBookReleaseFlagList.Clear();
		PlayerPrefs.DeleteKey(SaveParamConst.PICTURE_BOOK_RELEASE_FLAG);
	}

	//--------------------------------------------------------------------
	//!	@brief フィールドの敵の保存(ポップ毎に "スロット,ポップ数,敵ID,HP"、敵がいない時は敵ID -1)
	//!	@param		(PoPManager[])	_popList	ポップのリスト
	//!	@return		-
	//--------------------------------------------------------------------
	public static void SaveFieldEnemyData(PoPManager[] _popList)
	{
		string[] data = new string[_popList.Length];

		for(int i = 0; i < _popList.Length; ++i)
		{
			// A pop with no enemy is saved with ID -1 and HP 0, and the slot field is the pop's
			// position in the array.
			EnemyData enemy = _popList[i].GetEnemyData();

			string[] param = new string[4];
			param[SaveParamConst.ADVENTURE_ENEMY_SLOT]		= i.ToString();
			param[SaveParamConst.ADVENTURE_ENEMY_POP_COUNT]	= _popList[i].GetPopCount().ToString();
			param[SaveParamConst.ADVENTURE_ENEMY_ID]		= (enemy != null ? enemy.GetID() : -1).ToString();
			param[SaveParamConst.ADVENTURE_ENEMY_HP]		= (enemy != null ? enemy.GetHP() : 0).ToString();

			data[i] = string.Join(SEPARATOR_LIST.ToString(), param);
		}

		// Example: two pops produce two four-field records joined by ';' into one string under
		// ADVENTURE_ENEMY_LIST.
		PlayerPrefs.SetString(SaveParamConst.ADVENTURE_ENEMY_LIST, string.Join(SEPARATOR_ENEMY.ToString(), data));
	}

	//--------------------------------------------------------------------
	//!	@brief フィールドの敵の取得
	//!	@param		(string[])	_data	"スロット,ポップ数,敵ID,HP" のリスト
	//!	@return		bool		true : 保存データがある
	//--------------------------------------------------------------------
	public static bool GetFieldEnemyData(out string[] _data)
	{
		_data = null;

		if(!IsFieldEnemyData())
		{
			return false;
		}

		// Each element is one pop's record, still comma-joined, which the caller splits further.
		_data = PlayerPrefs.GetString(SaveParamConst.ADVENTURE_ENEMY_LIST).Split(SEPARATOR_ENEMY);
		return true;
	}

	public static bool IsFieldEnemyData()
	{
		// A missing key and an empty string both count as no saved data.
		return PlayerPrefs.GetString(SaveParamConst.ADVENTURE_ENEMY_LIST, string.Empty) != string.Empty;
	}

	public static void ResetFieldEnemyData()
	{
		PlayerPrefs.DeleteKey(SaveParamConst.ADVENTURE_ENEMY_LIST);
	}

	//--------------------------------------------------------------------
	//!	@brief アイテムストック(ITEM_TYPE_NUM種類、ITEM_STOCK_MAXまで)
	//--------------------------------------------------------------------
	public static void LoadItemStock()
	{
		// Each load replaces the array with a new one, so any reference kept to the old array
		// stops following the values.
		itemStockList = new int[SaveParamConst.ITEM_TYPE_NUM];
		for(int i = 0; i < itemStockList.Length; ++i)
		{
			itemStockList[i] = PlayerPrefs.GetInt(SaveParamConst.ITEM_STOCK + i, 0);
		}
	}

	public static void SaveItemStock()
	{
		for(int i = 0; i < itemStockList.Length; ++i)
		{
			PlayerPrefs.SetInt(SaveParamConst.ITEM_STOCK + i, itemStockList[i]);
		}
	}

	public static int GetItemStock(int _itemIndex)
	{
		// There is no bounds check: _itemIndex must lie within 0 to ITEM_TYPE_NUM - 1.
		return itemStockList[_itemIndex];
	}

	public static void SetItemStock(int _itemIndex, int _num)
	{
		itemStockList[_itemIndex] = _num;
		// Setting one item writes only that item's key; SaveItemStock writes every key at once.
		PlayerPrefs.SetInt(SaveParamConst.ITEM_STOCK + _itemIndex, _num);
	}

	public static void AddItemStock(int _itemIndex, int _add)
	{
		SetItemStock(_itemIndex, itemStockList[_itemIndex] + _add);
	}

	//--------------------------------------------------------------------
	//!	@brief アイテムストックに加算できるか
	//!	@param		(int)	_itemIndex	アイテム番号
	//!	@param		(int)	_add		加算数
	//!	@return		bool	true : ITEM_STOCK_MAX以内に収まる
	//--------------------------------------------------------------------
	public static bool isAddItemStock(int _itemIndex, int _add)
	{
		// Example with a limit of 99: stock 97 plus 2 gives true, and plus 3 gives false.
		// AddItemStock does not apply this check itself.
		return itemStockList[_itemIndex] + _add <= SaveParamConst.ITEM_STOCK_MAX;
	}

	//--------------------------------------------------------------------
	//!	@brief アイテムスロット(ITEM_SLOT_NUM個、itemIndex -1は空き)
	//--------------------------------------------------------------------
	public static void LoadItemSlot()
	{
		// The array and its entries are created only on the first load; later loads overwrite
		// their fields in place, so the same array stays in use.
		if(itemSlotList == null)
		{
			itemSlotList = new ItemSlotParam[SaveParamConst.ITEM_SLOT_NUM];
			for(int i = 0; i < itemSlotList.Length; ++i)
			{
				itemSlotList[i] = new ItemSlotParam();
			}
		}

		for(int i = 0; i < itemSlotList.Length; ++i)
		{
			// A missing slot key reads as -1, meaning empty, and a missing end time reads as the
			// default DateTime, the earliest possible value.
			itemSlotList[i].itemIndex	= PlayerPrefs.GetInt(SaveParamConst.ITEM_SLOT + i, -1);
			itemSlotList[i].endTime		= LoadDateTime(SaveParamConst.ITEM_SLOT + i + SaveParamConst.END_TIME, new DateTime());
		}
	}

	public static void SaveItemSlot()
	{
		for(int i = 0; i < itemSlotList.Length; ++i)
		{
			PlayerPrefs.SetInt(SaveParamConst.ITEM_SLOT + i, itemSlotList[i].itemIndex);
			SaveDateTime(SaveParamConst.ITEM_SLOT + i + SaveParamConst.END_TIME, itemSlotList[i].endTime);
		}
	}

	//--------------------------------------------------------------------
	//!	@brief 終了時刻を過ぎたアイテムスロットを空ける
	//!	@param		-
	//!	@return		-
	//--------------------------------------------------------------------
	public static void ItemSlotCheck()
	{
		bool isChange = false;

		for(int i = 0; i < itemSlotList.Length; ++i)
		{
			if(itemSlotList[i].itemIndex < 0)
			{
				continue;
			}
			// A slot whose end time equals or has passed the current time is freed. A slot that
			// holds an item but has no saved end time carries the default, earliest DateTime, so
			// it is freed on the first check.
			if(itemSlotList[i].endTime > DateTime.Now)
			{
				continue;
			}
			itemSlotList[i].itemIndex = -1;
			isChange = true;
		}

		// Slots are written back only when at least one of them changed.
		if(isChange)
		{
			SaveItemSlot();
		}
	}
}
