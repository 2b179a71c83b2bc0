/*
 * Runs a per-frame state machine for the background prefab. INIT moves to LOAD_WAIT, which Update
 * leaves alone until Load is called; Load swaps in the prefab for the current mission and moves to
 * WAIT. StartScroll moves WAIT to SCROLL_WAIT, and ScrollWait then plays the scroll animation once
 * GameMainManager reports MAIN. SetGameMainManager must be called before the scroll wait is
 * reached.
 */
using UnityEngine;
using System;

public class BGManager : MonoBehaviour {
	
	[SerializeField]
	private BG_STATE state = BG_STATE.INIT;

	[SerializeField]
	private int bgSpriteIndex = 0;

	[SerializeField]
	private BGObject bgObject = null;

	private GameMainManager gameMainManager;

	private String scrollAnimaName = String.Empty;

	public BG_STATE GetState(){return state;}

	public void SetGameMainManager(GameMainManager _manager){
		gameMainManager = _manager;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		switch(state){

		case BG_STATE.INIT://初期化
			Init ();
			break;
		case BG_STATE.WAIT://待機
			break;
		case BG_STATE.SCROLL_WAIT://スクロール待ち
			ScrollWait();
			break;
		case BG_STATE.SCROLL://スクロール中
			break;
		}

	}

	private void Init(){
		state = BG_STATE.LOAD_WAIT;
	}

	private void ScrollWait(){
		// Stays in SCROLL_WAIT, polling each frame, until the game main state becomes MAIN.
		if(gameMainManager.GetState() != MAIN_STATE.MAIN) return;

		bgObject.animation.Play(scrollAnimaName);
		state = BG_STATE.SCROLL;
	}

	public void StartScroll(){
		// Accepted only from WAIT, so calls made while loading or scrolling are ignored.
		if(state != BG_STATE.WAIT) return;
		state = BG_STATE.SCROLL_WAIT;
	}

	public void RestartCombo(){
		gameMainManager.RestartCombo();
	}

	public void SetWait(){
		state = BG_STATE.WAIT;
	}

	public void Load(){
		Debug.Log("BGManager.Load()");

		int missionID = UserDataManager.GetCurrentMissionID();
		int bgIndex = CommonProcess.GetBGSpriteIndex(missionID);
		// The same index keeps the current object; the null check makes the first call load even
		// though bgSpriteIndex defaults to 0.
		if(bgIndex == bgSpriteIndex && bgObject != null){
			state = BG_STATE.WAIT;
			return;
		}

		if(bgObject != null){
			Debug.Log ("Destroy Object ; "+bgObject.gameObject.name);
			GameObject.Destroy(bgObject.gameObject);
		}

		bgSpriteIndex = bgIndex;

		// Zero-pads single digits, e.g. 3 gives "03" and 12 gives "12", to build the prefab path
		// and object name.
		String bgNameIndex = (bgSpriteIndex >= 10) ? bgSpriteIndex.ToString() : "0" + bgSpriteIndex.ToString();
		Debug.Log ("Load BGObject ; BG_"+bgNameIndex);
		GameObject obj = Instantiate(Resources.Load("Prefabs/BGObject/BG_" + bgNameIndex)) as GameObject;
		obj.name = "BG_"+bgNameIndex;
		obj.transform.parent = this.transform;
		obj.transform.localPosition = new Vector3(0.0f, 0.7f, 10.0f);
		bgObject = obj.GetComponent<BGObject>();
		
		// Shares the suffix with the prefab, e.g. BG_Scroll_03; it is stored for ScrollWait and
		// passed to the new BGObject.
		scrollAnimaName = "BG_Scroll_"+bgNameIndex;
		bgObject.Init(this, bgSpriteIndex, scrollAnimaName);

		state = BG_STATE.WAIT;
	}
}
