/*
 * Turns touch input on the main camera into attack targets for the player. A touch that leaves the
 * object it started on becomes a swipe: each enemy it passes over is handed over once as a skill
 * target, and the attack type turns to SKILL. A touch that ends without a swipe hands over the
 * tapped enemy as a normal target. Start fetches the shared TouchManager from the FadeManager
 * object and registers the camera, and Update depends on that having run.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------------------------
//!	@brief エネミーへのタップとスワイプの判定
//!	@note		タップしたエネミーは通常攻撃、指でなぞったエネミーはスキル攻撃の対象としてプレイヤーに渡す
//--------------------------------------------------------------------
public class SwipHitCheck : MonoBehaviour
{
	[SerializeField]	PlayerManager	playerManager;		//!< 攻撃対象を渡すプレイヤー
	[SerializeField]	EnemyManager	enemyManager;		//!< 出現中のエネミーを持つマネージャー
	[SerializeField]	Camera			mainCamera;			//!< エネミーを映すカメラ

	TouchManager		touchManager;						//!< タッチマネージャー
	int					cameraIndex = -1;					//!< touchmanagerに設定したカメラインデックス
	ATTACK_TYPE			attackType = ATTACK_TYPE.NORMAL;	//!< 現在の攻撃タイプ
	List<EnemyData>		swipList = new List<EnemyData>();	//!< 今回のスワイプでなぞったエネミー

	//--------------------------------------------------------------------
	//!	@brief 攻撃タイプを返す
	//!	@return		ATTACK_TYPE		スワイプでエネミーをなぞっている間はSKILL、それ以外はNORMAL
	//--------------------------------------------------------------------
	public ATTACK_TYPE GetAttackType()
	{
		return attackType;
	}

	//--------------------------------------------------------------------
	//!	@brief 初期化
	//!	@return		-
	//--------------------------------------------------------------------
	private void Start()
	{
		GameObject fadeObj = GameObject.Find("FadeManager");
		FadeManager fadeManager = fadeObj.GetComponent<FadeManager>();
		touchManager = fadeManager.GetTouchManager();

		cameraIndex = touchManager.AddCamera(mainCamera);
	}

	//--------------------------------------------------------------------
	//!	@brief 更新処理
	//!	@return		-
	//--------------------------------------------------------------------
	private void Update()
	{
		// カメラが使用されていない間（ダイアログ表示中など）は判定しない
		if(!touchManager.IsUseCamera(cameraIndex))
		{
			// Resetting here keeps GetAttackType from reporting SKILL on frames when this view
			// takes no input.
			attackType = ATTACK_TYPE.NORMAL;
			return;
		}

		InputData input = touchManager.GetInputData();

		switch(input.phase)
		{
		case TouchPhase.Began:
			// タッチ開始でリセット
			attackType = ATTACK_TYPE.NORMAL;
			swipList.Clear();
			break;

		case TouchPhase.Moved:
		case TouchPhase.Stationary:
			// 最初に触れた物から指が離れていなければスワイプではない
			if(input.push[cameraIndex] != null)
			{
				break;
			}
			// 最初に触れたエネミーと今指の下にあるエネミーをスキルの対象にする
			SwipTargetAdd(input.firstPush[cameraIndex]);
			SwipTargetAdd(input.hit[cameraIndex]);
			break;

		case TouchPhase.Ended:
			// スワイプしていなければタップしたエネミーを通常攻撃の対象にする
			if(attackType == ATTACK_TYPE.SKILL)
			{
				// After a swipe, attackType stays SKILL past the end of the touch. It goes back to
				// NORMAL only at the next Began, at Canceled, or on a frame when the camera is not
				// in use.
				break;
			}
			EnemyData enemy = GetEnemyData(input.tap[cameraIndex]);
			if(enemy == null)
			{
				break;
			}
			playerManager.SkillTargetAdd(enemy, ATTACK_TYPE.NORMAL);
			break;

		case TouchPhase.Canceled:
			// 指が離れたら通常に戻す
			attackType = ATTACK_TYPE.NORMAL;
			break;
		}
	}

	//--------------------------------------------------------------------
	//!	@brief オブジェクトが出現中のエネミーならそのエネミーを返す
	//!	@param		(GameObject)	_obj	当たったオブジェクト
	//!	@return		EnemyData		エネミーでなければnull
	//--------------------------------------------------------------------
	EnemyData GetEnemyData(GameObject _obj)
	{
		if(_obj == null)
		{
			return null;
		}

		// Only enemies currently held by a pop match, so a hit on any other object, or on a pop
		// that holds no enemy, gives null.
		foreach(PoPManager pop in enemyManager.GetPopList())
		{
			EnemyData enemy = pop.GetEnemyData();
			if(enemy != null && enemy.gameObject == _obj)
			{
				return enemy;
			}
		}
		return null;
	}

	//--------------------------------------------------------------------
	//!	@brief なぞったエネミーをスキル攻撃の対象としてプレイヤーに渡す
	//!	@param		(GameObject)	_obj	なぞったオブジェクト
	//!	@return		-
	//--------------------------------------------------------------------
	void SwipTargetAdd(GameObject _obj)
	{
		EnemyData enemy = GetEnemyData(_obj);
		if(enemy == null)
		{
			return;
		}

		// 今回のスワイプで渡し済みなら渡さない
		if(swipList.Contains(enemy))
		{
			return;
		}

		swipList.Add(enemy);
		attackType = ATTACK_TYPE.SKILL;
		playerManager.SkillTargetAdd(enemy, ATTACK_TYPE.SKILL);
	}
}
