/*
 * Stand-in for the in-app billing plugin (PurchaseManager), called by PointShopManager.
 * Here an app-store stand-in answers unpaid: a payment answers onPurchaseFailed(sku) and a restore
 * answers onRestoreFailed(), at once, on the IPurchaseEventListener of the registered GameObject.
 * Nothing here can answer paid (a test may call the listener's success callbacks itself).
 * SKUs: a point-shop item (point_list id, type 1 = consumable) is "point_<id>",
 * a cheat item (cheat_list id, type 0 = not consumable) is "cheat_<id>".
 */
using UnityEngine;

public static class PurchaseManager
{
	private const int TYPE_NOT_CONSUMABLE = 0;
	private const int TYPE_CONSUMABLE = 1;
	private const string POINT_PREFIX = "point_";
	private const string CHEAT_PREFIX = "cheat_";

	// コールバック先のGameObject
	private static GameObject listenerObject = null;

	//--------------------------------------------------------------------
	//!	@brief 初期化 (ログのみ)
	//--------------------------------------------------------------------
	public static void init()
	{
		Debug.Log("Purchase: init");
	}

	//--------------------------------------------------------------------
	//!	@brief コールバック先のGameObjectを登録
	//!	@param		(GameObject)_obj	IPurchaseEventListenerを持つGameObject
	//--------------------------------------------------------------------
	public static void registerGameObjectForPurchase(GameObject _obj)
	{
		Debug.Log("Purchase: registerGameObjectForPurchase " + _obj.name);
		listenerObject = _obj;
	}

	//--------------------------------------------------------------------
	//!	@brief アイテム番号と種類からSKUを返す
	//!	@param		(int)_id	point_list / cheat_list の番号
	//!	@param		(int)_type	1 : 消費型(ポイント)  0 : 非消費型(奇想天外)
	//!	@return		PurchaseSku	種類が不明なら null
	//--------------------------------------------------------------------
	public static PurchaseSku findSkuByIdAndType(int _id, int _type)
	{
		switch(_type)
		{
		case TYPE_CONSUMABLE:
			return new PurchaseSku(_id, _type, POINT_PREFIX + _id);
		case TYPE_NOT_CONSUMABLE:
			return new PurchaseSku(_id, _type, CHEAT_PREFIX + _id);
		default:
			return null;
		}
	}

	//--------------------------------------------------------------------
	//!	@brief SKU文字列からSKUを返す
	//!	@return		PurchaseSku	形式が違うなら null
	//--------------------------------------------------------------------
	public static PurchaseSku findSku(string _sku)
	{
		int id;
		if(TryParseId(_sku, POINT_PREFIX, out id))
		{
			return new PurchaseSku(id, TYPE_CONSUMABLE, _sku);
		}
		if(TryParseId(_sku, CHEAT_PREFIX, out id))
		{
			return new PurchaseSku(id, TYPE_NOT_CONSUMABLE, _sku);
		}
		return null;
	}

	//--------------------------------------------------------------------
	//!	@brief この2種類の形式のSKUなら true
	//--------------------------------------------------------------------
	public static bool containsSku(string _sku)
	{
		return findSku(_sku) != null;
	}

	//--------------------------------------------------------------------
	//!	@brief 購入開始 : ストアの代わりに未払いで答える
	//--------------------------------------------------------------------
	public static void startPayment(PurchaseSku _sku)
	{
		Debug.Log("Purchase: startPayment " + _sku.sku + " -> unpaid");
		IPurchaseEventListener listener = GetListener();
		if(listener != null)
		{
			listener.onPurchaseFailed(_sku.sku);
		}
	}

	//--------------------------------------------------------------------
	//!	@brief 復元開始 : ストアの代わりに復元なしで答える
	//--------------------------------------------------------------------
	public static void startRestore()
	{
		Debug.Log("Purchase: startRestore -> nothing to restore");
		IPurchaseEventListener listener = GetListener();
		if(listener != null)
		{
			listener.onRestoreFailed();
		}
	}

	// 接頭語 + 番号 の形式なら番号を返す ("point_01" や "point_ 1" は不可)
	private static bool TryParseId(string _sku, string _prefix, out int _id)
	{
		_id = 0;
		if(_sku == null || !_sku.StartsWith(_prefix, System.StringComparison.Ordinal))
		{
			return false;
		}
		string rest = _sku.Substring(_prefix.Length);
		return int.TryParse(rest, out _id) && _id.ToString() == rest;
	}

	// 登録されたGameObjectのリスナを返す
	private static IPurchaseEventListener GetListener()
	{
		if(listenerObject == null)
		{
			Debug.LogWarning("Purchase: no GameObject registered");
			return null;
		}
		return listenerObject.GetComponent<IPurchaseEventListener>();
	}
}
