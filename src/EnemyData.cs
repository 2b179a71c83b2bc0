using UnityEngine;

public class EnemyData : MonoBehaviour {

	//現在の状態
	[SerializeField]
	private ENEMY_STATE state;

	//エネミータイプ
	[SerializeField]
	private ENEMY_TYPE enemyType;

	//ポップマネージャー
	public PoPManager popManager;

	//エネミーのid
	[SerializeField]
	private int id = -1;

	//エネミーの名前
	[SerializeField]
	private string enemyName = string.Empty;

	//エネミーのレベル
	[SerializeField]
	private int lv = 1;

	//エネミーの最大体力
	[SerializeField]
	private int maxHp = 0;

	//エネミーの現在体力
	private int hp = 10;

	//パワー
	[SerializeField]
	private int power = 0;

	//獲得経験値
	[SerializeField]
	private int getExp = 0;

	//獲得マネー
	[SerializeField]
	private int getMoney = 0;

	//登場時のメッセージリスト
	private string[] messageList;


	//スプライトレンダー
	private SpriteRenderer spriteRenderer;

	//ボックスコライダー
	private BoxCollider2D boxCollider;

	//タッチマネージャー
	public TouchManager touchManager;
	public int cameraIndex = -1;

	//エネミーのアニメーター
	private Animator animator;

	//メッセージ表示中
	private bool isShowMessage = false;




	/// <summary>
	/// エネミーのタイプを返す
	/// </summary>
	/// <returns>The trainer type.</returns>
	public ENEMY_TYPE GetEnemyType()
	{
		//タイプを返す
		return enemyType;
	}

	/// <summary>
	/// エネミーのIDを返す
	/// </summary>
	/// <returns>The ID.</returns>
	public int GetID()
	{
		//IDを返す
		return id;
	}

	/// <summary>
	/// エネミーの名前を返す
	/// </summary>
	/// <returns>The name.</returns>
	public string GetName()
	{
		//名前を返す
		return enemyName;
	}

	/// <summary>
	/// エネミーのレベルを返す
	/// </summary>
	/// <returns>The level.</returns>
	public int GetLV()
	{
		//レベルを返す
		return lv;
	}

	/// <summary>
	/// エネミーの最大体力を返す
	/// </summary>
	/// <returns>The max hp.</returns>
	public int GetMaxHP()
	{
		return maxHp;
	}

	/// <summary>
	/// エネミーのパワーを返す
	/// </summary>
	/// <returns>The power.</returns>
	public int GetPower()
	{
		return power;
	}

	/// <summary>
	/// 敵からの獲得経験値を取得
	/// </summary>
	/// <returns>The exp.</returns>
	public int GetExp()
	{
		return getExp;
	}

	/// <summary>
	/// 敵からの獲得マネーを返す
	/// </summary>
	/// <returns>The money.</returns>
	public int GetMoney()
	{
		return getMoney;
	}

	/// <summary>
	/// エネミーの体力を返す
	/// </summary>
	public int GetHP()
	{
		if(hp < 0)
		{
			return 0;
		}

		return hp;
	}

	/// <summary>
	/// HPをセットする
	/// </summary>
	public void SetHp(int _hp)
	{
		hp = _hp;
	}

	/// <summary>
	/// メッセージを表示しているか
	/// </summary>
	public bool IsShowMessage()
	{
		return isShowMessage;
	}


	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	private void Awake()
	{
		//他のスクリプトの取得
		spriteRenderer = GetComponent<SpriteRenderer>();
		boxCollider = GetComponent<BoxCollider2D>();
		animator = GetComponent<Animator> ();
	}



	// Use this for initialization
	private void Start ()
	{
		switch(state)
		{
			case ENEMY_STATE.POP:
			{
				return;
			}
		}
	}

	// Update is called once per frame
	private void Update () 
	{}

	/// <summary>
	/// スプライト読み込み(indexは数値D))
	/// </summary>
	public void SetSprite(int _index)
	{
		//入る文字列
		string inStr = "chara_" + _index;

		//変更するインデックスが10未満なら
		if(_index < 10)
		{
			//文字列を入れ替える
			inStr = "chara_0" + _index;
		}


		//スプライトセット
		SetSprite(inStr);
	}



	/// <summary>
	/// スプライト読み込み
	/// </summary>
	public void SetSprite(string _fileName)
	{

		//スプライトこリストを取得
		Sprite[] sprites = Resources.LoadAll<Sprite>( "EnemyImage/" + _fileName );


		//スプライトを変更
		spriteRenderer.sprite = sprites[0];
	}



	/// <summary>
	/// ボックスコライダーを取得
	/// </summary>
	/// <returns>The box collider2d.</returns>
	public BoxCollider2D GetBoxCollider2d()
	{
		//自身がnullならnullを返す
		if(gameObject == null)
		{
			return null;
		}
		//コンポーネントがnullなら
		if(boxCollider == null)
		{
			//ボックスコライダーを取得
			boxCollider = gameObject.AddComponent<BoxCollider2D>();

			//トリガーをオンに
			boxCollider.isTrigger = true;
		}

		return boxCollider;
	}


	/// <summary>
	/// 登場アニメが終了したことを通知
	/// </summary>
	public void PopAnimaEnd()
	{
		//タッチ判定を入れる
		touchManager.AddCollider2d(cameraIndex, GetBoxCollider2d());

		//タッチ判定を入れる
		GetBoxCollider2d();

		RuntimeAnimatorController animeController = Resources.Load( "Animation/CharaAnima/" + spriteRenderer.sprite.name, typeof(RuntimeAnimatorController) ) as RuntimeAnimatorController;
		if(animeController == null)
		{
			print("RuntimeAnimatorController null ; " + spriteRenderer.sprite.name);
			return;
		}
		
		animator.runtimeAnimatorController = animeController;
	}

	
	/// <summary>
	///アニメーションが終了したら呼ばれる
	/// </summary>
	public void AnimaEnd()
	{
		//自身を削除
		Destroy(gameObject);
	}

	/// <summary>
	/// HPが渡された値分増加
	/// </summary>
	public void AddHp(int _add)
	{
		//HPに足す
		hp += _add;

		//エネミーが死んだら
		if(hp <= 0)
		{
			Death();
		}
	}




	/// <summary>
	///エネミーが死んだら呼ばれる
	/// </summary>
	public void Death()
	{
		//nullなら処理を行わない
		if(this == null)
		{
			return;
		}


		//現在のミッションにトレーナー撃破数を加算
		if( id < 3000 )
		{
			UserDataManager.AddNowMissionKillCount();
		}


		//クエストの目標数にエネミー討伐数を加算
		UserDataManager.AddQuestTargetNum( GetID() );


		//アニメを削除
		Destroy(animator);


		//ポップマネージャーにエネミー削除を伝える
		popManager.RemoveEnemyData();

		//コライダー削除
		touchManager.RemoveCollider(GetBoxCollider2d());

		//判定を消す
		boxCollider.enabled = false;


		//遺棄されて無かったら
		if(this != null)
		{
			animation.Play("enemy_deth");
		}
	}

	/// <summary>
	///エネミーの削除
	/// </summary>
	public void Remove(bool _isCount)
	{
		//撃破数を加算
		if(_isCount)
		{
			UserDataManager.AddNowMissionKillCount();
		}


		//アニメを削除
		Destroy(animator);


		//ポップマネージャーにエネミー削除を伝える
		popManager.RemoveEnemyData();

		//コライダー削除
		touchManager.RemoveCollider(GetBoxCollider2d());

		//判定を消す
		boxCollider.enabled = false;


		//遺棄されて無かったら
		if(this != null)
		{
			animation.Play("enemy_deth");
		}
	}



	/// <summary>
	/// エネミーのデータを取得。出来たらtrue
	/// </summary>
	public bool GetEnemyData(int _index)
	{
		//parson
		TextAsset param_text = Resources.Load("DATA/en_data") as TextAsset;


		//取得した文字列を改行で分ける
		string[] param_line = param_text.text.Split("\n"[0]);

		//配列の回数分繰り返す
		for(int i = 0; i < param_line.Length; i++)
		{

			//もしも文字列がeofだったら
			if(param_line[i] == "eof")
			{
				break;
			}


			//文字列を「,」で分ける
			string[] param_str = param_line[i].Split(","[0]);

			//渡されたインデックスに一致しなければ
			if(int.Parse(param_str[ParamConst.ENEMY_PARAM_NO]) != _index)
			{
				//continue
				continue;
			}

			id = int.Parse(param_str[ParamConst.ENEMY_PARAM_NO]);
			enemyName = param_str[ParamConst.ENEMY_PARAM_NAME];
			lv = int.Parse(param_str[ParamConst.ENEMY_PARAM_LV]);
			maxHp = int.Parse(param_str[ParamConst.ENEMY_PARAM_MAX_HP]);
			hp = maxHp;
			power = int.Parse(param_str[ParamConst.ENEMY_PARAM_POWER]);
			getMoney = int.Parse(param_str[ParamConst.ENEMY_PARAM_GET_MONEY]);
			getExp = int.Parse(param_str[ParamConst.ENEMY_PARAM_GET_EXP]);

			//メッセージのソートに移動
			GetMessage(param_str[ParamConst.ENEMY_PARAM_MESSAGE_TYPE]);


			//画像データ
			SetSprite(param_str[ParamConst.ENEMY_PARAM_FILE_NAME]);

			//サイズデータ
			float size = float.Parse(param_str[ParamConst.ENEMY_PARAM_SCALE]);

			//親のスケールをサイズ分変更
			transform.parent.localScale = new Vector3(size, size, 1.0f);


			//タイプによってセット
			if(id < 1000)
			{
				enemyType = ENEMY_TYPE.HUMAN;
			}
			else
			{
				enemyType = ENEMY_TYPE.ENEMY;
			}


			return true;
		}

		return false;
	}


	/// <summary>
	/// エネミーのメッセージを取得
	/// </summary>
	private void GetMessage(string _message)
	{
		//parson
		TextAsset param_text = Resources.Load("DATA/message") as TextAsset;


		//取得した文字列を改行で分ける
		string[] param_line = param_text.text.Split("\n"[0]);

		//配列の回数分繰り返す
		for(int i = 0; i < param_line.Length; i++)
		{
			//文字列を「,」で分ける
			string[] param_str = param_line[i].Split(","[0]);

			//渡されたインデックスに一致しなければ
			if(param_str[ParamConst.MESSAGE_PARAM_NO] != id.ToString())
			{
				//continue
				continue;
			}

			//リストを作成
			messageList = new string[5];

			for(int j = 0; j < messageList.Length; j++)
			{
				messageList[j] = CommonProcess.ConvertNewLine(param_str[ParamConst.MESSAGE_PARAM_MESSAGE_1 + j]);
			}

			break;
		}
	}



	/// <summary>
	/// 敵IDを渡して、エネミーを取得
	/// </summary>
	/// <returns>The popup object.</returns>
	/// <param name="_enemyID">The enemy I.</param>
	public static EnemyData CreateFromEnemyID
	(
		int _enemyID,
		PoPManager _manager,
		Transform _parent,
		Vector3 _localPos,
		int _layer,
		TouchManager _touch,
		int _cameraIndex
	)
	{
		//エネミープレハブの読み込み
		GameObject objPrefab = Instantiate(Resources.Load ("Prefabs/enemy")) as GameObject;
		EnemyData data = objPrefab.GetComponent<EnemyData>();

		//読み込み失敗
		if(data == null)
		{
			Debug.LogError("Enemy Prefab Error : " + _enemyID);
			return null;
		}


		//popも渡す
		data.popManager = _manager;

		//親と位置を指定して、データを取得
		data.transform.parent = _parent;


		//指定位置に表示
		data.transform.localPosition = _localPos;

		//レイヤー変更
		data.gameObject.layer = _layer;

		//タッチマネージャー変更
		data.touchManager = _touch;
		data.cameraIndex = _cameraIndex;


		//バトラーデータを取得
		if( !data.GetEnemyData(_enemyID) )
		{
			//削除して失敗の意味でnullを返す
			Debug.LogError("GetEnemyData Error : " + _enemyID);
			Destroy(objPrefab);
			return null;
		}


		//エネミーを返す
		return data;
	}




	/// <summary>
	/// 敵ミッションIDを渡して、エネミーを取得
	/// </summary>
	/// <returns>The popup object.</returns>
	/// <param name="_missionID">Mission I.</param>
	public static EnemyData CreateFromMissionID
	(
		int _missionID,
		PoPManager _manager,
		Transform _parent,
		Vector3 _localPos,
		int _layer,
		TouchManager _touch,
		int _cameraIndex
	)
	{
		//ミッションから出現させる敵IDを取得
		int enemyID = CommonProcess.GetPopEnemyID(_missionID);

		//-1なら
		if(enemyID < 0)
		{
			//nullを返す
			return null;
		}

		return CreateFromEnemyID(enemyID, _manager, _parent, _localPos, _layer, _touch, _cameraIndex);
	}




	/// <summary>
	/// ポップ時のメッセージをランダムに返す
	/// </summary>
	/// <returns>The random message.</returns>
	public string GetRandomMessage()
	{
		//nullか0以下なら処理を行わない
		if(messageList == null || messageList.Length <= 0)
		{
			return string.Empty;
		}

		//ランダム
		int num = Random.Range(0, messageList.Length);

		return messageList[num];
	}


	/// <summary>
	/// メッセージの表示
	/// </summary>
	public void ShowMessage()
	{
		//VSならメッセージを出さない
		if( popManager.GetPopWindowType() == WINDOW_TYPE.VS )
		{
			return;
		}

		//人でなければメッセージを出さない
		if(id >= 1000)
		{
			return;
		}

		//メッセージをPopmanagerにセット。する場合だけ動かす
		if(!popManager.SetMessage())
		{
			//セットしない
			return;
		}


		isShowMessage = true;


		popManager.animation["enemy_popwindow"].speed = 1.0f;
		popManager.animation["enemy_popwindow"].time = 0;
		popManager.animation.Play("enemy_popwindow"); // 再生
	}


	/// <summary>
	/// メッセージを閉じる
	/// </summary>
	public void CloseMessage()
	{
		popManager.animation["enemy_popwindow"].speed = -1.0f;
		popManager.animation["enemy_popwindow"].time = popManager.animation["enemy_popwindow"].length;
		popManager.animation.Play("enemy_popwindow"); // 再生
	}
}
