using UnityEngine;

public class HpRecoveryTime : MonoBehaviour {

	//自動回復時間の識別
	private const int INDEX_HOUR = 0;
	private const int INDEX_MINUTE = 1;
	private const int INDEX_SECOND = 2;

	//数字オブジェクトの親オブジェクト
	private GameObject timeParentObject;

	//時間のリスト
	private SpriteNumber[] timeList;

	//表示しているか
	private bool isView = true;



	/// <summary>
	/// 表示してるか
	/// </summary>
	public bool IsView()
	{
		return isView;
	}

	/// <summary>
	/// 表示を設定
	/// </summary>
	/// <param name="_flag">If set to <c>true</c> _flag.</param>
	public void SetView(bool _flag)
	{
		//フラグをセット
		isView = _flag;

		//非表示が指定されたら
		if(!isView)
		{
			//時間を非表示
			timeParentObject.SetActive(false);
		}
	}



	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	void Awake()
	{
		timeParentObject = transform.Find("text_recavery").gameObject;

		//時間の数字リストを取得
		timeList = new SpriteNumber[3];
		Transform findObj = timeParentObject.transform.Find("Hour");
		timeList[INDEX_HOUR] = findObj.GetComponent<SpriteNumber>();

		findObj = timeParentObject.transform.Find("Minute");
		timeList[INDEX_MINUTE] = findObj.GetComponent<SpriteNumber>();

		findObj = timeParentObject.transform.Find("Second");
		timeList[INDEX_SECOND] = findObj.GetComponent<SpriteNumber>();
	}



	// Use this for initialization
	void Start ()
	{}



	// Update is called once per frame
	void Update() 
	{
		SetTime();
	}



	/// <summary>
	/// 回復時刻から現在の時間を引いて、残り時間を表示する
	/// </summary>
	public void SetTime()
	{
		//表示状態でないなら自身の処理を行わない
		if(!isView)
		{
			return;
		}


		//回復時刻を取得
		System.DateTime recoveryTime = UserDataManager.GetRecoveryTime();


		//差分を取る(引き算しかないので、逆にして取ります)
		System.TimeSpan diff = recoveryTime - System.DateTime.Now;



		//HPの差分を取る
		int maxHp = CommonProcess.GetMaxHP();
		int nowHp = UserDataManager.GetHP();
		int hpDiff = maxHp - nowHp;



		//HPの差分が0なら表示を消して処理を行わない
		if(hpDiff == 0)
		{
			timeParentObject.SetActive(false);
			return;
		}
		//0でなければ表示
		else
		{
			timeParentObject.SetActive(true);
		}



		//現在回復の秒数を特定
		//現在の回復量をアイテムレベルに合わせて増強した物を取得
		int recoveryValue = CommonProcess.CheckRecoveryHpBonus(ParamConst.HP_RECOVERY_NUM);
		
		//HPの増強が完了するまでの時間を秒数で取得
		hpDiff = (hpDiff - 1) / recoveryValue * CommonProcess.GetHpRecoveryTime();



		//差分に十秒以下があるから、1秒足してからタイムスパンコンストラクタに入れよう
		System.TimeSpan timespan = diff.Add(System.TimeSpan.FromSeconds( hpDiff + 1 ));



		//時間表示を更新
		timeList[INDEX_HOUR].Set( timespan.Hours );
		timeList[INDEX_MINUTE].Set( timespan.Minutes );
		timeList[INDEX_SECOND].Set( timespan.Seconds );
	}
}
