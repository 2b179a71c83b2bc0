/*
 * Runs the player character as a per-frame state machine. Taps or swipes queue enemies in
 * skillTargetList, and the character dashes to them, strikes, and walks back to a fixed home
 * point. PLAYER_STATE picks the action and MOVE_STATE drives walking, and Update runs both every
 * frame, so an action and a walk can be active together. Damage, criticals, rewards and HP changes
 * are scaled by the equipped slots in UserDataManager.itemSlotList. CheckNext decides between
 * mission clear and background scrolling. Timers are absolute DateTime deadlines, and the pause
 * handler shifts them so they survive suspension.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;

public class PlayerManager : MonoBehaviour
{
	/// <summary>
	/// Selects the action Update runs each frame; NONE runs nothing, which is how ProcessStop
	/// freezes the character.
	/// </summary>
	[SerializeField] private PLAYER_STATE state;
	/// <summary>
	/// Selects the walk that runs alongside state: MOVE approaches target and RETURN heads home to
	/// targetPos.
	/// </summary>
	[SerializeField] private MOVE_STATE moveState;

	[SerializeField] private Camera mainCamera;
	TouchManager touchManager;
	SoundManager soundManager;
	/// <summary>
	/// Current enemy being approached or hit. Every state except SKILL_MOVE reads it without a null
	/// check, so it must be set before those states run.
	/// </summary>
	EnemyData target;
	[SerializeField] SpriteNumber attackPoint;
	[SerializeField] GameObject[] attackEffectList;
	[SerializeField] EnemyManager enemyManager;
	[SerializeField] BoxCollider2D myCollider;
	/// <summary>
	/// attackSpan and waitSpan hold the time left on attackTime and waitTimer while the app is
	/// paused.
	/// </summary>
	TimeSpan attackSpan;
	TimeSpan waitSpan;
	[SerializeField] AudioClip normalAttackSe;
	[SerializeField] AudioClip skillAttackSe;
	[SerializeField] AudioClip skillCritecalAttackSe;
	[SerializeField] AudioClip elementAttackSe;
	[SerializeField] AudioClip levelUpJingle;
	GameMainManager gameMainManager;
	[SerializeField] InterruptManager interruptManager;
	[SerializeField] GameObject flashObject;
	SpriteRenderer charaImage;
	Animator playerAnimator;
	[SerializeField] ComboChecker comboChecker;
	/// <summary>
	/// Once set, Wait stops calling CheckNext and asks for background scrolling whenever the
	/// character is idle, until RestartComboCheck clears it.
	/// </summary>
	[SerializeField] bool isStartBGScroll;
	[SerializeField] private SwipHitCheck swipHitCheck;
	[SerializeField] private AttackPoint textLevelUp;
	[SerializeField] private AttackEffect effectLevelUp;
	/// <summary>
	/// Set when HP reaches zero; Wait then waits for the walk to finish and opens the rest dialog
	/// at full HP instead of looking for targets.
	/// </summary>
	[SerializeField] private bool isShowStayDialog;
	
	/// <summary>
	/// Camera handle from TouchManager.AddCamera, and the SE indexes below from SoundManager.AddSE;
	/// all stay -1 until Init runs.
	/// </summary>
	int cameraIndex = -1;
	/// <summary>
	/// Destination for the current walk: a side of the enemy while attacking, or the fixed home
	/// point while returning.
	/// </summary>
	Vector3 targetPos = Vector3.zero;
	int attackIntervalSecond = 1;
	/// <summary>
	/// attackTime and waitTimer are deadlines; code compares them with DateTime.Now rather than
	/// counting frames.
	/// </summary>
	DateTime attackTime = System.DateTime.Now;
	DateTime waitTimer = System.DateTime.Now;
	/// <summary>
	/// Queue of marked enemies; index 0 is always the next one to attack and duplicates are refused
	/// by SkillTargetAdd.
	/// </summary>
	[SerializeField] List<EnemyData> skillTargetList = new List<EnemyData>();
	int normalAttackSeIndex = -1;
	int skillAttackSeIndex = -1;
	int skillCriticalAttackSeIndex = -1;
	int elementAttackSeIndex = -1;
	int levelUpJingleIndex = -1;
	
	public PLAYER_STATE GetState()
	{
		return state;
	}
	
	public void SetState( PLAYER_STATE _state )
	{
		state = _state;
	}
	
	public MOVE_STATE GetMoveState()
	{
		return moveState;
	}
	
	public BoxCollider2D GetMyCollider()
	{
		return myCollider;
	}
	
	public void SetGameMainManager( GameMainManager _manager )
	{
		gameMainManager = _manager;
	}
	
	public bool IsShowStayDialog()
	{
		return isShowStayDialog;
	}
	
	public void SetShowStayDialog( bool _flag )
	{
		isShowStayDialog = _flag;
	}
	
	void Awake()
	{
		Transform charaImageTransform = transform.Find( "CharaImage" );
		charaImage = charaImageTransform.GetComponent<SpriteRenderer>();
		playerAnimator = charaImageTransform.GetComponent<Animator>();
	}
	
	// Use this for initialization
	void Start()
	{
	}
	
	void OnApplicationPause( bool _pauseStatus )
	{
		// On pause it stores how much time was left; on resume it rebuilds the deadlines from now.
		// A 0.6 s cooldown left at pause is still 0.6 s after resume.
		if( _pauseStatus == true )
		{
			attackSpan = attackTime - System.DateTime.Now;
			waitSpan = waitTimer - System.DateTime.Now;			
		}
		else
		{
			attackTime = System.DateTime.Now.AddSeconds( attackSpan.TotalSeconds );
			waitTimer = System.DateTime.Now.AddSeconds( waitSpan.TotalSeconds );
		}
		
	}
	
	public void ProcessStop()
	{
		state = PLAYER_STATE.NONE;
	}
	public void RestartProcess()
	{
		state = PLAYER_STATE.WAIT;
	}
	// Update is called once per frame
	void Update()
	{
		// Runs the action step first and then the walk step, so a state change made here can start
		// or stop a walk in the same frame.
		switch( state )
		{
		case PLAYER_STATE.INIT:			Init();           break;
		case PLAYER_STATE.WAIT:         Wait();           break;
		case PLAYER_STATE.ATTACK:       Attack();         break;
		case PLAYER_STATE.SKILL_MOVE:   SkillMove();      break;
		case PLAYER_STATE.SKILL_ATTACK: SkillAttack();     break;
		case PLAYER_STATE.SKILL_MOVE_WAIT: SkillMoveWait(); break;
		case PLAYER_STATE.SPECAL_ATTACK: SpecialAttack();  break;
		case PLAYER_STATE.RETURN_WAIT:  ReturnWait();     break;
		}
		
		switch( moveState )
		{
		case MOVE_STATE.MOVE:        Move();   break;
		case MOVE_STATE.RETURN:      Return(); break;
		}
	}
	
	void Init()
	{
		// Needs a FadeManager object in the scene; it supplies the shared touch and sound
		// managers.
		GameObject obj = GameObject.Find( "FadeManager" );
		FadeManager fade = obj.GetComponent<FadeManager>();
		
		touchManager = fade.GetTouchManager();
		soundManager = fade.GetSoundManager();
		
		cameraIndex = touchManager.AddCamera( mainCamera );
		
		normalAttackSeIndex = soundManager.AddSE( normalAttackSe );
		skillAttackSeIndex = soundManager.AddSE( skillAttackSe );
		skillCriticalAttackSeIndex = soundManager.AddSE( skillCritecalAttackSe );
		elementAttackSeIndex = soundManager.AddSE( elementAttackSe );
		levelUpJingleIndex = soundManager.AddSE( levelUpJingle );
		
		comboChecker.SetPlayerManager( this );
		
		// Moving to WAIT after registration makes Init run once; later states assume touchManager
		// and soundManager exist.
		state = PLAYER_STATE.WAIT;
	}
	
	void Wait()
	{
		// Checks for stage progress only while a combo is running and scrolling has not already
		// been requested.
		if( comboChecker.GetState() != COMB_STATE.WAIT &&  isStartBGScroll == false )
		{
			CheckNext();
		}
		
		if( moveState == MOVE_STATE.NONE )
		{
			// Requests the scroll on every idle WAIT frame while the flag stays set.
			if( isStartBGScroll == true )
			{
				gameMainManager.StartBGScroll();
				isShowStayDialog = false;
			}
		}
		
		if( isShowStayDialog == true )
		{
			if( moveState == MOVE_STATE.NONE )
			{
				ResetSkillTarget();
				gameMainManager.StartStayDialog( CommonProcess.GetMaxHP() );
				isShowStayDialog = false;
			}
			// While the dialog is pending, targeting is skipped even if the character is still
			// walking.
			return;
		}
		
		CheckTarget();
	}
	
	bool CheckTarget()
	{
		// A normal attack commits to the first queued enemy and walks there: state stays WAIT with
		// moveState MOVE, and Move later switches to ATTACK. A skill attack goes through the dash
		// chain in CheckSkillTarget.
		if( swipHitCheck.GetAttackType() == ATTACK_TYPE.NORMAL )
		{
			if( skillTargetList.Count <= 0 )
			{
				return false;
			}
			
			EnemyData enemyData = skillTargetList[0].GetComponent<EnemyData>();
			if( enemyData != null )
			{
				target = enemyData;
				targetPos = SetTargetPos( target );
				// The queue is cleared here, so a normal attack hits only one enemy and ignores
				// any others that were marked.
				ResetSkillTarget();
				state = PLAYER_STATE.WAIT;
				moveState = MOVE_STATE.MOVE; 
				return true;
			}
			
			return false;
		}
		else
		{
			return CheckSkillTarget();
		}
	}
	
	bool CheckSkillTarget()
	{
		if( SetNextSkillTarget() == true )
		{
			// At zero HP an enemy with ID 1000 or more is not attacked, but true is still returned
			// so callers treat the input as handled.
			if( skillTargetList[0].GetID() >= 1000 && UserDataManager.GetHP() <= 0 )
			{
				return true;
			}
			
			target = skillTargetList[0];
			targetPos = SetTargetPos( target );
			state = PLAYER_STATE.SKILL_MOVE;
			
			return true;
		}
		
		return false;
	}
	
	public void SkillTargetAdd( EnemyData _enemy, ATTACK_TYPE _type )
	{
		// At zero HP, skill marks on enemies with ID 1000 or more are refused.
		if( UserDataManager.GetHP() <= 0 && _enemy.GetID() >= 1000 && _type == ATTACK_TYPE.SKILL )
		{
			return;
		}
		
		//ターゲットは重複して追加出来ないようにする。
		foreach( EnemyData enemy in skillTargetList )
		{
			if( enemy == _enemy )
			{
				return;
			}
		}
		
		skillTargetList.Add( _enemy );
	}
	
	Vector3 SetTargetPos( EnemyData _target )
	{
		Vector3 pos = Vector3.zero;
		
		//ターゲットは左右どっちに当たった方が近いか？
		BoxCollider2D targetCollider = _target.GetBoxCollider2d();  
		// Both candidate points sit on the collider's left or right edge, 0.5 nearer the camera in
		// z. For an enemy at x=2 with width 1 they are x=2.5 and x=1.5; a player at x=0 picks 1.5.
		Vector3 posRight = _target.transform.position + new Vector3( targetCollider.size.x/2.0f, 0, -0.5f );
		Vector3 posLeft = _target.transform.position  + new Vector3( -(targetCollider.size.x/2.0f), 0, -0.5f );
		float disRight = Vector3.Distance( posRight, transform.position );
		float disLeft = Vector3.Distance( posLeft, transform.position );
		
		if( disRight < disLeft )
		{
			pos = posRight;
		}
		else
		{
			pos = posLeft;
		}		
		
		return pos;
	}
	
	void Attack()
	{
		// Hitting an ENEMY_BAD shows its message and restores 5% of max HP instead of dealing
		// damage. Max HP 200 gives 10 before the recovery bonus, and the character waits 2 s
		// before heading home.
		if( target.GetEnemyType() == ENEMY_TYPE.ENEMY_BAD )
		{
			target.ShowMessage();
			float maxHP = CommonProcess.GetMaxHP();
			float recoveryHp = maxHP*0.05f;
			AddPlayerHp( Mathf.FloorToInt(recoveryHp), 1 );
			waitTimer = System.DateTime.Now.AddSeconds( 2 );
			state = PLAYER_STATE.RETURN_WAIT;
		
			return;
		}
		
		//ターゲットがいないか死んでたら戻る
		if( target.GetHP() <= 0 )
		{
			waitTimer = System.DateTime.Now.AddSeconds( 3 );
			state = PLAYER_STATE.RETURN_WAIT;
			return;
		}
		
		// A new tap or swipe target overrides the current fight.
		if( CheckTarget() == true )
		{
			return;
		}
		
		if( AttackCancel() == true )
		{
			return;
		}
		
		//攻撃のインターバルになっているか？
		TimeSpan span = attackTime - System.DateTime.Now;
		// The deadline comes from Move on arrival, so the first normal hit lands one interval
		// after reaching the enemy.
		if( span.TotalSeconds >= 0 )
		{
			return;
		}
		
		//ダメージを与える
		int damage = GetDamage( 
			UserDataManager.GetLV(),
			CommonProcess.GetPlayerPower(),
			target.GetLV(),
			false );
		
		// The item bonus is applied first and the critical doubling second: 10 with a 2.1 bonus
		// becomes 21, then 42 on a critical.
		bool isCritical = CheckCritical();
		damage = CheckDamageBonus( damage );
		if( isCritical == true )
		{
			damage = damage*2;
		}
		
		CreateDamageObject( damage, isCritical, true, string.Empty, target.popManager.transform );
		if( isCritical == true )
		{
			// Sound priority is critical, then element, then normal; only one plays per hit.
			flashObject.animation.Play("flash");
			soundManager.PlaySE( skillCriticalAttackSeIndex );
		}
		else if( GetElementAttackID() >= 0 )
		{
			soundManager.PlaySE( elementAttackSeIndex );
		}
		else
		{
			soundManager.PlaySE( normalAttackSeIndex );
		}
				
		target.AddHp( -damage );
		
		// Rewards are given only on the hit that takes HP to zero or below. Defeating a boss
		// clears every enemy through AllDeth.
		if( target.GetHP() <= 0 )
		{
			UserDataManager.AddKillCount( 1 );
			AddNowMoney( target.GetMoney() );
			
			if( AddExp( target.GetExp() ) == true )
			{
				StartLevelUp();
			}
			
			if( CommonProcess.IsBoss( target.GetID() ) == true )
			{
				enemyManager.AllDeth();
			}
		}
		
		comboChecker.AddCombo( 1 );
		
		// Sets the next hit one attackIntervalSecond later, which is 1 s.
		attackTime = System.DateTime.Now.AddSeconds( attackIntervalSecond );
	}
	
	bool AttackCancel()
	{
		// Only input handled by this object's camera can cancel.
		if( touchManager.IsUseCamera( cameraIndex ) == false )
		{
			return false;
		}
		
		InputData inputData = touchManager.GetInputData();
		if( inputData.phase != TouchPhase.Ended )
		{
			return false;
		}
		
		// A finished touch with no enemy in any tap slot counts as tapping empty ground, and that
		// cancels the attack.
		for( int i=0; i<inputData.tap.Length; ++i )
		{
			if( inputData.tap[i] != null )
			{
				return false;
			}
		}
		
		// Stops the walk immediately, unmarks every queued enemy and heads home after a 1 s wait.
		waitTimer = System.DateTime.Now.AddSeconds( 1 );
		state = PLAYER_STATE.RETURN_WAIT;
		moveState = MOVE_STATE.NONE;
		
		ResetSkillTarget();
		
		return true;
	}
	
	public void ResetSkillTarget()
	{
		foreach( EnemyData enemy in skillTargetList )
		{
			// Every queued enemy's scale is set back to 1 before the list is cleared.
			enemy.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
		}
		
		skillTargetList.Clear();
	}
	
	void SkillMove()
	{
		if( target == null )
		{
			waitTimer = System.DateTime.Now.AddSeconds( 0 );
			state = PLAYER_STATE.RETURN_WAIT;
			return;
		}
		
		// If HP reaches zero mid-chain, a target with ID 1000 or more ends the chain and the
		// character returns at once.
		if( UserDataManager.GetHP() <= 0 && target.GetID() >= 1000 )
		{
			if( skillTargetList.Count >= 1 )
			{
				skillTargetList.Clear();
			}
			waitTimer = System.DateTime.Now.AddSeconds( 0 );
			state = PLAYER_STATE.RETURN_WAIT;
			return;
		}
		
		Vector3 diff = target.transform.position - transform.position;
		
		// Rotation 180 about Y mirrors the sprite to face right; equal x keeps the current facing.
		if( diff.x > 0 )
		{
			charaImage.transform.rotation = Quaternion.Euler( 0, 180, 0 );
		}
		
		if( diff.x < 0 )
		{
			charaImage.transform.rotation = Quaternion.Euler( 0, 0, 0 );
		}
		
		// Distance is measured in x and y only, because targetPos carries a z offset the character
		// should not have to reach.
		Vector3 rightEnd = new Vector3( targetPos.x, targetPos.y, 0 );
		Vector3 leftEnd = new Vector3( transform.position.x, transform.position.y, 0 );
		float dis = Vector3.Distance( rightEnd, leftEnd );
		
		// On arrival it snaps exactly onto targetPos. The hit deadline is only 0.5 s ahead, so
		// SkillAttack's test of 1 s or more remaining already passes on its first frame.
		if( dis < 0.1f )
		{
			transform.position = targetPos;
			attackTime = System.DateTime.Now.AddSeconds( 0.5f );
			state = PLAYER_STATE.SKILL_ATTACK;
			moveState = MOVE_STATE.NONE;
			return;
		}
		
		// Leaves an after-image at each dash frame, placed slightly behind in z.
		AfterImage.Create( transform.position + new Vector3( 0, 0, 0.1f), transform.rotation, charaImage.sprite );
		Vector3 velocity = Vector3.zero;
		// Velocity starts at zero every frame, so each step depends only on the remaining
		// distance, the very short smoothing time and Time.deltaTime.
		transform.position = Vector3.SmoothDamp( transform.position, targetPos , ref velocity, 0.025f );
	}
	
	void SkillAttack()
	{
		bool isCritical = false;
		if( ( attackTime - System.DateTime.Now ).TotalSeconds >= 1 )
		{	
			return;
		}
		
		// An ENEMY_BAD still ends the chain step: it heals instead of hurting and does not add to
		// the combo.
		if( target.GetEnemyType() == ENEMY_TYPE.ENEMY_BAD )
		{
			target.ShowMessage();
			float maxHP = CommonProcess.GetMaxHP();
			float recoveryHp = maxHP*0.05f;
			AddPlayerHp( Mathf.FloorToInt(recoveryHp), 1 );
			
		}
		else
		{		
	
			//ダメージを与える
			int damage = GetDamage( 
				UserDataManager.GetLV(),
				CommonProcess.GetPlayerPower(),
				target.GetLV(),
				true );
			
			isCritical = CheckCritical();
			damage = CheckDamageBonus( damage );
			if( isCritical == true )
			{
				damage = damage*2;
			}
			CreateDamageObject( damage, isCritical, true, string.Empty, target.popManager.transform );
			AddPlayerHp( -GetPlayerDamage( UserDataManager.GetLV(), target.GetLV(), target.GetPower() ), 0 );
			if( isCritical == true )
			{
				flashObject.animation.Play("flash");
				soundManager.PlaySE( skillCriticalAttackSeIndex );
			}
			else if( GetElementAttackID() >= 0 )
			{
				soundManager.PlaySE( elementAttackSeIndex );
			}
			else
			{
				soundManager.PlaySE( skillAttackSeIndex );
			}
				
			target.AddHp( -damage );
			
			if( target.GetHP() <= 0 )
			{
				UserDataManager.AddKillCount( 1 );
				AddNowMoney( target.GetMoney() );
				
				if( AddExp( target.GetExp() ) == true )
				{
					StartLevelUp();
				}
				
				if( CommonProcess.IsBoss( target.GetID() ) == true )
				{
					enemyManager.AllDeth();
				}
			}
			
			comboChecker.AddCombo( 1 );
		}
	
		attackTime = System.DateTime.Now.AddSeconds( attackIntervalSecond );
	
		// Drops the enemy just hit so the next live entry becomes the head.
		if( skillTargetList.Count > 0 )
		{
			skillTargetList.RemoveAt( 0 );
		}
		
		if( SetNextSkillTarget() == true )
		{
			// After a critical the next dash waits 300 ms, otherwise 11 ms. SkillMoveWait starts
			// the dash once less than 10 ms remain.
			if( isCritical == true )
			{
				waitTimer = System.DateTime.Now.AddMilliseconds( 300 );
			}
			else
			{
				waitTimer = System.DateTime.Now.AddMilliseconds( 11 );
			}
			state = PLAYER_STATE.SKILL_MOVE_WAIT;
		}
		else
		{
			waitTimer = System.DateTime.Now.AddSeconds( 1 );
			// With no targets left, the character waits 1 s and then walks home.
			state = PLAYER_STATE.RETURN_WAIT;
		}
		
	}
	
	void SkillMoveWait()
	{
		if( ( waitTimer - System.DateTime.Now ).TotalMilliseconds >= 10 )
		{
			return;
		}
		
		state = PLAYER_STATE.SKILL_MOVE;
	}
	
	void CreateDamageObject( int _damage, bool _critical, bool _isEffect, string _format, Transform _parent )
	{
		//エフェクト
		if( _isEffect == true )
		{
			// An element item spawns three scattered copies of attackEffectList[id+1]; otherwise
			// one attackEffectList[0] is spawned. Slot index 0 is the plain hit and 1 onward are
			// elements.
			int elementAttackID = GetElementAttackID();
			if( elementAttackID >= 0 )
			{
				for( int i=0; i<3; ++i )
				{
					AttackEffect.CopySet( 
					 	attackEffectList[elementAttackID+1], 
						_parent,
						new Vector3( UnityEngine.Random.Range( -0.2f, 0.3f ), UnityEngine.Random.Range( -0.2f, 0.3f ), -1 ),
						charaImage.transform.rotation );					
				}
			}
			else
			{
				AttackEffect.CopySet( 
				 	attackEffectList[0], 
					_parent,
					new Vector3( 0, 0, -1 ),
					charaImage.transform.rotation );
			}
			
		}
		
		//ダメージ表示
		GameObject numObject = Instantiate( attackPoint.gameObject ) as GameObject;
		SpriteNumber num = numObject.GetComponent<SpriteNumber>();
		// The number hangs under an empty "Damage" holder so its offset and scale can vary while
		// the number's own transform stays fixed.
		GameObject damageObject = new GameObject();
		damageObject.name = "Damage";
		damageObject.transform.parent = _parent;
		
		if( _critical == true )
		{
			// A critical number is shown twice as large and one unit lower.
			damageObject.transform.localPosition = new Vector3( UnityEngine.Random.Range( 0, 0.3f ), -1.0f, -3 );
			damageObject.transform.localScale = new Vector3( 2.0f, 2.0f, 1.0f );
		}
		else
		{
			damageObject.transform.localPosition = new Vector3( UnityEngine.Random.Range( 0, 0.3f ), 0, -3 );
			damageObject.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
		}
		
		num.gameObject.SetActive( true );
		// An empty format keeps the prefab's default digit sprites.
		if( _format != string.Empty )
		{
			num.SetSpriteNameFormat( _format );
		}
		
		num.Set( _damage );
		num.transform.parent = damageObject.transform;
		num.transform.localPosition = Vector3.zero;
		num.transform.localScale = new Vector3( 1.0f, 1.0f, 0.0f );
		num.transform.localRotation = Quaternion.Euler( Vector3.zero );
		num.SetFadeAnima();
		
		//アタックポイントが大きい場合の演出
		if( _critical == true )
		{
			// A critical number also moves at half speed.
			numObject.animation[ "AttackPointMove" ].speed = 0.5f;
		}
			
	}	
	int GetElementAttackID()
	{
		// Reloads the slots first, then returns the first slot index of 10 or more minus 10; item
		// 12 gives 2. With none it returns -1.
		UserDataManager.LoadItemSlot();
		
		//----------------------------
		//属性攻撃アイテムが装備外されていないかチェック
		//----------------------------
		foreach( ItemSlotParam item in UserDataManager.itemSlotList )
		{
			int index = item.itemIndex - 10;
			if( index >= 0 )
			{
				return index;
			}     
		}
		
		return -1;
	}
	
	public void AddPlayerHp( int _add, float _zPos )
	{
		// The colour encodes the sign: green for healing, red for damage, black for zero. Bonus
		// and reduction are applied before both display and HP change, and the shown number is
		// always positive.
		string nameFormat = "Num_%d_black";
		if( _add > 0 )
		{
			nameFormat = "Num_%d_green";
			_add = CommonProcess.CheckRecoveryHpBonus( _add );
		}
		else if( _add < 0 )
		{
			nameFormat = "Num_%d_red";
			_add = CheckPlayerDamageSub( _add );
		}
		
		GameObject damageObject = Instantiate( attackPoint.gameObject ) as GameObject;
		SpriteNumber num = damageObject.GetComponent<SpriteNumber>();
		
		num.gameObject.SetActive( true );
		num.SetSpriteNameFormat( nameFormat );
		num.Set( _add >= 0 ? _add : -_add );
		
		UserDataManager.AddHP( _add );
		
		// Reaching zero HP drops all queued targets and requests the rest dialog, which Wait shows
		// once the character stands still.
		if( UserDataManager.GetHP() <= 0 )
		{
			skillTargetList.Clear();
			isShowStayDialog = true;
		}
		
		GameObject obj = new GameObject();
		obj.name = "PlayerDamage";
		// Placed one unit below the character; _zPos shifts depth, with 0 used for skill counter
		// damage and 1 for healing.
		obj.transform.position = transform.position - new Vector3(0, 1, _zPos );
		num.transform.parent = obj.transform;
		num.SetFadeAnima();
		
	}
	
	bool SetNextSkillTarget()
	{
		// Discards destroyed enemies at the head; Unity's overloaded equality makes destroyed
		// components compare equal to null. Returns false once the queue is empty.
		while( true )
		{
			if( skillTargetList.Count <= 0 )
			{
				return false;
			}
		
			if( skillTargetList[0] != null )
			{
				break;
			}
			
			skillTargetList.RemoveAt( 0 );
		}
		
		target = skillTargetList[0];
		targetPos = SetTargetPos( target );
		
		return true;
	}
	
	void SpecialAttack()
	{
	}
	
	void ReturnWait()
	{
		// At zero HP it goes home immediately, ignoring the timer and any new input.
		if( UserDataManager.GetHP() <= 0 )
		{
			target = null;
			targetPos = new Vector3( -2.5f, -2.9f, -2 );
			ResetSkillTarget();
			
			state = PLAYER_STATE.WAIT;
			moveState = MOVE_STATE.RETURN;
			return;
		}
		
		if( CheckTarget() == true )
		{
			return;
		}
		
		//待機時間が過ぎてないか？
		if( ( waitTimer - System.DateTime.Now ).TotalMilliseconds >= 100 )
		{
			return;
		}
	
		target =  null;		
		// Fixed home point that Return walks to.
		targetPos = new Vector3( -2.5f, -2.9f, -2 );
		ResetSkillTarget();

		state = PLAYER_STATE.WAIT;
		moveState = MOVE_STATE.RETURN;
		
	}
	
	bool CheckNext()
	{
		//Emeryがなくなったか？
		if( gameMainManager.GetState() != MAIN_STATE.MAIN )
		{
			return false;
		}
		
		//インタラプト状態になっていないか？
		if( interruptManager.GetState() != INTERRUPT_STATE.NONE )
		{
			return false;
		}
		
		//Emery制限数に達していないか？
		if( enemyManager.IsPopStop() == false )
		{
			return false;
		}

		//ミッション成功に必要な討伐数を満たしていないか？
		int currentKillCount = UserDataManager.GetNowMissionKillCount();
		string[] currentMission;
		CommonProcess.GetMissionData( UserDataManager.GetCurrentMissionID(),out currentMission );
		// The mission's required kill count is read as text from the mission table and parsed.
		int needKillCount = int.Parse( currentMission[(int)ENUM_MISSION_COLUMN.NEEDKILLCOUNT]);
		if( needKillCount <= currentKillCount )
		{
			isShowStayDialog = false;
			
			// A negative move position unlocks the picture-book entry for the current chart
			// position and then advances the chart by one.
			if( UserDataManager.GetMovePosition() < 0 )
			{
				UserDataManager.AddPictureBookReleaseFlag( UserDataManager.GetChartNowPosition() );
				UserDataManager.SetChartNowPosition( UserDataManager.GetChartNowPosition() + 1 );
			}
			
			gameMainManager.SetMissionClearInterrupt();
			return true;
		}
		
		Debug.Log( "isStartBGScroll true" );
		// When kills are still short, it asks for scrolling and pauses the combo so Wait stops
		// re-checking.
		isStartBGScroll = true;
		comboChecker.WaitCombo();
		
		//スクロールスタート等
		return false;
	}
	
	void Move()
	{
		if( AttackCancel() == true )
		{
			return;
		}
		
		Vector3 diff = target.transform.position - transform.position;
		
		if( diff.x > 0 )
		{
			charaImage.transform.rotation = Quaternion.Euler( 0, 180, 0 );
		}
		
		if( diff.x < 0 )
		{
			charaImage.transform.rotation = Quaternion.Euler( 0, 0, 0 );
		}
		
		Vector3 rightEnd = new Vector3( targetPos.x, targetPos.y, 0 );
		Vector3 leftEnd = new Vector3( transform.position.x, transform.position.y, 0 );
		float dis = Vector3.Distance( rightEnd, leftEnd );
		
		// Arrival also fixes the first hit one interval later; attacking begins only after the
		// walk ends.
		if( dis < 0.05f )
		{
			attackTime = System.DateTime.Now.AddSeconds( attackIntervalSecond );
			state = PLAYER_STATE.ATTACK;
			moveState = MOVE_STATE.NONE;
			return;
		}
		
		
		
		Vector3 velocity = Vector3.zero;
		transform.position = Vector3.SmoothDamp( transform.position, targetPos , ref velocity, 0.1f );
	}
	
	void Return()
	{
	
		Vector3 diff = targetPos - transform.position;
		
		if( diff.x > 0 )
		{
			charaImage.transform.rotation = Quaternion.Euler( 0, 180, 0 );
		}
		
		if( diff.x < 0 )
		{
			charaImage.transform.rotation = Quaternion.Euler( 0, 0, 0 );
		}
		
		
		Vector3 rightEnd = new Vector3( targetPos.x, targetPos.y, 0 );
		Vector3 leftEnd = new Vector3( transform.position.x, transform.position.y, 0 );
		float dis = Vector3.Distance( rightEnd, leftEnd );
		
		// At home it snaps exactly, faces right, drops leftover marks and goes idle, so Wait can
		// scroll or open the dialog.
		if( dis < 0.025f )
		{
			skillTargetList.Clear();
			transform.position = targetPos;
			charaImage.transform.rotation = Quaternion.Euler( 0, 180, 0 );
			moveState = MOVE_STATE.NONE;
			return;
		}
		
		
		
		Vector3 velocity = Vector3.zero;
		transform.position = Vector3.SmoothDamp( transform.position, targetPos , ref velocity, 0.1f );
	}
	
	public void WaitComboCheck()
	{
		comboChecker.WaitCombo();
	}
	
	public void RestartComboCheck()
	{
		// Clearing the flag lets Wait call CheckNext again once combos resume.
		isStartBGScroll = false;
		comboChecker.RestartCombo();
	}
	
	public void ResetComboCheck()
	{
		comboChecker.ResetComb();
	}
	
	void StartLevelUp()
	{
		GameObject obj = Instantiate( textLevelUp.gameObject ) as GameObject;
		obj.SetActive( true );

		GameObject p = new GameObject();
		p.name = "LevelUp";
		p.transform.position = transform.position;
		// The level-up text is parented under the camera, so it moves with the camera.
		p.transform.parent = mainCamera.transform;

		obj.transform.parent = p.transform;

		AttackEffect.CopySet(
			effectLevelUp.gameObject,
			mainCamera.transform, 
			transform.localPosition + new Vector3( 0, -1, -2 ),
			Quaternion.Euler( Vector3.zero ) );
	
		soundManager.PlaySE( levelUpJingleIndex );	
	}
	
	bool AddExp( int _exp )
	{
		ItemSlotParam[] slotList = UserDataManager.itemSlotList;
		float add = _exp;
		
		// Each slot holding item 4 multiplies by 1.5, so two slots give 2.25. 10 exp with one slot
		// becomes 15. The result of UserDataManager.AddExp is what callers use to decide whether
		// to show a level-up.
		for( int i=0; i<slotList.Length; ++i )
		{
			if( slotList[i].itemIndex == 4 )
			{
				add = add*1.5f;
			}
		}
		return UserDataManager.AddExp( Mathf.FloorToInt( add ) );
	}
	
	
	void AddNowMoney( int _money	 )
	{
		ItemSlotParam[] slotList = UserDataManager.itemSlotList;
		float add = _money;

		// Each slot holding item 3 multiplies by 1.2; 25 money with one slot becomes 30 after
		// flooring.
		for( int i=0; i<slotList.Length; ++i )
		{
			if( slotList[i].itemIndex == 3 )
			{
				add = add*1.2f;
			}
		}
			
		UserDataManager.AddNowMoney( Mathf.FloorToInt( add ) );
	}
	
	int GetDamage( int _playerLv, int _playerPower, int _enemyLv, bool _isSkill )
	{
		float power = _playerPower;
		float sub = _playerLv - _enemyLv;
		float damage = 0;
		// The cap grows 3% of power per level of advantage. Power 100 at level 10 against level 5
		// gives 115, the roll is 80.5 to 115, and a normal hit divides it by 11 to about 7 to 10.
		// A large level deficit makes the cap negative, and the result then drops to the minimum
		// of 1.
		float limit = sub*0.03f*power + power;
		damage = UnityEngine.Random.Range( limit*0.7f, limit );
		if( _isSkill == false )
		{
			damage = damage/11.0f;
		}
		
		if( damage < 1 )
		{
			damage = 1;
		}
		
		return Mathf.FloorToInt( damage );
	}
	
	int GetPlayerDamage( int _playerLv, int _enemyLv, int _enemyPower )
	{
		float power = _enemyPower;
		float sub = _enemyLv - _playerLv;
		
		float damage = 0;
		
		// The mirror image for damage taken: levels are compared from the enemy's side, and the
		// roll covers 50% to 100% of the cap.
		float limit = sub*0.03f*power + power;
		damage = UnityEngine.Random.Range( limit*0.5f, limit );
		
		if( damage < 1 )
		{
			damage = 1;
		}
		
		return Mathf.FloorToInt( damage );
	}
	
	int CheckDamageBonus( int _damage )
	{
		ItemSlotParam[] slotList = UserDataManager.itemSlotList;
		float damage = _damage;
		// Bonuses add rather than multiply: items 5 and 7 give 1 + 0.3 + 0.8 = 2.1. Each slot with
		// index 10 to 14 adds 0.5, and the POWERUP cheat adds 1.0.
		float bonus = 1.0f;
		for( int i=0; i<slotList.Length; ++i )
		{
			if( slotList[i].itemIndex == 5 )
			{
				bonus += 0.3f;
			}
			else if( slotList[i].itemIndex == 6 )
			{
				bonus += 0.5f;
			}
			else if( slotList[i].itemIndex == 7 )
			{
				bonus += 0.8f;
			}
			else if( slotList[i].itemIndex >= 10 
				&& slotList[i].itemIndex <= 14 )
			{
				bonus+= 0.5f;
			}
		}
			
		if( UserDataManager.GetCheat( (int)ENUM_CHEAT.POWERUP ) == true )
		{
			bonus += 1.0f;
		}
		
		damage *= bonus;
			
		return Mathf.FloorToInt( damage );
	}
	
	bool CheckCritical()
	{
		//-------------------------------------------------
		// クリティカル確立10%
		//-------------------------------------------------
		int rnd = UnityEngine.Random.Range( 0, 100 );
		float percent = 10;
		float bonus = 1.0f;
		
		ItemSlotParam[] slotList = UserDataManager.itemSlotList;
		for( int i=0; i<slotList.Length; ++i )
		{
			if( slotList[i].itemIndex == 9 )
			{
				bonus += 0.5f;
			}
			else if( slotList[i].itemIndex >= 10
				&& slotList[i].itemIndex <= 14 )
			{
				bonus += 0.3f;
			}
		}
		
		// The bonus scales the base chance. Items 9 and 11 give 1.8, so 18; rnd is 0 to 99 and
		// passes when it is below percent, so with no items the rolls 0 through 9 pass.
		percent = percent*bonus;
		
		if( rnd < percent )
		{
			return true;
		}
		
		return false;
	}
	
	int CheckPlayerDamageSub( int _damage )
	{
		if( _damage >= 0 )
		{
			return _damage;
		}
		
		// Each slot with item 8 halves the damage, and at least 1 damage always gets through.
		// Flooring rounds a negative toward more damage, so -7 with one item becomes -3.5 and then
		// -4.
		float damage = _damage;
				
		foreach( ItemSlotParam item in UserDataManager.itemSlotList )
		{
			if( item.itemIndex == 8 )
			{
				damage = damage*0.5f;
			}
		}
		
		if( damage > -1 )
		{
			damage = -1;
		}
		
		return Mathf.FloorToInt( damage );
	}
	public void ChangePlayerTexture( int _id )
	{
		//テクスチャ変更
		string id = _id.ToString();
		// IDs are padded to two digits, so 7 loads player_07 and 12 loads player_12.
		if( _id < 10 )
		{
			id = "0" + _id.ToString();
		}
		Sprite[] sprites = Resources.LoadAll<Sprite>( "Textures/PlayerTexture/player_" + id );
		charaImage.sprite = sprites[0];
		
		//アニメーション変更
		RuntimeAnimatorController pAnimator = ( RuntimeAnimatorController )Resources.Load( "Animation/PlayerAnima/player_" + id, typeof( RuntimeAnimatorController ) );
		// If the animator is missing, the new sprite stays in place but the old animator is kept.
		if( pAnimator == null )
		{
			Debug.Log( "RuntimeAnimatorController null ; player_0" + _id );
			return;
		}
		playerAnimator.runtimeAnimatorController = pAnimator;
	}

}
