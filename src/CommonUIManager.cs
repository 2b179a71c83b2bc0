/*
 * Runs the shared UI bar as a small state machine. Update dispatches on state: it runs Init once,
 * then handles taps in the main bar or in one of three pop-out panels (menu, other, shop). After
 * that it regenerates HP and refreshes the level, experience, HP and money displays from
 * UserDataManager flags. Opening or closing a panel plays its clip forward or backward and parks
 * the state in ANIMA_WAIT; animation events check the clip speed sign to tell open from close and
 * move the state on. Taps come from the TouchManager supplied by FadeManager, and most buttons
 * start scene fades through FadeManager.
 */
using UnityEngine;

public class CommonUIManager : MonoBehaviour {

	// UIボタンのインデックス
	private const int INDEX_ADVENTURE = 0;
	private const int INDEX_MOVE = 1;
	private const int INDEX_CAMP = 2;
	private const int INDEX_SHOP = 3;
	private const int INDEX_MENU = 4;
	private const int INDEX_OTHER = 5;
	/// <summary>
	/// Indices above INDEX_OTHER (6 to 14) are the pop-out panel buttons nested under the Shop,
	/// Menu and Other buttons; Init deactivates them.
	/// </summary>
	private const int INDEX_ITEM_SHOP = 6;
	private const int INDEX_POINT_SHOP = 7;
	private const int INDEX_QUEST = 8;
	private const int INDEX_MEMORY = 9;
	private const int INDEX_DATA = 10;
	private const int INDEX_SOUND = 11;
	private const int INDEX_HOW_TO = 12;
	private const int INDEX_RECOMMEND = 13;
	private const int INDEX_TITLE = 14;

	// インスペクタから設定
	[SerializeField]
	private COMMON_UI_STATE state;

	/// <summary>
	/// These three are filled only by Init, so the serialized state has to start at INIT for the
	/// handlers in Update to find them.
	/// </summary>
	private FadeManager fadeManager;
	private TouchManager touchManager;
	private SoundManager soundManager;

	/// <summary>
	/// Stays null when the scene has no Camera_Main object; HP recovery then falls back to
	/// UserDataManager.AddHP and the Adventure hold gesture is ignored.
	/// </summary>
	private GameMainManager gameMainManager = null;

	[SerializeField]
	private Camera uICamera;
	/// <summary>
	/// Slot returned by touchManager.AddCamera for uICamera; it indexes input.push and input.tap,
	/// and stays -1 until Init runs.
	/// </summary>
	private int cameraIndex = -1;

	[SerializeField]
	private SpriteRenderer titleImage;

	/// <summary>
	/// Fifteen slots filled by SetButtonList in Awake, addressed by the INDEX_ constants.
	/// </summary>
	private ButtonObject[] buttonList;
	private SpriteRenderer sceneTitle;
	[SerializeField]
	private ButtonObject buttonPlus;
	[SerializeField]
	private SpriteNumber lv;
	[SerializeField]
	private SpriteNumber myMoney;
	[SerializeField]
	private GameObject statusWindow;
	private ParamBar nowExpBar;
	private ParamBar nowHpBar;

	/// <summary>
	/// When false, Init deactivates both the status window and the money window.
	/// </summary>
	[SerializeField]
	private bool isStatusWindowView = true;
	[SerializeField]
	private GameObject myMoneyWindow;

	[SerializeField]
	private GameObject targetBackWindow;

	/// <summary>
	/// Element 0 is the unpressed sprite and element 1 the pressed sprite; spritesSoundOff uses the
	/// same layout.
	/// </summary>
	[SerializeField]
	private Sprite[] spritesSoundOn;
	[SerializeField]
	private Sprite[] spritesSoundOff;

	[SerializeField]
	private bool isTargetWindowView;

	// お薦めURL
	[SerializeField]
	private string recommendURL = "http://recommend.example/contents/";

	public COMMON_UI_STATE GetState(){
		return state;
	}

	/// <summary>
	/// Runs before any Update, so buttonList, sceneTitle and the two bars exist by the time Init
	/// and the Get*UIHeight methods use them; each Transform.Find path must exist in the hierarchy
	/// or the following GetComponent call is made on null.
	/// </summary>
	void Awake(){
		// 初期化処理
		SetButtonList();
		SpriteScreenPosition script = null;
		for(int i = 0; i < buttonList.Length; ++i ){
			// ボタンの座標変更などをするスクリプトを許可があれば取得する
			script = buttonList[i].GetComponent<SpriteScreenPosition>();
			// The component is optional per button; only buttons that have one receive the UI
			// camera.
			if(script == null){ continue;}
			script.uiCamera = uICamera;
		}
		// シーンタイトルの取得
		Transform objTf = transform.Find("SceneTitleBack");
		sceneTitle = objTf.GetComponent<SpriteRenderer>();

		// ステータスのセット
		objTf = statusWindow.transform.Find("ExpBar");
		nowExpBar = objTf.GetComponent<ParamBar>();
		objTf = statusWindow.transform.Find("HpBar");
		nowHpBar = objTf.GetComponent<ParamBar>();
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// ANIMA_WAIT and END have no case, so while a panel animates or after a scene change is
		// requested no taps are handled, while the status refresh below still runs.
		switch(state){
		case COMMON_UI_STATE.INIT:
			Init();
			break;
		case COMMON_UI_STATE.MAIN:
			Process();
			break;
		case COMMON_UI_STATE.OPEN_MENU:
			MenuProcess();
			break;
		case COMMON_UI_STATE.OPEN_OTHER:
			OtherProcess();
			break;
		case COMMON_UI_STATE.OPEN_SHOP:
			ShopProcess();
			break;
		}
		// Runs in every state, including the frame Init completes; UpdateLv comes before UpdateExp
		// and UpdateHp because both look up the level table with lv.GetNumber().
		HpRecovery();
		UpdateLv();
		UpdateExp();
		UpdateHp();
		UpdateMyMoney();
	}

	/// <summary>
	/// 回復可能ならtrueを返し、不可ならfalseを返す
	/// </summary>
	/// <returns><c>true</c>, if recovery check was HPed, <c>false</c> otherwise.</returns>
	public bool HpRecoveryCheck(){
		// diff is negative once the stored recovery deadline has passed.
		System.DateTime recoveryTime = UserDataManager.GetRecoveryTime();
		System.TimeSpan diff = recoveryTime - System.DateTime.Now;
		int time = CommonProcess.GetHpRecoveryTime();

		// More than one second overdue: the missed ticks are granted at once and the next deadline
		// keeps the tick phase, then false is returned so HpRecovery adds nothing more. With time
		// 300 and 700 seconds overdue, 700 / 300 = 2, so addHp is 2 * HP_RECOVERY_NUM +
		// HP_RECOVERY_NUM before CheckRecoveryHpBonus, and the next deadline is now + (300 - 700 %
		// 300) = now + 200 seconds.
		if(diff.TotalSeconds < -1){
			// 回復時間をオーバーしているので回復
			int secTotal = (int)diff.TotalSeconds;
			secTotal *= -1;

			int addHp = (secTotal / time) * ParamConst.HP_RECOVERY_NUM + ParamConst.HP_RECOVERY_NUM;
			UserDataManager.AddHP(CommonProcess.CheckRecoveryHpBonus(addHp));
			
			System.DateTime newTime = System.DateTime.Now;
			UserDataManager.SetRecoveryTime(newTime.AddSeconds(time - (secTotal % time)));
			return false;
		}else if(diff.TotalSeconds > 0){
			// 目標時間より現在時間が小さい
			return false;
		}
		
		//回復
		UserDataManager.SetRecoveryTime(System.DateTime.Now.AddSeconds(time));
		// Reached only when the deadline fell within the last second (diff from -1 to 0); the next
		// deadline is set one full interval ahead and the caller applies a single tick.
		return true;
	}

	/// <summary>
	/// Applies one HP_RECOVERY_NUM tick only when HpRecoveryCheck reports a due tick and HP is
	/// below CommonProcess.GetMaxHP(); overdue catch-up happens inside HpRecoveryCheck itself.
	/// </summary>
	private void HpRecovery(){
		if(!HpRecoveryCheck()){
			return;
		}

		int maxHp = CommonProcess.GetMaxHP();
		if(UserDataManager.GetHP() >= maxHp){
			return;
		}

		// With a GameMainManager present, the tick goes through RecoveryPlayerHp with factor 1.0f
		// instead of writing UserDataManager directly.
		if(gameMainManager != null){
			gameMainManager.RecoveryPlayerHp(ParamConst.HP_RECOVERY_NUM, 1.0f);
		}else{
			UserDataManager.AddHP( ParamConst.HP_RECOVERY_NUM );
		}
	}

	// 初期化処理
	private void Init(){
		// Requires an object named FadeManager in the loaded scenes; the touch and sound managers
		// are taken from it rather than looked up separately.
		GameObject obj = GameObject.Find ("FadeManager");
		fadeManager = obj.GetComponent<FadeManager>();
		touchManager = fadeManager.GetTouchManager();
		soundManager = fadeManager.GetSoundManager();

		// Registers uICamera with the touch system; the returned slot is used for every collider
		// registration and input lookup in this class.
		cameraIndex = touchManager.AddCamera(uICamera);

		obj = GameObject.Find("Camera_Main");
		if(obj != null){
			gameMainManager = obj.GetComponent<GameMainManager>();
		}

		// Done in Init rather than Awake because it needs touchManager and soundManager.
		for(int i = 0; i < buttonList.Length; ++i){
			// タッチ対象にコライダーを加える
			touchManager.AddCollider2d(cameraIndex, buttonList[i].GetCollider());
			// 各UIボタンの初期化
			buttonList[i].ButtonInit(cameraIndex, touchManager, soundManager);
			// 隠すボタンは消す
			if(i > INDEX_OTHER){
				// Indices 6 to 14 start inactive, although their colliders are still registered
				// above.
				buttonList[i].gameObject.SetActive(false);
			}
		}
		// プラスボタン初期化
		buttonPlus.ButtonInit(cameraIndex, touchManager, soundManager);
		// タッチ対象にコライダーを加える
		touchManager.AddCollider2d(cameraIndex, buttonPlus.GetCollider());
		// 音楽をオンオフで画像を変更する
		bool isPlay = UserDataManager.IsPlaySound();
		// Uses the saved preference so the button shows the current sound state before any toggle.
		if(isPlay){
			buttonList[INDEX_SOUND].SetNonePushSprite(spritesSoundOn[0]);
			buttonList[INDEX_SOUND].SetPushSprite(spritesSoundOn[1]);
		}else{
			buttonList[INDEX_SOUND].SetNonePushSprite(spritesSoundOff[0]);
			buttonList[INDEX_SOUND].SetPushSprite(spritesSoundOff[1]);
		}

		// SetTitle reads fadeManager, so it must run after the lookup above.
		SetTitle();

		// LVの表示
		lv.Set(UserDataManager.GetLV());

		// ステータスに情報をセットする
		string[] levelData;
		// The level table row is fetched for the level just shown in lv; its NEXT_EXP and MAX_HP
		// cells become the bar maxima, and int.Parse throws on a non-numeric cell.
		CommonProcess.GetPlayerData(lv.GetNumber(), out levelData);
		nowExpBar.Set(UserDataManager.GetExp(), int.Parse( levelData[ParamConst.PLAYER_PARAM_NEXT_EXP] ));
		nowHpBar.Set(UserDataManager.GetHP(), int.Parse( levelData[ParamConst.PLAYER_PARAM_MAX_HP] ));

		// 所持金
		myMoney.Set(UserDataManager.GetMoney());

		// ウィンドウの開閉
		if(!isStatusWindowView){
			statusWindow.SetActive(false);
			myMoneyWindow.SetActive(false);
		}

		// ターゲットウィンドウ（ワールドマップ専用)
		if(!isTargetWindowView){
			targetBackWindow.SetActive(false);
		}


		// Leaving INIT here makes Init run only once per entry into that state.
		state = COMMON_UI_STATE.MAIN;
	}

	// シーン名からウインドウの文字を変更する
	private void SetTitle(){
		// Maps the current scene name to a sprite in the ui_texture01 atlas; WorldMap uses
		// Title_Move and Shop uses Title_ItemShop, while any other scene, or a name missing from
		// the atlas, leaves titleImage.sprite null.
		string sceneName = fadeManager.GetCurrentSceneName();
		Sprite[] sp = Resources.LoadAll<Sprite>("Textures/ui_texture01");
		switch(sceneName){
		case "Adventure":
			titleImage.sprite = System.Array.Find(sp, (sprite) => sprite.name.Equals ("Title_Adventure"));
			break;
		case "Camp":
			titleImage.sprite = System.Array.Find(sp, (sprite) => sprite.name.Equals ("Title_Camp"));
			break;
		case "Data":
			titleImage.sprite = System.Array.Find(sp, (sprite) => sprite.name.Equals ("Title_Data"));
			break;
		case "HowTo":
			titleImage.sprite = System.Array.Find(sp, (sprite) => sprite.name.Equals ("Title_HowTo"));
			break;
		case "Memory":
			titleImage.sprite = System.Array.Find(sp, (sprite) => sprite.name.Equals ("Title_Memory"));
			break;
		case "WorldMap":
			titleImage.sprite = System.Array.Find(sp, (sprite) => sprite.name.Equals ("Title_Move"));
			break;
		case "PointShop":
			titleImage.sprite = System.Array.Find(sp, (sprite) => sprite.name.Equals ("Title_PointShop"));
			break;
		case "Quest":
			titleImage.sprite = System.Array.Find(sp, (sprite) => sprite.name.Equals ("Title_Quest"));
			break;
		case "Shop":
			titleImage.sprite = System.Array.Find(sp, (sprite) => sprite.name.Equals ("Title_ItemShop"));
			break;
		default:
			titleImage.sprite = null;
			break;

		}
	}

	/// <summary>
	/// WORLD_STATE.ALL shows Title_WorldMap and every other value Title_Move, the sprite SetTitle
	/// picks for the WorldMap scene.
	/// </summary>
	public void SetTitleMove(WORLD_STATE _state){
		Sprite[] sp = Resources.LoadAll<Sprite>("Textures/ui_texture01");
		string spriteName = "Title_Move";
		if(_state == WORLD_STATE.ALL){
			spriteName = "Title_WorldMap";
		}
		titleImage.sprite = System.Array.Find(sp, (sprite) => sprite.name.Equals (spriteName));

	}



	// UIボタンを配列に格納
	private void SetButtonList(){
		// Size 15 matches INDEX_ADVENTURE through INDEX_TITLE; the six top-level buttons are
		// direct children and the rest are found under the Shop, Menu and Other buttons, so those
		// three slots must be filled first.
		buttonList = new ButtonObject[15];
		Transform objTf = transform.Find("ButtonAdventure");
		buttonList[INDEX_ADVENTURE] = objTf.GetComponent<ButtonObject>();
		objTf = transform.Find("ButtonMove");
		buttonList[INDEX_MOVE] = objTf.GetComponent<ButtonObject>();
		objTf = transform.Find("ButtonCamp");
		buttonList[INDEX_CAMP] = objTf.GetComponent<ButtonObject>();
		objTf = transform.Find("ButtonShop");
		buttonList[INDEX_SHOP] = objTf.GetComponent<ButtonObject>();
		objTf = transform.Find("ButtonMenu");
		buttonList[INDEX_MENU] = objTf.GetComponent<ButtonObject>();
		objTf = transform.Find("ButtonOther");
		buttonList[INDEX_OTHER] = objTf.GetComponent<ButtonObject>();
		objTf = buttonList[INDEX_SHOP].transform.Find("ButtonItemShop");
		buttonList[INDEX_ITEM_SHOP] = objTf.GetComponent<ButtonObject>();
		objTf = buttonList[INDEX_SHOP].transform.Find("ButtonPointShop");
		buttonList[INDEX_POINT_SHOP] = objTf.GetComponent<ButtonObject>();
		objTf = buttonList[INDEX_MENU].transform.Find("ButtonQuest");
		buttonList[INDEX_QUEST] = objTf.GetComponent<ButtonObject>();
		objTf = buttonList[INDEX_MENU].transform.Find("ButtonMemory");
		buttonList[INDEX_MEMORY] = objTf.GetComponent<ButtonObject>();
		objTf = buttonList[INDEX_MENU].transform.Find("ButtonData");
		buttonList[INDEX_DATA] = objTf.GetComponent<ButtonObject>();
		objTf = buttonList[INDEX_OTHER].transform.Find("ButtonSound");
		buttonList[INDEX_SOUND] = objTf.GetComponent<ButtonObject>();
		objTf = buttonList[INDEX_OTHER].transform.Find("ButtonHowTo");
		buttonList[INDEX_HOW_TO] = objTf.GetComponent<ButtonObject>();
		objTf = buttonList[INDEX_OTHER].transform.Find("ButtonRecommend");
		buttonList[INDEX_RECOMMEND] = objTf.GetComponent<ButtonObject>();
		objTf = buttonList[INDEX_OTHER].transform.Find("ButtonTitle");
		buttonList[INDEX_TITLE] = objTf.GetComponent<ButtonObject>();

	}

	// メインメニュー
	private void Process(){
		// input.push and input.tap are compared per camera slot against button GameObjects.
		InputData input = touchManager.GetInputData();
		
		// Pressing or holding the Adventure button inside the Adventure scene forwards to
		// GameMainManager.UIPushShowStatus and returns, so that frame's tap checks are skipped.
		if (input.phase == TouchPhase.Began || input.phase == TouchPhase.Stationary) {
			if (input.push [cameraIndex] == buttonList [INDEX_ADVENTURE].gameObject) {
				if(!fadeManager.IsSceneLoaded("Adventure")){
					return;
				}
				if(gameMainManager == null){
					return;
				}
				gameMainManager.UIPushShowStatus();
				return;
			}
		}

		// All remaining buttons act on touch release only.
		if (input.phase != TouchPhase.Ended) {
			return;
		}

		// The menu is the only panel whose own button is disabled while open; MenuCloseUseButton
		// re-enables it from a close animation event.
		if (input.tap [cameraIndex] == buttonList [INDEX_MENU].gameObject) {
			// ボタンが使えないならスキップ
			if(buttonList [INDEX_MENU].IsNotUse()){
				return;
			}

			// メニューのオープンアニメーション
			animation["CommonUI_OpenMenu"].speed = 1.0f;
			animation["CommonUI_OpenMenu"].time = 0.0f;
			animation.Play("CommonUI_OpenMenu");

			// Touch is narrowed to the UI camera and the three submenu colliders until a close
			// event calls UseCameraAll.
			touchManager.UseCameraIndexOnly(cameraIndex);
			buttonList [INDEX_MENU].SetUseButton(false);
			touchManager.SelectUse(
				new BoxCollider2D[]{ 
					buttonList [INDEX_QUEST].GetCollider (),
					buttonList [INDEX_MEMORY].GetCollider (),
					buttonList [INDEX_DATA].GetCollider ()
				});
			state = COMMON_UI_STATE.ANIMA_WAIT;
		} else if (input.tap [cameraIndex] == buttonList [INDEX_OTHER].gameObject) {
			if(buttonList [INDEX_OTHER].IsNotUse()){
				return;
			}
			// その他のオープンアニメーション
			animation["CommonUI_OpenOther"].speed = 1.0f;
			animation["CommonUI_OpenOther"].time = 0.0f;
			animation.Play("CommonUI_OpenOther");
			
			touchManager.UseCameraIndexOnly(cameraIndex);
			touchManager.SelectUse(
				new BoxCollider2D[]{ 
					buttonList [INDEX_SOUND].GetCollider (),
					buttonList [INDEX_HOW_TO].GetCollider (),
					buttonList [INDEX_RECOMMEND].GetCollider (),
					buttonList [INDEX_TITLE].GetCollider ()
				});
			state = COMMON_UI_STATE.ANIMA_WAIT;
		} else if (input.tap [cameraIndex] == buttonList [INDEX_SHOP].gameObject) {
			if(buttonList [INDEX_SHOP].IsNotUse()){
				return;
			}
			// ショップのオープンアニメーション
			animation["CommonUI_OpenShop"].speed = 1.0f;
			animation["CommonUI_OpenShop"].time = 0.0f;
			animation.Play("CommonUI_OpenShop");
			touchManager.UseCameraIndexOnly(cameraIndex);
			touchManager.SelectUse(
				new BoxCollider2D[]{ 
					buttonList [INDEX_ITEM_SHOP].GetCollider (),
					buttonList [INDEX_POINT_SHOP].GetCollider ()});
			state = COMMON_UI_STATE.ANIMA_WAIT;
		} else if (input.tap [cameraIndex] == buttonList [INDEX_ADVENTURE].gameObject) {
			if(buttonList [INDEX_ADVENTURE].IsNotUse()){
				return;
			}

			if(!fadeManager.IsSceneLoaded("Adventure")){
				fadeManager.PlayFadeAnima(new string[]{"Adventure"});
			}
		}else if(input.tap[cameraIndex] == buttonList[INDEX_CAMP].gameObject){
			if(buttonList [INDEX_CAMP].IsNotUse()){
				return;
			}

			if(!fadeManager.IsSceneLoaded("Camp")){
				fadeManager.PlayFadeAnima(new string[]{"Camp"});
			}
		}else if(input.tap[cameraIndex] == buttonList[INDEX_MOVE].gameObject){
			// 移動
			if(buttonList [INDEX_MOVE].IsNotUse()){
				return;
			}

			if(!fadeManager.IsSceneLoaded("WorldMap")){
				fadeManager.PlayFadeAnima(new string[]{"WorldMap"});
			}
		}else if(input.tap[cameraIndex] == buttonPlus.gameObject){
			// 魔法商店へ移動
			if(!buttonPlus.IsUseButton()){
				return;
			}
			
			if(!fadeManager.IsSceneLoaded("PointShop")){
				fadeManager.PlayFadeAnima(new string[]{"PointShop"});
				// END stops further tap handling and is set only when a fade was actually started.
				state = COMMON_UI_STATE.END;
			}
		}
	}

	// メニューオープン処理
	private void MenuProcess(){
		InputData input = touchManager.GetInputData ();

		// タッチ終了時のみ許可
		if(input.phase != TouchPhase.Ended){
			return;
		}
		// A release that hit nothing on the UI camera closes the panel.
		if (input.tap [cameraIndex] == null) {
			// 閉じるアニメーション
			CloseMenu();
		} else if (input.tap [cameraIndex] == buttonList [INDEX_QUEST].gameObject) {
			if(buttonList [INDEX_QUEST].IsNotUse()){
				return;
			}
	
			// クエスト・アチーブへ移動
			if(fadeManager.IsSceneLoaded("Quest")){
				CloseMenu();
			}else{
				fadeManager.PlayFadeAnima(new string[]{"Quest"});
			}
			return;
		}
		else if (input.tap [cameraIndex] == buttonList [INDEX_MEMORY].gameObject) {
			// 思い出へ移動
			if(buttonList [INDEX_MEMORY].IsNotUse()){
				return;
			}

			if(fadeManager.IsSceneLoaded("Memory")){
				CloseMenu();
			}else{
				fadeManager.PlayFadeAnima(new string[]{"Memory"});
			}
			return;
		}
		else if (input.tap [cameraIndex] == buttonList [INDEX_DATA].gameObject) {
			// データへ移動
			if(buttonList [INDEX_DATA].IsNotUse()){
				return;
			}

			if(fadeManager.IsSceneLoaded("Data")){
				CloseMenu();
			}else{
				// Set before PlayFadeAnima so the flag is in place when the Data fade begins.
				fadeManager.SetFadeOutWait(true);
				fadeManager.PlayFadeAnima(new string[]{"Data"});
			}

			return;
		}
	}

	// メニューを閉じる
	private void CloseMenu(){
		// Speed -1 with time set to the clip length runs the open clip backwards from its end; the
		// negative speed is what the close events test for.
		animation["CommonUI_OpenMenu"].speed = -1.0f;
		animation["CommonUI_OpenMenu"].time = animation["CommonUI_OpenMenu"].length;
		animation.Play("CommonUI_OpenMenu");
		state = COMMON_UI_STATE.ANIMA_WAIT;
	}

	// その他オープン処理
	private void OtherProcess(){
		InputData input = touchManager.GetInputData();
		
		// タッチ終了時のみ許可
		if(input.phase != TouchPhase.Ended){
			return;
		}
		// Same pattern as MenuProcess, except HowTo and Title set END once a fade starts, and
		// Title fades without checking whether it is already loaded.
		if(input.tap[cameraIndex] == null){
			// 閉じるアニメーション
			CloseOther();
		}else if(input.tap[cameraIndex] == buttonList[INDEX_HOW_TO].gameObject){

			if(buttonList [INDEX_HOW_TO].IsNotUse()){
				return;
			}

			// つかいかたへ移動
			if(fadeManager.IsSceneLoaded("HowTo")){
				CloseOther();
			}else{
				fadeManager.PlayFadeAnima(new string[]{"HowTo"});
				state = COMMON_UI_STATE.END;
			}
		}else if(input.tap[cameraIndex] == buttonList[INDEX_TITLE].gameObject){
			// タイトルへ移動
			if(buttonList [INDEX_TITLE].IsNotUse()){
				return;
			}

			fadeManager.PlayFadeAnima(new string[]{"Title"});
			state = COMMON_UI_STATE.END;
		}else if(input.tap[cameraIndex] == buttonList[INDEX_SOUND].gameObject){
			// サウンドオフ処理
			if(buttonList [INDEX_SOUND].IsNotUse()){
				return;
			}
			// Sound and Recommend act in place and keep the panel open.
			SoundSwitch();
		}else if(input.tap[cameraIndex] == buttonList[INDEX_RECOMMEND].gameObject){
			// お薦めサイト
			if(buttonList [INDEX_RECOMMEND].IsNotUse()){
				return;
			}

			Application.OpenURL(recommendURL);
		}
	}

	/// <summary>
	/// サウンドのオンオフ処理
	/// </summary>
	private void SoundSwitch(){
		// The SoundManager flag is flipped first, then persisted and read back for the sprites and
		// BGM so all three agree; BGM indices 0 and 1 are both started or stopped.
		soundManager.SetPlaySound(!soundManager.IsPlaySound());
		UserDataManager.SetPlaySound (soundManager.IsPlaySound ());
		if(soundManager.IsPlaySound()){
			buttonList[INDEX_SOUND].SetNonePushSprite(spritesSoundOn[0]);
			buttonList[INDEX_SOUND].SetPushSprite(spritesSoundOn[1]);
			soundManager.PlayNowSetedBGM(0);
			soundManager.PlayNowSetedBGM(1);
		}else{
			buttonList[INDEX_SOUND].SetNonePushSprite(spritesSoundOff[0]);
			buttonList[INDEX_SOUND].SetPushSprite(spritesSoundOff[1]);
			soundManager.StopBGM(0);
			soundManager.StopBGM(1);
		}
	}

	// その他を閉じる
	private void CloseOther(){
		animation["CommonUI_OpenOther"].speed = -1.0f;
		animation["CommonUI_OpenOther"].time = animation["CommonUI_OpenOther"].length;
		animation.Play("CommonUI_OpenOther");
		state = COMMON_UI_STATE.ANIMA_WAIT;
	}

	private void ShopProcess(){
		InputData input = touchManager.GetInputData();
		
		// タッチ終了時のみ許可
		if(input.phase != TouchPhase.Ended){
			return;
		}
		// Unlike the other panels, the item and point shop buttons are not checked with IsNotUse.
		if(input.tap[cameraIndex] == null){
			// 閉じるアニメーション
			CloseShop();
		}else if(input.tap[cameraIndex] == buttonList[INDEX_ITEM_SHOP].gameObject){
			// アイテムショップへ移動
			if(fadeManager.IsSceneLoaded("Shop")){
				CloseShop();
			}else{
				fadeManager.PlayFadeAnima(new string[]{"Shop"});
				state = COMMON_UI_STATE.END;
			}
		}else if(input.tap[cameraIndex] == buttonList[INDEX_POINT_SHOP].gameObject){
			// 魔法商店へ移動
			if(fadeManager.IsSceneLoaded("PointShop")){
				CloseShop();
			}else{
				fadeManager.PlayFadeAnima(new string[]{"PointShop"});
				state = COMMON_UI_STATE.END;
			}
		}
	}

	/// <summary>
	/// Same reverse playback as CloseMenu, applied to the shop clip.
	/// </summary>
	private void CloseShop(){
		animation["CommonUI_OpenShop"].speed = -1.0f;
		animation["CommonUI_OpenShop"].time = animation["CommonUI_OpenShop"].length;
		animation.Play("CommonUI_OpenShop");
		state = COMMON_UI_STATE.ANIMA_WAIT;
	}

	// メニューオープンアニメーション終了のイベント
	public void MenuOpenAnimaEnd(){
		// Ignored while the clip plays in reverse, so only a completed open moves to OPEN_MENU.
		if(animation["CommonUI_OpenMenu"].speed <= 0.0f){
			return;
		}
		state = COMMON_UI_STATE.OPEN_MENU;
	}

	// メニュークローズ使用ボタンアニメイベント
	public void MenuCloseUseButton(){
		// Acts only during reverse playback, re-enabling the menu button that Process disabled.
		if(animation["CommonUI_OpenMenu"].speed >= 0.0f){
			return;
		}
		buttonList [INDEX_MENU].SetUseButton(true);	
	}

	// メニュークローズアニメーション終了のイベント
	public void MenuCloseAnimaEnd(){
		if(animation["CommonUI_OpenMenu"].speed >= 0.0f){
			return;
		}
		// Restores touch to all cameras, undoing UseCameraIndexOnly from the open step, then
		// returns to MAIN.
		touchManager.UseCameraAll();
		state = COMMON_UI_STATE.MAIN;
	}

	// その他オープンアニメーション終了のイベント
	public void OtherOpenAnimaEnd(){
		if(animation["CommonUI_OpenOther"].speed <= 0.0f){
			return;
		}
		state = COMMON_UI_STATE.OPEN_OTHER;
	}
	// その他クローズアニメーション終了のイベント
	public void OtherCloseAnimaEnd(){
		if(animation["CommonUI_OpenOther"].speed >= 0.0f){
			return;
		}
		touchManager.UseCameraAll();
		state = COMMON_UI_STATE.MAIN;
	}

	// ショップオープンアニメーション終了のイベント
	public void ShopOpenAnimaEnd(){
		if(animation["CommonUI_OpenShop"].speed <= 0.0f){
			return;
		}
		state = COMMON_UI_STATE.OPEN_SHOP;
	}
	// ショップクローズアニメーション終了のイベント
	public void ShopCloseAnimaEnd(){
		if(animation["CommonUI_OpenShop"].speed >= 0.0f){
			return;
		}
		touchManager.UseCameraAll();
		state = COMMON_UI_STATE.MAIN;
	}



	// 上の余白を求める
	public float GetTopUIHeight(){
		// Projects the top and bottom of the scene title sprite's bounds through uICamera and
		// returns their distance in screen pixels.
		Bounds boundBox = sceneTitle.sprite.bounds;

		// 上下位置
		Vector3 center = boundBox.center;
		float height = boundBox.extents.y;
		Vector3 topPos = uICamera.WorldToScreenPoint(new Vector3(center.x, center.y + height, 0));
		Vector3 bottomPos = uICamera.WorldToScreenPoint(new Vector3(center.x, center.y - height, 0));
		return topPos.y - bottomPos.y;
	}

	/// <summary>
	/// 下部のUIの高さを取得する
	/// </summary>
	/// <returns>The bottom UI height.</returns>
	public float GetBottomUIHeight(){
		// Same projection using the Adventure button's collider, plus a fixed 10 pixels: a
		// collider spanning 100 screen pixels gives 110.
		BoxCollider2D collider = buttonList[INDEX_ADVENTURE].GetCollider();
		Vector2 center = collider.center;
		Vector2 size = collider.size;
		Vector3 topPos = uICamera.WorldToScreenPoint(new Vector3(center.x, center.y + size.y / 2, 0));
		Vector3 bottomPos = uICamera.WorldToScreenPoint(new Vector3(center.x, center.y - size.y / 2, 0));
		return topPos.y - bottomPos.y + 10;

	}

	/// <summary>
	/// ステータスのLVを更新する
	/// </summary>
	private void UpdateLv(){
		// A level of 0 counts as not yet shown, so it is reloaded every frame until non-zero,
		// without consuming the dirty flag.
		if(lv.GetNumber() == 0){
			lv.Set(UserDataManager.GetLV());
		}else if(UserDataManager.IsLvUpdate()){
			lv.Set(UserDataManager.GetLV());
			UserDataManager.ResetLvUpdate();
		}
	}

	/// <summary>
	/// ステータスの経験値バーを更新する
	/// </summary>
	private void UpdateExp(){
		// Refreshes only when UserDataManager flags a change and clears the flag afterwards, so
		// each change is drawn once.
		if(!UserDataManager.IsExpUpdate()){
			return;
		}
		string[] datas;
		CommonProcess.GetPlayerData(lv.GetNumber(), out datas);
		nowExpBar.Set(UserDataManager.GetExp(), int.Parse(datas[ParamConst.PLAYER_PARAM_NEXT_EXP]));
		UserDataManager.ResetExpUpdate();
	}

	/// <summary>
	/// ステータスのHPバーを更新する
	/// </summary>
	private void UpdateHp(){
		
		if(!UserDataManager.IsHpUpdate()){
			return;
		}
		string[] datas;
		CommonProcess.GetPlayerData(lv.GetNumber(), out datas);
		nowHpBar.Set(UserDataManager.GetHP(), int.Parse(datas[ParamConst.PLAYER_PARAM_MAX_HP]));
		UserDataManager.ResetHpUpdate();

	}

	private void UpdateMyMoney(){
		if(!UserDataManager.IsMoneyUpdate()){
			return;
		}
		myMoney.Set(UserDataManager.GetMoney());
		UserDataManager.ResetMoneyUpdate();
	}

	// ボタンの使用条件をセットする
	public void SetUseButton(bool _flag){
		// With _flag true, every button except Adventure, Other, Title, Sound, HowTo and Recommend
		// is marked not usable and buttonPlus is disabled; with _flag false, all of them and
		// buttonPlus become usable again.
		buttonPlus.SetUseButton(!_flag);
		foreach(ButtonObject button in buttonList){
			// Matches on GameObject names, so renaming a button in the hierarchy changes which
			// ones stay usable.
			if(_flag && button.name == "ButtonAdventure"){
				continue;
			}
			if(_flag && button.name == "ButtonOther"){
				continue;
			}
			if(_flag && button.name == "ButtonTitle"){
				continue;
			}
			if(_flag && button.name == "ButtonSound"){
				continue;
			}
			if(_flag && button.name == "ButtonHowTo"){
				continue;
			}
			if(_flag && button.name == "ButtonRecommend"){
				continue;
			}

			button.SetNotUse(_flag);
		}
	}



}
