using System;
using UnityEngine;


public class PopWindow : MonoBehaviour 
{
	// テキスト
	[SerializeField]
	private TextMesh			message;
	[SerializeField]
	private TextMesh			enemyName;
	[SerializeField]
	private TextMesh			enemyHp;

	// メッセージ終了時間
	private DateTime messageEndTime;

	// ウィンドウタイプ
	[SerializeField]
	private WINDOW_TYPE			windowType = WINDOW_TYPE.CLOSE;
	// 現在表示している敵
	[SerializeField]
	private EnemyData			enemyData	= null;

	/// <summary>
	/// ウィンドウタイプの取得.
	/// </summary>
	public WINDOW_TYPE GetWindowType()
	{
		return windowType;
	}

	/// <summary>
	/// 現在表示する敵の情報.
	/// </summary>
	public void SetEnemyData( EnemyData _enemy )
	{
		enemyData = _enemy;
	}

	/// <summary>
	/// Raises the awake event.
	/// </summary>
	void Awake()
	{
		// Get Node Instance.
		Transform child;

		// message
		child = transform.Find("Message");
		message = child.GetComponent<TextMesh>();
		
		// name
		child = transform.Find("Name");
		enemyName = child.GetComponent<TextMesh>();
		
		// hp
		child = transform.Find("HP");
		enemyHp = child.GetComponent<TextMesh>();
	}

	// Use this for initialization
	void Start() 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// NONE
		if( windowType == WINDOW_TYPE.CLOSE )
		{
			return;
		}
		
		// None
		if( enemyData == null )
		{
			return;
		}
		
		// メッセージの表示.
		switch( windowType )
		{		
		case WINDOW_TYPE.MESSAGE:
			// 表示終了.
			if( ( messageEndTime - DateTime.Now ).TotalSeconds < 0 )
			{
				// 敵のメッセージ終了.
				enemyData.CloseMessage();
				enemyData = null;
			}
			break;
		default:
			// ステータス情報.
			SetStatus();
			break;
		}
	}

	/* Public Method. */
	//****************************************
	// メッセージの表示.
	//****************************************
	/// <summary>
	/// <description>
	/// 現在の敵データからランダムなメッセージを表示する.
	/// 表示は一定時間で終了する.
	/// </description>
	/// </summary>
	public bool SetMessage()
	{
		// 敵情報が設定されていなければ失敗.
		if( enemyData == null )
		{
			return false;
		}
		
		// 状態変更.
		windowType = WINDOW_TYPE.MESSAGE;
		
		// メッセージ表示.
		message.gameObject.SetActive(true);
		message.text = enemyData.GetRandomMessage();
		
		// 名前と体力非表示.
		enemyName.gameObject.SetActive(false);
		enemyHp.gameObject.SetActive(false);
		
		// メッセージ表示終了の時間を設定(3秒後).
		messageEndTime = DateTime.Now.AddSeconds(3.0f);

		return true;
	}

	// ステータス情報表示.
	/// <summary>
	/// <description>
	/// 現在選択している敵のステータス情報を表示する.
	///</description>
	/// </summary>
	public bool SetStatus()
	{
		// 敵情報が設定されていなければ失敗	.
		if( enemyData == null )
		{
			return false;
		}
		
		// 状態変更.
		windowType = WINDOW_TYPE.STATUS;
		
		// 名前と体力表示.
		enemyName.gameObject.SetActive(true);
		enemyName.text = enemyData.GetName();
		enemyHp.gameObject.SetActive(true);
		enemyHp.text = enemyData.GetHP()+" / "+enemyData.GetMaxHP();
		
		// メッセージ非表示.
		message.gameObject.SetActive(false);

		return true;
	}
	
	// ウィンドウを閉じる.
	/// <summary>
	/// <description>
	/// ウィンドウを閉じる.
	/// </description>
	/// </summary>
	public void CloseWindow()
	{
		windowType = WINDOW_TYPE.CLOSE;
	}
}
