/*
 * Mirrors one entry of UserDataManager.itemSlotList as a small icon every frame, reloading the
 * sprite only when that entry's item index changes.
 */
using UnityEngine;

public class ItemSlotMini : MonoBehaviour {

	[SerializeField]
	private int slotIndex = -1;
	[SerializeField]
	private int itemIndex = -1;
	private SpriteRenderer itemImage;
	private System.DateTime endTime;

	void Awake(){
		Transform trans = transform.Find("ItemImage");
		itemImage = trans.GetComponent<SpriteRenderer>();	
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		UserDataManager.ItemSlotCheck();
		
		int id = UserDataManager.itemSlotList[slotIndex].itemIndex;
		if(itemIndex == id) return;


		// A negative id marks the slot as empty and clears the icon.
		if(id < 0){
			itemIndex = id;
			itemImage.sprite = null;
			return;
		}

		if(id == itemIndex) {
			return;
		}
		
		itemIndex = id;
		Sprite[] spriteList = Resources.LoadAll<Sprite>("Textures/ui_texture01");
		
		Sprite nextSprite = System.Array.Find<Sprite>(spriteList, ( sprite )=>{
			// Small icons add a suffix, e.g. item 5 gives "ItemIcon_5_s".
			return sprite.name.Equals("ItemIcon_"+itemIndex+"_s");
		});
		
		itemImage.sprite = nextSprite;
	}
}
