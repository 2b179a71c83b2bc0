/*
 * Shows one shop slot for the serialized itemIndex. Awake finds the child text, icon and badge
 * objects, then Start loads the item's parameters through CommonProcess.GetItemParams to fill the
 * name, price and icon. SellOut and Sell toggle isSell together with the sold-out badge and the
 * price visibility.
 */
using UnityEngine;
using System;


public class ShopItemObject : MonoBehaviour
{
	// アイテム名.
	private TextMesh itemName;
	// アイテム値段.
	private TextMesh itemPrice;
	// 売り切り表示.
	private GameObject sellOut;
	// 半額表示.
	private GameObject halfPrice;
	// アイテム画像.
	private SpriteRenderer itemIcon;
	
	// アイテムインデックス.
	[SerializeField]
	private int itemIndex = -1;
	
	// 購入可能かどうか.
	private bool isSell = true;
	
	// アイテムインデックスの取得.
	public int GetItemIndex()
	{
		return itemIndex;
	}

	// 購入可能かどうかの取得.
	public bool IsSell()
	{
		return isSell;
	}

	// 初期化処理.
	void Awake ()
	{		
		// Get Node Instance.
		Transform child;

		// 名前
		child = transform.Find ("Name");
		itemName = child.GetComponent<TextMesh> ();
		
		// 値段
		child = transform.Find ("Price");
		itemPrice = child.GetComponent<TextMesh> ();
		
		// アイコン
		child = transform.Find ("Icon");
		itemIcon = child.GetComponent<SpriteRenderer> ();
		
		// 売り切り
		child = transform.Find ("sellout");
		sellOut = child.gameObject;

		// 半額
		child = transform.Find ("HalfPrice");
		halfPrice = child.gameObject;
	}

	// Use this for initialization.
	void Start ()
	{
		// パラメータの取得.
		string[] param = null;
		if( !CommonProcess.GetItemParams( itemIndex, out param ) )
		{
			// If the lookup fails, the texts, icon and both badges keep whatever state they had in
			// the scene.
			return;
		}
		
		// 名前.
		itemName.text = param[ParamConst.ITEM_PARAM_NAME];
		
		//値段
		int price = int.Parse( param[ParamConst.ITEM_PARAM_PRICE] );
		// With GetCheat(6) true, the price is halved by integer division and the half-price badge
		// stays visible; otherwise the badge is hidden.
		if( UserDataManager.GetCheat(6) )
		{
			price /= 2;
		}
		else
		{
			// 半額表示を非表示.
			halfPrice.SetActive(false);
		}
		itemPrice.text = string.Format("{0:#,0}G", price );
		
		// アイコンの取得.
		Sprite[] iconSprite = Resources.LoadAll<Sprite>("Textures/ui_texture01");
		// The icon is picked by index, so item 7 uses the sprite "ItemIcon_7"; with no match, the
		// sprite becomes null.
		itemIcon.sprite = Array.Find(iconSprite, sprite=>sprite.name.Equals("ItemIcon_"+itemIndex));
		
		// 起動時は非表示.
		sellOut.SetActive( false );
	}
	
	// Update is called once per frame.
	void Update ()
	{
	}

	// 売り切れ状態に設定.
	public void SellOut()
	{
		isSell = false;

		// 売り切れ状態.
		sellOut.SetActive( true );
		// 値段非表示.
		itemPrice.gameObject.SetActive( false );
	}
	
	// 購入可能に戻す.
	public void Sell ()
	{
		isSell = true;

		
		// 購入可能に.
		sellOut.SetActive( false );
		// 値段表示.
		itemPrice.gameObject.SetActive( true );
	}
}
