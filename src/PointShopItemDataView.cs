/*
 * Detail panel that shows the name, two effect texts and yen price of either a currency package or
 * a special paid item. Awake rebinds the four labels by child name, replacing any serialized
 * references, and a caller then picks SetPointParam or SetCheatParam. Each returns false and
 * leaves the labels untouched when the table row cannot be read.
 */
using UnityEngine;

/// <summary>
/// ポイント商品表示クラス
/// </summary>
public class PointShopItemDataView : MonoBehaviour {
	[SerializeField]
	TextMesh itemName;					//!< ポイント商品の名称（配置場所）
	[SerializeField]
	TextMesh itemMainText;				//!< ポイント商品の効果メイン文字列（配置場所）
	[SerializeField]
	TextMesh itemSubText;				//!< ポイント商品の効果サブ文字列（配置場所）
	[SerializeField]
	TextMesh itemPrice;					//!< ポイント商品の値段（配置場所）
	
	// Use this for initialization
	void Awake ()
	{
		Transform child = transform.Find("ItemName");
		itemName = child.GetComponent<TextMesh>();
		child = transform.Find("ItemMainText");
		itemMainText = child.GetComponent<TextMesh>();
		child = transform.Find("ItemSubText");
		itemSubText = child.GetComponent<TextMesh>();
		child = transform.Find("ItemPrice");
		itemPrice = child.GetComponent<TextMesh>();
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// ポイント商品の各種情報をもとに各テキストを設定する
	/// </summary>
	/// <returns>成功失敗フラグ</returns>
	/// <param name="index">ポイント商品の項目番号</param>
	public bool SetPointParam( int index )
	{
		string mes = string.Empty;

		string[] pointParam = null;
		if ( !CommonProcess.GetPointItemParams( index, out pointParam ) )
		{
			return false;
		}

		int tmpInt = int.Parse( pointParam[ ParamConst.POINT_PARAM_POINT ] );
		itemName.text = System.String.Format("{0:#,0}G", tmpInt );

		// Columns 4 and 5 hold effect texts; after ConvertNewLine each "<@c>" marker becomes a
		// comma, so "A<@c>B" shows as "A,B".
		mes = CommonProcess.ConvertNewLine( pointParam[ ParamConst.POINT_PARAM_MAIN_TEXT ] );
		itemMainText.text = mes.Replace("<@c>", "," );
		mes = CommonProcess.ConvertNewLine( pointParam[ ParamConst.POINT_PARAM_SUB_TEXT ] );
		itemSubText.text = mes.Replace("<@c>", "," );

		tmpInt = int.Parse( pointParam[ ParamConst.POINT_PARAM_BUY ] );
		itemPrice.text = System.String.Format("{0:#,0}円", tmpInt );

		return true;
	}

	/// <summary>
	/// ポイント商品のチート品の各種情報をもとに各テキストを設定する
	/// </summary>
	/// <returns>成功失敗フラグ</returns>
	/// <param name="_index">チート品の項目番号</param>
	public bool SetCheatParam( int _index )
	{
		string mes = string.Empty;

		string[] cheatParam = null;
		if ( !CommonProcess.GetCheatItemParams( _index, out cheatParam ) )
		{
			return false;
		}

		// Item rows use a different column layout from point rows: name in 2, effect texts in 3
		// and 4, price in 1.
		mes = cheatParam[ ParamConst.CHEAT_PARAM_NAME ];
		itemName.text = mes.Replace("<@c>", "," );
		mes = CommonProcess.ConvertNewLine( cheatParam[ ParamConst.CHEAT_PARAM_MAIN_TEXT ] );
		itemMainText.text = mes.Replace("<@c>", "," );
		mes = CommonProcess.ConvertNewLine( cheatParam[ ParamConst.CHEAT_PARAM_SUB_TEXT ] );
		itemSubText.text = mes.Replace("<@c>", "," );

		// A failed int.Parse here throws after the three text labels are already written.
		int tmpInt = int.Parse( cheatParam[ ParamConst.CHEAT_PARAM_BUY ] );
		itemPrice.text = System.String.Format("{0:#,0}円", tmpInt );

		return true;
	}
}
