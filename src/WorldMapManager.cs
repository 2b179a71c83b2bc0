/*
 * Builds a world map with one button per distinct mission title reached so far, and sends the
 * player to the chart position of the tapped one. Update runs a small state machine. INIT runs
 * Init once to get the shared managers from the FadeManager object, register the UI camera and
 * build the buttons. MAIN then polls taps each frame until one starts the fade to the Adventure
 * scene and sets SCENE_MOVE, where Update does nothing. placeList and chartIdList grow together,
 * so one index pairs a button with its chart id.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------------------------
//!	@brief ワールドマップ管理
//!	到達したチャート位置までのミッションを場所(タイトル)ごとに並べ、タップした場所へ移動する
//--------------------------------------------------------------------
public class WorldMapManager : MonoBehaviour {

	[SerializeField]
	private WORLD_MAP_STATE state = WORLD_MAP_STATE.INIT;

	[SerializeField]
	private Camera uiCamera;

	// 移動先の並びの基準
	[SerializeField]
	private GameObject baseList;

	[SerializeField]
	private CommonUIManager commonUiManager;

	private FadeManager fadeManager;

	private TouchManager touchManager;

	private SoundManager soundManager;

	private int uiCameraIndex = -1;

	// 移動先ボタンと、そのチャート位置
	private List<ButtonObject> placeList = new List<ButtonObject>();
	private List<int> chartIdList = new List<int>();

	public WORLD_MAP_STATE GetState(){return state;}

	void Awake () {
		CommonProcess.CheckCommonObject();
	}

	// Update is called once per frame
	void Update () {
		switch(state){
		case WORLD_MAP_STATE.INIT://初期化
			Init ();
			break;
		case WORLD_MAP_STATE.MAIN:
			MainProcess();
			break;
		}
	}

	private void Init(){

		GameObject fadeObj = GameObject.Find("FadeManager");
		fadeManager = fadeObj.GetComponent<FadeManager>();
		touchManager = fadeManager.GetTouchManager();
		soundManager = fadeManager.GetSoundManager();

		// uiCameraIndex must be set before LoadPlace, because each button and collider is
		// registered under it and MainProcess reads taps by it.
		uiCameraIndex = touchManager.AddCamera(uiCamera);

		commonUiManager.SetTitleMove(WORLD_STATE.ALL);

		LoadPlace();

		state = WORLD_MAP_STATE.MAIN;
	}

	//--------------------------------------------------------------------
	//!	@brief 到達した最新のチャート位置までのミッションを、同じ場所は最初の1つだけ並べる
	//--------------------------------------------------------------------
	private void LoadPlace(){

		List<string> titleList = new List<string>();
		string[] chartParams;

		for(int id = 0; id <= UserDataManager.GetChartNewPosition(); ++id){
			if(!CommonProcess.GetChartParam(id, out chartParams)) continue;
			if(chartParams[ParamConst.CHART_PARAM_TYPE] != "mission" || titleList.Contains(chartParams[ParamConst.CHART_PARAM_TEXT])) continue;

			GameObject inst = Instantiate(Resources.Load("Prefabs/WorldMapItem")) as GameObject;
			inst.name = "Place_" + id;
			inst.transform.parent = baseList.transform;
			// Each button sits 1.2 units below the previous one, so the third (Count 2) is placed
			// at y = -2.4.
			inst.transform.localPosition = new Vector3(0, -(placeList.Count * 1.2f));
			inst.transform.Find("PlaceTitle").GetComponent<TextMesh>().text = chartParams[ParamConst.CHART_PARAM_TEXT];

			ButtonObject button = inst.GetComponent<ButtonObject>();
			button.ButtonInit(uiCameraIndex, touchManager, soundManager);
			touchManager.AddCollider2d(uiCameraIndex, button.GetCollider());

			titleList.Add(chartParams[ParamConst.CHART_PARAM_TEXT]);
			placeList.Add(button);
			chartIdList.Add(id);
		}
	}

	private void MainProcess(){

		InputData input = touchManager.GetInputData();

		// Only the frame a touch ends counts, and a tap on no listed button changes nothing.
		if(input.phase != TouchPhase.Ended) return;

		for(int i = 0; i < placeList.Count; ++i){
			if(input.tap[uiCameraIndex] != placeList[i].gameObject) continue;

			// 移動先のミッションは最初から(割り込みシーンから)始める
			UserDataManager.SetMovePosition(chartIdList[i]);
			UserDataManager.ResetFieldEnemyData();

			fadeManager.PlayFadeAnima(new string[]{"Adventure"});
			state = WORLD_MAP_STATE.SCENE_MOVE;
			return;
		}
	}
}
