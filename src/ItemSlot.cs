/*
 * Shows one timed item slot. Awake finds the child number displays and sprite renderers by name.
 * SetItem assigns the item and its end time, looks up the icons by name in the ui_texture01
 * sprites, and can play a grow animation. While an item is set, Update counts down to the end time
 * as hours, minutes and seconds. When the time runs out, RemoveItem clears the matching saved slot
 * entry and plays the grow animation in reverse.
 */
using UnityEngine;

public class ItemSlot : MonoBehaviour {

	/// <summary>
	/// These are the positions in timeList for the hour, minute and second displays.
	/// </summary>
	private const int INDEX_HOUR = 0;
	private const int INDEX_MINUTE = 1;
	private const int INDEX_SECOND = 2;
	
	[SerializeField]
	private System.DateTime endTime = System.DateTime.Now;
	
	private GameObject timeObject;
	private SpriteNumber[] timeList;
	private SpriteRenderer[] colonList;
	private SpriteRenderer itemImage;
	private SpriteRenderer itemEffect;
	/// <summary>
	/// The value -1 marks the slot as empty and stops the countdown in Update.
	/// </summary>
	private int itemID = -1;

	public System.DateTime GetEndTime(){return endTime;}
	public int GetItemID(){return itemID;}
	
	void Awake(){
		Transform trans = transform.Find("Time");
		timeObject = trans.gameObject;

		timeList = new SpriteNumber[3];

		trans = timeObject.transform.Find("Hour");
		timeList[INDEX_HOUR] = trans.GetComponent<SpriteNumber>();
		
		trans = timeObject.transform.Find("Minute");
		timeList[INDEX_MINUTE] = trans.GetComponent<SpriteNumber>();
		
		trans = timeObject.transform.Find("Second");
		timeList[INDEX_SECOND] = trans.GetComponent<SpriteNumber>();
		
		colonList = new SpriteRenderer[2];
		
		trans = timeObject.transform.Find("Colon_0");
		colonList[0] = trans.GetComponent<SpriteRenderer>();
		
		trans = timeObject.transform.Find("Colon_1");
		colonList[1] = trans.GetComponent<SpriteRenderer>();
		
		
		trans = transform.Find("ItemImage");
		itemImage = trans.GetComponent<SpriteRenderer>();
		
		trans = transform.Find("ItemEffect");
		itemEffect = trans.GetComponent<SpriteRenderer>();

		timeObject.SetActive (false);
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		if(itemID < 0) return;
		TimeCourse();
	}

	public void SetItem(int _itemID, System.DateTime _endTime, bool _isAnima){
		timeObject.SetActive (true);
		
		itemID = _itemID;
		endTime = _endTime;
		
		if(_isAnima == true){
			// The icon starts at zero scale so that ItemSlotAdd grows it; without animation it
			// appears at full size.
			itemImage.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
			itemImage.animation["ItemSlotAdd"].time = 0.0f;
			itemImage.animation["ItemSlotAdd"].speed = 1.0f;
			itemImage.animation.Play ("ItemSlotAdd");

		}else{
			itemImage.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}

		Sprite[] spriteList = Resources.LoadAll<Sprite>("Textures/ui_texture01");

		// Names follow the item id, e.g. item 3 gives "ItemIcon_3" and "EquipItemIcon_3";
		// Array.Find returns null when no sprite matches.
		itemImage.sprite = System.Array.Find<Sprite>(spriteList, ( sprite )=>{
			return sprite.name.Equals("ItemIcon_"+itemID);
		});

		itemEffect.gameObject.SetActive (true);
		itemEffect.sprite = System.Array.Find<Sprite>(spriteList, ( sprite )=>{
			return sprite.name.Equals("EquipItemIcon_"+itemID);
		});

	}
	
	public void AddTime(int _addSecond){
		endTime = endTime.AddSeconds(_addSecond);
		// The remaining time is capped at 100 hours from now; e.g. 99.5 hours left plus 3600
		// seconds gives 100.5, so the end time becomes now plus 100 hours.
		if((endTime - System.DateTime.Now).TotalHours > 100){
			endTime = System.DateTime.Now.AddHours(100);
		}
	}
	
	private void TimeCourse(){
		System.TimeSpan fTimeSpan = endTime - System.DateTime.Now;
		if(fTimeSpan.TotalSeconds < 0){
			RemoveItem();
			return;
		}
		
		// Hours use the truncated TotalHours, so 27 hours show as 27, while minutes and seconds
		// are the span's components.
		timeList[INDEX_HOUR].Set((int)fTimeSpan.TotalHours);
		timeList[INDEX_MINUTE].Set(fTimeSpan.Minutes);
		timeList[INDEX_SECOND].Set(fTimeSpan.Seconds);
	}
	
	public void RemoveItem(){
		// Only the first saved slot holding this item id is cleared before saving.
		for(int i = 0; i < SaveParamConst.ITEM_SLOT_NUM; i++){
			if(UserDataManager.itemSlotList[i].itemIndex != itemID) continue;
			UserDataManager.itemSlotList[i].itemIndex = -1;
			break;
		}
		UserDataManager.SaveItemSlot();

		itemID = -1;
		timeObject.SetActive (false);
		itemEffect.gameObject.SetActive (false);

		// The animation plays from its end at speed -1, so the icon shrinks away.
		itemImage.animation["ItemSlotAdd"].time = itemImage.animation["ItemSlotAdd"].length;
		itemImage.animation["ItemSlotAdd"].speed = -1.0f;
		itemImage.animation.Play ("ItemSlotAdd");
	}
}
