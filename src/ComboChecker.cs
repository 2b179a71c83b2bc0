/*
 * Counts hits into a combo shown by the Num and Hit children, and ends the combo once more than
 * five seconds pass without a hit. AddCombo starts or extends the combo, WaitCombo and
 * RestartCombo pause and resume the five-second window, and ResetComb ends it at once. While a
 * combo is shown the hpRecoveryTime display is hidden. When an added hit brings the count to a
 * multiple of 50, the player gains that much HP through playerManager.
 */
using UnityEngine;

public class ComboChecker : MonoBehaviour
{
	[SerializeField]	COMB_STATE	state;

	/// <summary>
	/// Upper bound applied by AddComboNum. The starting value that AddCombo sets goes through
	/// number.Set directly.
	/// </summary>
	[SerializeField]	int			maxComboNum = 999;

	/// <summary>
	/// Compared with DateTime.Now to enforce the five-second window. RestartCombo may set it in the
	/// past.
	/// </summary>
	System.DateTime		lastAttackTime;			//!< 最後に攻撃した時間
	SpriteNumber		number;					//!< コンボ数
	GameObject			hit;					//!< hit文字
	PlayerManager		playerManager = null;	//!< プレイヤーマネージャー
	/// <summary>
	/// Holds the time elapsed since the last hit at the moment WaitCombo paused the combo.
	/// </summary>
	System.TimeSpan		remainingTime;			//!< 残り時間

	[SerializeField]	HpRecoveryTime	hpRecoveryTime = null;	//!< HP回復時間
	[SerializeField]	GameObject		hpBonus = null;			//!< HPを回復を表示するoj

	//--------------------------------------------------------------------
	//!	@brief コンボの状態を返す
	//!	@param		-
	//!	@return		COMB_STATE	コンボ状態
	//--------------------------------------------------------------------
	public COMB_STATE GetState()
	{
		return state;
	}
	
	//--------------------------------------------------------------------
	//!	@brief プレイヤーマネージャーを設定する
	//!	@param		(PlayerManager)	_manager	設定するプレイヤーマネージャー
	//!	@return		-
	//--------------------------------------------------------------------
	public void SetPlayerManager(PlayerManager _manager)
	{
		playerManager = _manager;
	}

	// Use this for initialization
	//--------------------------------------------------------------------
	//!	@brief 更新処理前初期化処理
	//!	@param		-
	//!	@return		-
	//--------------------------------------------------------------------
	void Awake ()
	{
		Transform transform = this.transform.Find("Num");
		number = transform.GetComponent<SpriteNumber>();
		
		transform = this.transform.Find("Hit");
		hit = transform.gameObject;
		
		// Both start hidden; AddCombo shows them when a combo begins.
		number.gameObject.SetActive(false);
		hit.gameObject.SetActive(false);
	}

	void Start ()
	{
	}

	// Update is called once per frame
	//--------------------------------------------------------------------
	//!	@brief 更新処理
	//!	@param		-
	//!	@return		-
	//--------------------------------------------------------------------
	void Update ()
	{
		// コンボの状態が
		switch(state)
		{
			// コンボを行なってない場合は
		case COMB_STATE.NONE:
			// なにもしない
			break;
			
			// コンボ中の場合は
		case COMB_STATE.COMB:
			// コンボ処理を行う
			Combo();
			// Only COMB advances. In WAIT the expiry check is skipped, so the window cannot run
			// out.
			break;
			
			// コンボが待機中の場合は
		case COMB_STATE.WAIT:
			// なにもしない
			break;
		}
	}
	
	//--------------------------------------------------------------------
	//!	@brief コンボ処理を行う
	//!	@param		-
	//!	@return		-
	//--------------------------------------------------------------------
	void Combo()
	{
		// 5秒を超えていたら
		if((System.DateTime.Now - lastAttackTime).TotalSeconds > 5d)
		{
			// コンボ状態を戻す
			state = COMB_STATE.NONE;
			
			// コンボ数を非表示
			number.gameObject.SetActive(false);
			
			// hit文字を非表示
			hit.gameObject.SetActive(false);

			// Same teardown as ResetComb: the counter and Hit text are hidden and the recovery
			// display is shown again.
			hpRecoveryTime.SetView(true);
		}
		
	}
	
	//--------------------------------------------------------------------
	//!	@brief コンボ数を加算する
	//!	@param		(int)	_add	足す数
	//!	@return		-
	//--------------------------------------------------------------------
	public void AddCombo(int _add)
	{
		// コンボ中の場合は
		if(state == COMB_STATE.COMB)
		{
			// Checked here as well because a hit can arrive after five seconds but before Update's
			// expiry check runs. Such a late hit ends the combo instead of extending it.
			if((System.DateTime.Now - lastAttackTime).TotalSeconds <= 5d)
			{			
				lastAttackTime = System.DateTime.Now;
				AddComboNum(_add);

				this.animation["ComboAdd"].time = 0f;
				this.animation.Play("ComboAdd");
				
				// For example, a count of 48 plus 2 reaches 50 and grants 50 HP. A count held at a
				// cap of 999 is not a multiple of 50, so it grants nothing further.
				if(number.GetNumber() % 50 == 0)
				{
					playerManager.AddPlayerHp(number.GetNumber(), 1f);
					
					hpBonus.animation["hpBouns"].time = 0f;
					hpBonus.animation.Play("hpBouns");
				}
			}
			else
			{
				state = COMB_STATE.NONE;
				number.gameObject.SetActive(false);
				hit.gameObject.SetActive(false);
				hpRecoveryTime.SetView(true);
			}
		}
		// コンボしてない時は
		else if(state == COMB_STATE.NONE)
		{
			// A combo starts with its count set to _add. Calls made while in WAIT fall through
			// both branches and do nothing.
			hpRecoveryTime.SetView(false);

			// コンボ開始
			state = COMB_STATE.COMB;
			
			// 最後のアタック時間を記録
			lastAttackTime = System.DateTime.Now;
			
			// hit文字を表示
			hit.gameObject.SetActive(true);
			
			// コンボ数を表示
			number.gameObject.SetActive(true);
			
			// コンボ数を加算
			number.Set(_add);

			this.animation["ComboAdd"].time = 0f;
			this.animation.Play("ComboAdd");
		}
	}

	//--------------------------------------------------------------------
	//!	@brief コンボ数を加算する
	//!	@param		(int)	_add	足す数
	//!	@return		-
	//--------------------------------------------------------------------
	void AddComboNum(int _add)
	{
		int num = number.GetNumber();
		
		num += _add;
		
		// For example, 998 plus 5 with maxComboNum 999 stores 999.
		if(num > maxComboNum)
		{
			num = maxComboNum;
		}
		
		number.Set(num);
	}
	
	//--------------------------------------------------------------------
	//!	@brief コンボを待機状態にする
	//!	@param		-
	//!	@return		-
	//--------------------------------------------------------------------
	public void WaitCombo()
	{
		// Only a running combo can be paused.
		if(state != COMB_STATE.COMB) return;
		
		// 残り時間を取得
		remainingTime = System.DateTime.Now - lastAttackTime;
		
		// 待機状態にする
		state = COMB_STATE.WAIT;
	}
	
	public void RestartCombo()
	{
		if(state != COMB_STATE.WAIT) return;
		
		// Backdates the last hit by the stored elapsed time, so a combo paused 3 seconds after a
		// hit resumes with 2 seconds left.
		lastAttackTime = System.DateTime.Now.AddSeconds(-remainingTime.TotalSeconds);
		state = COMB_STATE.COMB;
	}
	
	public void ResetComb()
	{
		// Works from any state, including WAIT.
		state = COMB_STATE.NONE;
		
		// コンボ数を非表示
		number.gameObject.SetActive(false);
		
		// hit文字を非表示
		hit.gameObject.SetActive(false);

		hpRecoveryTime.SetView(true);
	}
}
