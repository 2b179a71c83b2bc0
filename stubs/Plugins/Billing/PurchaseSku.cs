/*
 * Stand-in for the in-app billing plugin's SKU info, as PurchaseManager finds it.
 * id: the point_list id (type 1, consumable) or the cheat_list id (type 0, not consumable);
 * sku: "point_<id>" or "cheat_<id>".
 */
public class PurchaseSku
{
	public int id;
	public int type;
	public string sku;

	public PurchaseSku(int _id, int _type, string _sku)
	{
		id = _id;
		type = _type;
		sku = _sku;
	}
}
