/*
 * Pairs an item index with a purchase type, and instances can only be built through the static
 * Create overloads because the constructor is private.
 */
using UnityEngine;

public class ItemObjectInfo{

	public PurchaseItemObjectBase.PURCHASE_TYPE type;

	public int index;

	private ItemObjectInfo(){}

	public static ItemObjectInfo Create (int index,
	                                     PurchaseItemObjectBase.PURCHASE_TYPE type)
	{
		ItemObjectInfo info = new ItemObjectInfo ();

		info.index = index;
		info.type = type;

		return info;
	}

	public static ItemObjectInfo Create (int index, int type)
	{
		// Maps 0 to non-consumable and 1 to consumable; any other value returns null, so callers
		// must check.
		switch (type)
		{
		case 0 :
			return Create (index, PurchaseItemObjectBase.PURCHASE_TYPE.NOT_CONSUMABLE);

		case 1 :
			return Create (index, PurchaseItemObjectBase.PURCHASE_TYPE.CONSUMABLE);

		default :
			return null;
		}
	}

	public static ItemObjectInfo Create (PurchaseItemObjectBase src)
	{
		return Create (src.GetItemIndex (), src.purchaseType);
	}

}
