/*
 * Controls the camp screen with a per-frame state machine over CAMP_STATE. The hotel button buys
 * back missing HP, the shop button opens the item list, and a shortage of money offers a move to
 * the point shop. Awake adjusts the camera and hides the dialogs. Init, run on the first Update,
 * takes the shared managers from FadeManager, registers the UI camera and buttons with
 * TouchManager, loads the item slots, starts the BGM and picks the tutorial or MAIN. Each dialog
 * handler polls its dialog: CLOSE_WAIT applies the result and calls EndDialog, and END hides the
 * dialog and returns to a main state.
 */
using UnityEngine;

public class CampManager : MonoBehaviour {

		[SerializeField]
		private CAMP_STATE state = CAMP_STATE.INIT;

		/// <summary>
		/// Holds the state to enter once the tutorial dialog ends.
		/// </summary>
		private CAMP_STATE nextState;

		[SerializeField]
		private UnityEngine.Camera uiCamera;
		
		public ButtonObject buttonHotel;
		
		public ButtonObject buttonShop;
		
		public DialogYesNo dialogStay;
		
		[SerializeField]
		private DialogItemList dialogItemList;
		
		[SerializeField] 
		private DialogYesNo dialogMovePointShop;

		[SerializeField]
		private DialogTutorial dialogTutorial;

		[SerializeField]
		private StatusWindow statusWindow;
		
		[SerializeField]
		private GameObject hintWindow;

		[SerializeField]
		private CampItemSlotView campItemSlotView;

		[SerializeField]
		private CommonUIManager commonUiManager;

		private StayPrice stayPrice;
		
		private FadeManager fadeManager;

		private TouchManager touchManager;

		private SoundManager soundManager;

		private int uiCameraIndex = -1;

		[SerializeField]
		private AudioClip bgm;
		
		private int bgmIndex = -1;

		/// <summary>
		/// Holds the tutorial flag that DialogTutorial marks as seen.
		/// </summary>
		private int selectTutorialSaveIndex = -1;

	public CAMP_STATE GetState(){return state;}


	void Awake () {
			
			// This is a height/width ratio threshold: a 1136x640 screen gives 1.775, which exceeds
			// 1.5, so the camera becomes orthographic with size 5.9; a 1024x768 screen (1.33)
			// leaves the camera as set.
			float fw = 1.5f;
			float fh = (float)Screen.height / (float)Screen.width;
			
			if(fw < fh){
				uiCamera.orthographic = true;
				uiCamera.orthographicSize = 5.9f;
			}

			CommonProcess.CheckCommonObject();
			
			// Every dialog starts hidden and is shown only when its state is entered.
			if(dialogStay != null) dialogStay.SetActive(false);
			if(dialogItemList != null) dialogItemList.SetActive(false);
			if(dialogMovePointShop != null) dialogMovePointShop.SetActive(false);
			if(dialogTutorial != null) dialogTutorial.SetActive (false);
	}

		// Use this for initialization
	void Start () {
	
	}

		// Update is called once per frame
	void Update () {
			switch(state){

			case CAMP_STATE.INIT://初期化
				Init ();
				break;

			case CAMP_STATE.MAIN:
				// The slot check and the slot view refresh run every frame, but only in MAIN; in
				// other states the view changes only through ItemList.
				UserDataManager.ItemSlotCheck();
				campItemSlotView.UpdateSlot(UserDataManager.itemSlotList);
				MainProcess();
				break;
			case CAMP_STATE.STAY:
				Stay();
				break;
			case CAMP_STATE.ITEM_LIST_IN:
				ItemListIn();
				break;
			case CAMP_STATE.ITEM_LIST:
				ItemList();
				break;
			case CAMP_STATE.DIALOG_MOVE_POINT_SHOP:
				MovePointShop();
				break;
			case CAMP_STATE.TUTORIAL:
				DialogTutorial();
				break;
			}

			// The HP display updates every frame, whatever the state.
			statusWindow.UpDateHp();
	}

	private void Init(){
	
		GameObject fadeObj = GameObject.Find("FadeManager");
		fadeManager = fadeObj.GetComponent<FadeManager>();
		touchManager = fadeManager.GetTouchManager();
		soundManager = fadeManager.GetSoundManager();
		
		// The returned index identifies this camera both in collider registration and in
		// input.tap, so it must be obtained before the buttons are set up.
		uiCameraIndex = touchManager.AddCamera(uiCamera);
		
		touchManager.AddCollider2ds(uiCameraIndex, new Collider2D[]{buttonHotel.GetCollider(), buttonShop.GetCollider()});
		
		buttonHotel.ButtonInit(uiCameraIndex, touchManager, soundManager);
		buttonShop.ButtonInit(uiCameraIndex, touchManager, soundManager);
		
		// Must run after fadeManager is assigned, because it reads the ad background rectangles
		// from it.
		HintWIndowViewCheck();
		
		UserDataManager.LoadItemSlot();
		campItemSlotView.UpdateSlot(UserDataManager.itemSlotList);

		statusWindow.StatusUpdate();

		bgmIndex = soundManager.AddBGM(bgm);
		soundManager.PlayBGM(bgmIndex);


		// On the first camp visit the tutorial runs first and then leads to MAIN.
		if(UserDataManager.GetTutorialFlag(SaveParamConst.TUTORIAL_CAMP) == false){
			selectTutorialSaveIndex = SaveParamConst.TUTORIAL_CAMP;
			dialogTutorial.SetActive (true);
			dialogTutorial.startDialog(fadeManager, 6); 
			nextState = CAMP_STATE.MAIN;
			state = CAMP_STATE.TUTORIAL;
		}else{
			state = CAMP_STATE.MAIN;
		}

	}


	private void HintWIndowViewCheck(){
		
		float frw = Screen.width; 
		float frh = Screen.height;
		
		AdBackImage topAd = fadeManager.GetTopAdBack();
		AdBackImage bottomAd = fadeManager.GetBottomAdBack();
		
		float topAdHeight, bottomAdHeight, topUIHeight, bottomUIHeight, freeHeight; 
		topAdHeight = topAd.GetAdBackScreenRect().height;
		bottomAdHeight = bottomAd.GetAdBackScreenRect().height;
		topUIHeight = commonUiManager.GetTopUIHeight();
		bottomUIHeight = commonUiManager.GetBottomUIHeight();
		// Example: a 640x1136 screen with 100-pixel ads and UI heights of 150 and 100 leaves 686,
		// which is wider than 640, so the hint stays. A free height over twice the width is
		// halved, e.g. 1400 becomes 700. The hint is hidden when the width exceeds the free
		// height.
		freeHeight = frh - topAdHeight - bottomAdHeight - topUIHeight - bottomUIHeight;
		
		if(freeHeight > (frw * 2.0f)) freeHeight /= 2.0f;
		
		if(frw > freeHeight){
			hintWindow.SetActive (false);
		}
	}

	private void MainProcess(){
		
		InputData input = touchManager.GetInputData();
		
		// Taps are handled only on touch release.
		if(input.phase != TouchPhase.Ended) return;
		
		
		// input.tap is indexed by camera index and holds the object tapped through that camera.
		if(input.tap[uiCameraIndex] == buttonHotel.gameObject){
			int nMaxHp = CommonProcess.GetMaxHP();
			int nNowHp = UserDataManager.GetHP();
			// At full HP the hotel tap is ignored and no dialog opens.
			if(nMaxHp == nNowHp) return;

			dialogStay.SetActive(true);

			// The price equals the missing HP, e.g. max 100 and now 70 cost 30; the StayPrice
			// component is fetched once and cached.
			int nStayPrice = nMaxHp - nNowHp;
			if(stayPrice == null) stayPrice = dialogStay.GetComponent<StayPrice>();
			stayPrice.SetPrice(nStayPrice);
			
			dialogStay.startDialog(fadeManager);
			state = CAMP_STATE.STAY;
			return;
		}
		if(input.tap[uiCameraIndex] == buttonShop.gameObject){
			dialogItemList.SetActive(true);
			dialogItemList.StartListDialog();
			state = CAMP_STATE.ITEM_LIST_IN;
			return;
		}

	}

	private void Stay(){

		// On confirm (RESULT_1), a shortfall of money closes this dialog and opens the point-shop
		// offer instead; otherwise HP is restored to max and the price deducted. EndDialog then
		// lets the dialog reach END on later frames.
		if(dialogStay.GetState() == DIALOG_STATE.CLOSE_WAIT){
			if(dialogStay.GetResultState() == DIALOG_STATE.RESULT_1){
				if(UserDataManager.GetMoney () < stayPrice.GetPrice()){
					dialogStay.EndDialog();
					
					dialogMovePointShop.SetActive (true);
					dialogMovePointShop.startDialog(fadeManager); 
					state = CAMP_STATE.DIALOG_MOVE_POINT_SHOP;
					return;
				}
			
				UserDataManager.SetHP(CommonProcess.GetMaxHP());
				UserDataManager.AddNowMoney(-stayPrice.GetPrice());
			}

			dialogStay.EndDialog();
			return;
		}

		
		if(dialogStay.GetState() == DIALOG_STATE.RESULT_1){
			dialogStay.SetActive(false);
			touchManager.UseCameraAll();
			state = CAMP_STATE.MAIN;
		}
		if(dialogStay.GetState() == DIALOG_STATE.END){
			dialogStay.SetActive(false);
			touchManager.UseCameraAll();
			state = CAMP_STATE.MAIN;
		}

	}

	private void ItemListIn(){

		// Waits for the list's opening animation before showing the item tutorial or initialising
		// the list.
		if(dialogItemList.GetState() != LIST_DIALOG_STATE.ANIMA_END) return;
		
		if(UserDataManager.GetTutorialFlag(SaveParamConst.TUTORIAL_ITEM) == false){
			selectTutorialSaveIndex = SaveParamConst.TUTORIAL_ITEM;
			dialogTutorial.SetActive (true);
			dialogTutorial.startDialog(fadeManager, 4); 
			nextState = CAMP_STATE.ITEM_LIST;
			state = CAMP_STATE.TUTORIAL;
		}else{
			dialogItemList.Init();
			state = CAMP_STATE.ITEM_LIST;
		}
	}

	private void ItemList(){

		if(dialogItemList.GetState() == LIST_DIALOG_STATE.CLOSE_WAIT){
			// Reloads the slots so that items bought in the list show in the camp view before it
			// closes.
			UserDataManager.LoadItemSlot();
			campItemSlotView.UpdateSlot(UserDataManager.itemSlotList);
			dialogItemList.EndListDialog();
			return;
		}
		if(dialogItemList.GetState() == LIST_DIALOG_STATE.END){
			dialogItemList.SetActive(false);
			state = CAMP_STATE.MAIN;
		}
	}

	private void MovePointShop(){
		
		if(dialogMovePointShop.GetState() == DIALOG_STATE.CLOSE_WAIT){
			dialogMovePointShop.EndDialog();
			return;
		}
		
		// Confirm starts the fade to the PointShop scene; SCENE_MOVE has no case in Update, so the
		// camp stops handling input.
		if(dialogMovePointShop.GetState() == DIALOG_STATE.RESULT_1){
			fadeManager.PlayFadeAnima(new string[]{"PointShop"});
			state = CAMP_STATE.SCENE_MOVE;
			return;
		}
		
		if(dialogMovePointShop.GetState() == DIALOG_STATE.END){
			touchManager.UseCameraAll();
			// The stay dialog was left active when this offer opened, so it is hidden here.
			dialogStay.SetActive(false);
			touchManager.UseCameraAll();
			state = CAMP_STATE.MAIN;
			return;
		}
		
	}

	private void DialogTutorial(){

		if(dialogTutorial.GetState() == DIALOG_STATE.CLOSE_WAIT){
			// The flag is saved on close so that this tutorial is not shown again.
			UserDataManager.SetTutorialFlag (selectTutorialSaveIndex, true);

			dialogTutorial.EndDialog();
			return;
		}
		if(dialogTutorial.GetState() == DIALOG_STATE.END){
			touchManager.UseCameraAll();
			dialogTutorial.SetActive(false);

			// When the tutorial came from ItemListIn, the list Init skipped there runs now.
			if(nextState == CAMP_STATE.ITEM_LIST) {
				dialogItemList.Init();
			}
			state = nextState;
			return;
		}
	}
}
