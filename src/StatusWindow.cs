/*
 * Shows the player's level, HP, maximum HP, experience and money from UserDataManager on six child
 * displays, which Awake finds by name. StatusUpdate refreshes the values that depend on level and
 * then calls UpDateHp, which redraws only HP and money.
 */
using UnityEngine;

//--------------------------------------------------------------------
//!	@brief プレイヤーのステータス表示（LV、HP、経験値、所持金）
//--------------------------------------------------------------------
public class StatusWindow : MonoBehaviour
{
	SpriteNumber	lv;				//!< LV
	SpriteNumber	nowHp;			//!< 現在のHP
	SpriteNumber	maxHp;			//!< 最大HP
	ParamBar		hpBar;			//!< HPバー
	ParamBar		expBar;			//!< 経験値バー
	SpriteNumber	money;			//!< 所持金

	//--------------------------------------------------------------------
	//!	@brief 更新処理前処理
	//!	@return		-
	//--------------------------------------------------------------------
	private void Awake()
	{
		// 子どもにいる表示を取得する
		Transform findObj = transform.Find("Lv");
		// If a child with one of these names is missing, Find returns null and the GetComponent
		// call throws, so the object must carry all six children.
		lv = findObj.GetComponent<SpriteNumber>();
		findObj = transform.Find("NowHp");
		nowHp = findObj.GetComponent<SpriteNumber>();
		findObj = transform.Find("MaxHp");
		maxHp = findObj.GetComponent<SpriteNumber>();
		findObj = transform.Find("HpBar");
		hpBar = findObj.GetComponent<ParamBar>();
		findObj = transform.Find("ExpBar");
		expBar = findObj.GetComponent<ParamBar>();
		findObj = transform.Find("Money");
		money = findObj.GetComponent<SpriteNumber>();
	}

	//--------------------------------------------------------------------
	//!	@brief ステータスを全て更新する
	//!	@return		-
	//--------------------------------------------------------------------
	public void StatusUpdate()
	{
		// LVの表示
		lv.Set(UserDataManager.GetLV());

		// LVから最大HPと次のLVまでの経験値を取得
		string[] levelData;
		CommonProcess.GetPlayerData(UserDataManager.GetLV(), out levelData);
		// The level row's columns are text and are parsed here; a non-numeric entry makes
		// int.Parse throw.
		maxHp.Set(int.Parse(levelData[ParamConst.PLAYER_PARAM_MAX_HP]));
		expBar.Set(UserDataManager.GetExp(), int.Parse(levelData[ParamConst.PLAYER_PARAM_NEXT_EXP]));

		UpDateHp();
	}

	//--------------------------------------------------------------------
	//!	@brief HPと所持金の表示を更新する (毎フレーム呼ばれる)
	//!	@return		-
	//--------------------------------------------------------------------
	public void UpDateHp()
	{
		int hp = UserDataManager.GetHP();
		nowHp.Set(hp);
		// The bar's maximum is read back from the max-HP display, so StatusUpdate has to run at
		// least once before this gives a correct ratio.
		hpBar.Set(hp, maxHp.GetNumber());

		// 所持金
		money.Set(UserDataManager.GetMoney());
	}
}
