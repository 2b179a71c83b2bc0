/*
 * Fills a purchase entry's Name and Price text from the cheat_list row whose number matches
 * itemIndex.
 */
using UnityEngine;

public class CheatItemObject : PurchaseItemObjectBase
{
	TextMesh		itemName;
	TextMesh		itemPrice;
	
	[SerializeField]	int		itemIndex = -1;
	
	public override int GetItemIndex()
	{
		return itemIndex;
	}
	
	public override void SetItemIndex(int newIndex)
	{
		itemIndex = newIndex;
	}
	
	// Use this for initialization
	void Awake ()
	{
		Transform nameObj = this.transform.Find("Name");
		itemName = nameObj.GetComponent<TextMesh>();
		
		Transform priceObj = this.transform.Find("Price");
		itemPrice = priceObj.GetComponent<TextMesh>();

		
	}
	
	void Start ()
	{
		
		string[] _param = null;
		
		// Start reads itemIndex once, so SetItemIndex must be called before it. If no row matches,
		// both texts stay unchanged.
		if(!CommonProcess.GetCheatItemParams(GetItemIndex(), out _param))
		{
			return;
		}
		
		itemName.text = _param[ParamConst.CHEAT_PARAM_NAME];
		
		int _price = int.Parse(_param[ParamConst.CHEAT_PARAM_BUY]);
		// For example, 1200 becomes 1,200円.
		itemPrice.text = string.Format("{0:#,0}円", _price);
	}
	
	void Update()
	{
		
	}
	
	
}
