/*
 * Fills one shop entry's amount and yen price labels from the point item table row picked by
 * itemIndex. Awake binds the child TextMesh labels, and Unity runs Start after it, so the labels
 * exist when Start reads the row; an index set after Start has no visible effect.
 */
using UnityEngine;

/// <summary>
/// ポイント商品ひとつぶんのデータを表すクラス
/// </summary>
public class PointItemObject : PurchaseItemObjectBase
{
	TextMesh itemName;				//!< ポイント商品の名称（配置場所）
	TextMesh itemPrice;				//!< ポイント商品の値段（配置場所）
	[SerializeField]
	int itemIndex = -1;				//!< ポイントテーブル上での項目番号

	/// <summary>
	/// ポイントテーブル上での項目番号を取得する
	/// </summary>
	/// <returns>アイテムのテーブル場所</returns>
	public override int GetItemIndex() { return itemIndex; }

	/// <summary>
	/// ポイントテーブル上での項目番号を変更する
	/// </summary>
	/// <param name="newIndex">新規に割り当て場所</param>
	public override void SetItemIndex( int newIndex ) { itemIndex = newIndex; }

	// Use this for initialization.
	void Awake ()
	{
		Transform child = transform.Find("Name");
		itemName = child.GetComponent<TextMesh>();
		child = transform.Find("Price");
		itemPrice = child.GetComponent<TextMesh>();
	}
	
	// Use this for initialization
	void Start () {
		string[] pointParam = null;
		if ( !CommonProcess.GetPointItemParams( GetItemIndex(), out pointParam ) )
		{
			return;
		}

		// Column 2 holds the currency amount; "#,0" groups thousands, so 12000 shows as "12,000G".
		int tmpInt = int.Parse( pointParam[ ParamConst.POINT_PARAM_POINT ] );
		itemName.text = System.String.Format("{0:#,0}G", tmpInt );

		tmpInt = int.Parse( pointParam[ ParamConst.POINT_PARAM_BUY ] );
		itemPrice.text = System.String.Format("{0:#,0}円", tmpInt );
	}
	
	// Update is called once per frame
	void Update () {

	}

}
