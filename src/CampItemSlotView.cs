/*
 * Shows four equipped-item slots, each with an item-name sprite and an effect icon, found under
 * the child objects Slot_0 to Slot_3. UpdateSlot assigns sprites by name from one sprite sheet and
 * skips any slot whose item index has not changed since the last call.
 */
using UnityEngine;

public class CampItemSlotView : MonoBehaviour
{
	const int SLOT_NUM = 4;
	[SerializeField] SpriteRenderer[] itemSlot;
	[SerializeField] SpriteRenderer[] itemEffectIcon;
	
	int[] itemIndexList;
	
	void Awake()
	{
		// Rebuilt here, which replaces any arrays assigned in the inspector.
		itemSlot = new SpriteRenderer[SLOT_NUM];
		itemEffectIcon = new SpriteRenderer[SLOT_NUM];
		itemIndexList = new int[SLOT_NUM];
		Transform slotTransform = null;
		Transform childTransform = null;

		for(int i = 0; i < SLOT_NUM; ++i)
		{
			slotTransform	= this.transform.Find("Slot_"+i);
			childTransform	= slotTransform.transform.Find("itemName");
			itemSlot[i] 	= childTransform.GetComponent<SpriteRenderer>();

			childTransform	= slotTransform.transform.Find("itemEffect");
			itemEffectIcon[i] = childTransform.GetComponent<SpriteRenderer>();
			

			// -2 matches no incoming index, including negative empty values, so the first
			// UpdateSlot fills every slot.
			itemIndexList[i] = -2;			

		}


	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}


	public void UpdateSlot(params ItemSlotParam[] _param)
	{
		Sprite[] itemSprite = Resources.LoadAll<Sprite>("Textures/ui_texture_b00");
		
		for(int i = 0; i < SLOT_NUM; ++i)
		{
			if(i >= _param.Length)
			{
				// When fewer parameters than slots are passed, the remaining slots keep their
				// current sprites.
				return;
			}
			
			if(_param[i].itemIndex == itemIndexList[i])
			{
				continue;
			}

			itemIndexList[i] = _param[i].itemIndex;

			// Indices outside 0 to 19 show the empty-slot sprite and clear the effect icon.
			// Array.Find returns null when no sprite has the requested name, which blanks that
			// renderer.
			if(_param[i].itemIndex < 0 || _param[i].itemIndex > 19)
			{
				itemSlot[i].sprite = System.Array.Find(itemSprite,
				                                      (sprite) =>
				{ return sprite.name.Equals("item_none"); }
				);
				itemEffectIcon[i].sprite = null;
				continue;
			}

			itemSlot[i].sprite = System.Array.Find(itemSprite,
			                                       (sprite) =>
			{ return sprite.name.Equals("item_"+_param[i].itemIndex); }
			);
			
			itemEffectIcon[i].sprite = System.Array.Find(itemSprite,
			                                       (sprite) =>
			{ return sprite.name.Equals("EquipItem_"+_param[i].itemIndex); }
			);
		}
		
	}



}
