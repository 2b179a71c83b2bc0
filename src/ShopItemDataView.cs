/*
 * Fills a shop detail panel from an item's text fields: index 1 is the price, 3 the name and 4 the
 * description. The stock count is set separately by SetItemStock.
 */
using UnityEngine;

public class ShopItemDataView : MonoBehaviour
{
	// アイテム名.
	private TextMesh itemName;
	// アイテム説明.
	private TextMesh itemText;
	// アイテム値段.
	private TextMesh itemPrice;
	// アイテム所持数.
	private TextMesh itemStock;

	// 初期化処理.
	void Awake ()
	{		
		// Get Node Instance.
		Transform child;

		// 名前
		child = transform.Find ("ItemName");
		itemName = child.GetComponent<TextMesh> ();
		
		// 説明
		child = transform.Find ("ItemText");
		itemText = child.GetComponent<TextMesh> ();

		// 値段
		child = transform.Find ("ItemPrice");
		itemPrice = child.GetComponent<TextMesh> ();
		
		// 所持数
		child = transform.Find ("ItemStock");
		itemStock = child.GetComponent<TextMesh> ();
	}

	// Use this for initialization.
	void Start ()
	{
	}
	
	// Update is called once per frame.
	void Update ()
	{
	}

	// パラメータのセット.
	public void SetParam (string[] _param)
	{
		// 名前.
		itemName.text = _param [ParamConst.ITEM_PARAM_NAME];
		// 説明.
		itemText.text = CommonProcess.ConvertNewLine (_param [ParamConst.ITEM_PARAM_TEXT]);
		// 値段.
		int price = int.Parse( _param[ParamConst.ITEM_PARAM_PRICE] );
		// When UserDataManager.GetCheat(6) is true, the price is halved with integer division, so
		// 125 becomes 62.
		if( UserDataManager.GetCheat(6) )
		{
			price /= 2;
		}
		// The "#,0" format adds digit grouping and a G suffix, so 12345 becomes "12,345G" in
		// cultures that use a comma separator.
		itemPrice.text = "値段：" + string.Format("{0:#,0}G", price);
	}

	// 所持数のセット.
	public void SetItemStock(int _num)
	{
		itemStock.text = "所持数：" + _num;
	}
}
