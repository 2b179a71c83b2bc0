/*
 * Shows an item's name and description plus a caller-supplied message in three text meshes found
 * under a configured parent object; Awake must run before SetText is called.
 */
using UnityEngine;

public class DialogUseItemText : MonoBehaviour {

	//表示するオブジェクト
	[SerializeField]
	private GameObject parant;

	private TextMesh itemName;
	private TextMesh itemText;
	private TextMesh message;



	// Awake is called when the script instance is being loaded.
	void Awake () 
	{
		// Each text mesh is found by child name under parant, so renaming a child breaks this
		// lookup.
		Transform findObj = parant.transform.Find("ItemName");
		itemName = findObj.GetComponent<TextMesh>();

		findObj = parant.transform.Find("ItemText");
		itemText = findObj.GetComponent<TextMesh>();

		findObj = parant.transform.Find("message");
		message = findObj.GetComponent<TextMesh>();
	}


	/// <summary>
	/// 値をセット
	/// </summary>
	/// <param name="_itemIndex">アイテム番号</param>
	public void SetText(int _itemIndex, string _message)
	{
		//アイテム名と説明を初期化
		itemName.text = string.Empty;
		// Name and description are cleared first, so a failed parameter lookup leaves them blank
		// while the message still shows.
		itemText.text = string.Empty;
		message.text = _message;

		//パラメータリスト
		string[] param;
		//取得
		if(!CommonProcess.GetItemParams(_itemIndex, out param))
		{
			//取得出来なかったら処理を行わない
			return;
		}

		//アイテム名と説明を代入
		itemName.text = param[ParamConst.ITEM_PARAM_NAME];
		itemText.text = CommonProcess.ConvertNewLine(param[ParamConst.ITEM_PARAM_TEXT]);
	}

	//表示非表示設定
	public void SetActive(bool _flag)
	{
		// Toggles the configured parent rather than this component's own object.
		parant.gameObject.SetActive(_flag);
	}
}
