/*
 * Holds one quest list entry and fills it from a row of text fields and a row of save fields.
 * SetQuestData finds the child TextMeshes and icons, then parses the row. Index 0 is the index, 1
 * the title, 2 the reward text, 3 the target id, 4 the goal count, 5 the reward type, 6 the reward
 * count, 7 the content, 8 the terms and 9 the hint. The save row gives clear at 1, reward taken at
 * 2 and progress at 3. Both rows must be long enough and hold parseable numbers and booleans, or
 * int.Parse or bool.Parse throws. Until SetQuestData runs, the ids stay -1.
 */
using UnityEngine;

public class QuestItem : MonoBehaviour
{
		
	// クエストインデックス
	[SerializeField]
	private int questIndex = -1;
	
	// 対象ID.
	[SerializeField]
	private int targetId = -1;
	
	// 報酬の種類.
	[SerializeField]
	private int rewardType = -1;
	
	// 報酬の数.
	[SerializeField]
	private int rewardNum = 0;
	
	// クエストのタイトル.
	private TextMesh questTitle;
	
	// 報酬の記述.
	private TextMesh questReward;
	
	// 対象の数(現在/成功数).
	private TextMesh questTargetNum;
	
	// 達成済みアイコン.
	private GameObject iconClear;
	
	// 報酬受取済みアイコン.
	private GameObject iconReward;
	
	// クエストタイトルテキスト
	// @インスペクターに表示しない
	private string titleText = string.Empty;
	
	// クエスト条件テキスト
	// @インスペクターに表示しない
	private string termsText = string.Empty;
	
	// クエスト内容テキスト
	// @インスペクターに表示しない
	private string contentText = string.Empty;
	
	// クエストヒントテキスト
	// @インスペクターに表示しない
	private string hintText = string.Empty;
	
	// クエストをクリアしたかどうか.
	private bool isClear = false;
	
	// 報酬を受け取ったかどうか.
	private bool isGetReward = false;
	
	// クエストインデックスを返す.
	public int GetQuestIndex()
	{
		return questIndex;
	}
	
	// 対象IDを返す.
	public int GetTargetID()
	{
		return targetId;
	}
	
	// 報酬の種類を返す.
	public int GetRewardType()
	{
		return rewardType;
	}
	
	// 報酬の数を返す.
	public int GetRewardNum()
	{
		return rewardNum;
	}
	
	// クエストをクリアしたかを返す.
	public bool IsClear()
	{
		return isClear;
	}

	// 報酬を受け取ったかを返す.
	public bool IsGetReward()
	{
		return isGetReward;
	}

	// 報酬受け取りフラグを立てる.
	public void SetReward()
	{
		// Only the flag changes here; the received icon is updated only by a later
		// SetQuestItemParam call.
		isGetReward = true;
	}

	/// <summary>
	/// Raises the awake event.
	/// </summary>
	void Awake()
	{		
	}

	// Use this for initialization.
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	// クエスト情報のセット.
	public void SetQuestData (string[] _params, string[] _saveParam)
	{		
		// Get Node Instance.
		Transform child;
		// タイトル
		child = transform.Find ("QuestTitle");
		// Children are looked up here rather than in Awake, so SetQuestItemParam depends on this
		// method having run once to find the icons it toggles.
		questTitle = child.GetComponent<TextMesh> ();
		// 報酬
		child = transform.Find ("QuestReward");
		questReward = child.GetComponent<TextMesh> ();
		// 進行度
		child = transform.Find ("QuestTargetNum");
		// This text is built from save field 3 and text field 4, so progress 2 with a goal of 5
		// reads "2/5".
		questTargetNum = child.GetComponent<TextMesh> ();
		// 達成済みアイコン
		child = transform.Find ("iconClaer");
		iconClear = child.gameObject;
		// 報酬受取済みアイコン
		child = transform.Find ("iconReceipt");
		// The TextMesh title shows the raw field, while the stored title, terms, hint and content
		// texts go through CommonProcess.ConvertNewLine.
		iconReward = child.gameObject;
		
		// インデックス
		questIndex = int.Parse (_params [ParamConst.QUEST_PARAM_NO]);
		// 対象ID
		targetId = int.Parse (_params [ParamConst.QUEST_PARAM_TARGET]);
		// 報酬の種類
		rewardType = int.Parse (_params [ParamConst.QUEST_PARAM_REWARD_TYPE]);
		// 報酬の数
		rewardNum = int.Parse (_params [ParamConst.QUEST_PARAM_REWARD_NUM]);
		
		// UIのテキスト設定.
		// 名前
		questTitle.text = _params [ParamConst.QUEST_PARAM_TITLE];
		// 報酬
		questReward.text = _params [ParamConst.QUEST_PARAM_REWARD_TEXT];
		// 進行度
		questTargetNum.text = _saveParam [SaveParamConst.QUEST_ITEM_PARAM_TARGET_NUM] + "/" + _params [ParamConst.QUEST_PARAM_NUM];		
		
		// テキスト設定.
		// 名前
		titleText = CommonProcess.ConvertNewLine (_params [ParamConst.QUEST_PARAM_TITLE]);
		// 条件
		termsText = CommonProcess.ConvertNewLine (_params [ParamConst.QUEST_PARAM_TARGET_TEXT]);
		// ヒント
		hintText = CommonProcess.ConvertNewLine (_params [ParamConst.QUEST_PARAM_HINT]);
		// 内容
		contentText = CommonProcess.ConvertNewLine (_params [ParamConst.QUEST_PARAM_TEXT]);
		
		// 保存情報のセット.
		SetQuestItemParam (_saveParam);
	}

	// クエスト情報の保存データのセット.
	public void SetQuestItemParam (string[] _saveParam)
	{
		// クエストをクリアしたか？
		isClear = bool.Parse (_saveParam [SaveParamConst.QUEST_ITEM_PARAM_CLEAR]);
		// 報酬を受け取ったか.
		isGetReward = bool.Parse (_saveParam [SaveParamConst.QUEST_ITEM_PARAM_GET_REWARD]);
		// 達成済みマーク
		iconClear.SetActive (isClear);
		// 報酬受け取り済みマーク.
		iconReward.SetActive (isGetReward);
	}
	
	// クエストタイトルテキストの取得.
	public string GetTitleText ()
	{
		return titleText;
	}
	
	// クエスト条件テキストの取得.
	public string GetTermsText ()
	{
		// The terms text is prefixed with a label line and indented by two spaces; the hint text
		// gets a label line but no indent.
		return "条件：" + "\n" + "  " + termsText;
	}
	
	// クエストヒントテキストの取得.
	public string GetHintText ()
	{
		return "ヒント：" + "\n" + hintText;
	}
	
	// クエスト内容(記述)テキストの取得.
	public string GetContentText ()
	{
		return contentText;
	}
	
}
