/*
 * Shows a "new" or "check" badge on a button from the attention flags saved under the names in
 * referenceSaveName. Start, OnEnable and every Update recheck them. The first name with a flag
 * other than NONE decides the badge, and the sprite sheet is reloaded only when that flag differs
 * from the cached one.
 */
using UnityEngine;

public class AttentionIcon : MonoBehaviour {

	[SerializeField] private ButtonObject buttonObject;
	private SpriteRenderer icon;
	[SerializeField] private string[] referenceSaveName;

	/// <summary>
	/// Cached flag of the badge last shown; -1 forces a sprite load on the first flag that differs
	/// from it.
	/// </summary>
	private int attentionIndex = -1;

	void Awake () {
		Transform tIcon = transform.Find ("Icon");
		
		icon = tIcon.GetComponent<SpriteRenderer> ();
		icon.gameObject.SetActive (false);
	}

	// Use this for initialization
	void Start () {
		SetIconView();		
	}
	
	// Update is called once per frame
	void Update () {
		SetIconView();
	}

	void OnEnable () {
		SetIconView();		
	}

	void SetIconView(){
		// A button that is not in use hides the badge whatever the flags are.
		if (buttonObject.IsNotUse ()) {
			icon.gameObject.SetActive (false);
			return;
		}

		for (int i=0; i<referenceSaveName.Length; i++) {

			int index = UserDataManager.GetAttention(referenceSaveName[i]);
			// A flag equal to the cached one keeps the current sprite, which avoids reloading the
			// sheet every frame.
			if(attentionIndex == index){

				if(attentionIndex != SaveParamConst.ATTENTION_FLAG_NONE){
					icon.gameObject.SetActive (true);
				}
				return;

			}else if(index == SaveParamConst.ATTENTION_FLAG_NONE){
				continue;
			}
			attentionIndex = index;

			icon.gameObject.SetActive (true);

			Sprite[] sprites = Resources.LoadAll<Sprite>("Textures/ui_texture00");
		
			// Flag values other than these two show the icon without changing its sprite.
			switch(attentionIndex){
				case SaveParamConst.ATTENTION_FLAG_NEW:	icon.sprite = System.Array.Find<Sprite>(sprites,(Sprite sprite) => sprite.name.Equals("text_new"));		break;
				case SaveParamConst.ATTENTION_FLAG_CHECK:	icon.sprite = System.Array.Find<Sprite>(sprites,(Sprite sprite) => sprite.name.Equals("text_check"));	break;
			}
			return;
		}

		// Reached when every name's flag is NONE or the array is empty.
		icon.gameObject.SetActive (false);	

	}
}
