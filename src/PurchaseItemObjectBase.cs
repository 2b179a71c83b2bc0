/*
 * Abstract base for buyable item behaviours: it holds a purchase type, consumable by default, and
 * an index that subclasses get and set.
 */
using UnityEngine;

public abstract class PurchaseItemObjectBase : MonoBehaviour 
{
	public enum PURCHASE_TYPE
	{
		NOT_CONSUMABLE	= 0,
		CONSUMABLE		= 1
	}
	
	// 指定するアプリアイテムのタイプ
	public PURCHASE_TYPE purchaseType = PURCHASE_TYPE.CONSUMABLE;
	
	public abstract int GetItemIndex();
	
	public abstract void SetItemIndex(int newIndex);
	
}
