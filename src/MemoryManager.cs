/*
 * Builds a scrollable list of MemoryData entries found under baseList and keeps only those
 * unlocked by the saved chart position. It plays the event script of a tapped entry through
 * eventManager, then returns to the list. Update drives a state machine: INIT runs once, SELECT
 * handles taps and refreshes the scroll range every frame, ALL_OPEN and ALL_CLOSE expand or
 * collapse entries over several frames, and TUTORIAL and REVIEW wait on dialogs. Opening and
 * closing a page go through MEMORY_IN_ANIMA and MEMORY_OUT_ANIMA, which Update ignores; InAnimaEnd
 * and OutAnimaEnd, called from outside, end them.
 */
using UnityEngine;
using System.Collections.Generic;

public class MemoryManager : MonoBehaviour
{
	[SerializeField]
	private MEMORY_STATE state;
	[SerializeField]
	private Camera uiCamera;
	/// <summary>
	/// Index given by touchManager.AddCamera; taps are looked up per camera with it in input.tap.
	/// </summary>
	private int uiCameraIndex = -1;
	[SerializeField]
	private Camera scrollListCamera;
	private int scrollListCameraIndex = -1;
	[SerializeField]
	private Camera memoryCamera;
	[SerializeField]
	private SpriteRenderer pageWindow;
	[SerializeField]
	private GameObject pageObject;
	[SerializeField]
	private SpriteRenderer whiteFade;
	[SerializeField]
	private GameObject baseList;
	[SerializeField]
	private GameObject scrollBar;
	private FadeManager fadeManager;
	private TouchManager touchManager;
	private SoundManager soundManager;
	private ScrollItemList scrollItemList;
	private CommonUIManager commonUIManager;
	private AdManager adManager;

	[SerializeField]
	ButtonObject buttonListClose;
	[SerializeField]
	ButtonObject buttonListOpen;
	[SerializeField]
	private EventManager eventManager;
	[SerializeField]
	private List<MemoryData> memoryList = new List<MemoryData>();
	private bool isHideAd;

	[SerializeField]
	private Camera[] cameraList;
	[SerializeField]
	private TextAsset selectMemoryFile;
	/// <summary>
	/// Cursor for AllClose, also counted up by AllOpen to act on every second frame.
	/// </summary>
	private int listIndex;

	[SerializeField]
	private AudioClip mainBgm;
	private int mainBgmIndex = -1;
	[SerializeField]
	private AudioClip selectSe;
	private int selectSeIndex = -1;

	[SerializeField]
	private DialogTutorial dialogTutorial;
	[SerializeField]
	private DialogReview dialogReview;

	public MEMORY_STATE GetState()
	{
		return state;
	}
	
	private void Awake()
	{
		CommonProcess.CheckCommonObject();
		if (dialogTutorial != null)
		{
			dialogTutorial.SetActive(false);
		}
		if (dialogReview != null)
		{
			dialogReview.SetActive(false);
		}
	}

	private void Start ()
	{
	}

	private void Update()
	{
		switch(state)
		{
		case MEMORY_STATE.INIT:
			Init();
			break;
		case MEMORY_STATE.SELECT:
			Select();
			SetScrollItem(false);
			scrollItemList.Scroll(true);
			break;
		case MEMORY_STATE.MEMORY:
			Memory();
			break;
		case MEMORY_STATE.ALL_OPEN:
			AllOpen();
			break;
		case MEMORY_STATE.ALL_CLOSE:
			AllClose();
			break;
		case MEMORY_STATE.TUTORIAL:
			DialogTutorial();
			break;
		case MEMORY_STATE.REVIEW:
			DialogReview();
			break;
		}
	 }

	private void Init()
	{
		UserDataManager.SetAttention("ATTENTION_MEMORY", SaveParamConst.ATTENTION_FLAG_NONE);

		GameObject obj;
		obj = GameObject.Find("FadeManager");
		fadeManager = obj.GetComponent<FadeManager>();
		touchManager = fadeManager.GetTouchManager();
		soundManager = fadeManager.GetSoundManager();

		obj = GameObject.Find("AdManager");
		adManager = obj.GetComponent<AdManager>();

		// Cameras are registered before the list is built because GetChildMemoryData and the
		// buttons need these indices, and SetScrollItem(true) must create scrollItemList before
		// MemoryData.Set receives it.
		uiCameraIndex = touchManager.AddCamera(uiCamera);
		scrollListCameraIndex = touchManager.AddCamera(scrollListCamera);
		obj = GameObject.Find("CommonUI");
		commonUIManager = obj.GetComponent<CommonUIManager>();

		buttonListClose.ButtonInit(uiCameraIndex, touchManager, soundManager);
		buttonListOpen.ButtonInit(uiCameraIndex, touchManager, soundManager);
		touchManager.AddCollider2ds(uiCameraIndex, new Collider2D[]{
			buttonListClose.GetCollider(), buttonListOpen.GetCollider()
		});
		SetScrollItem(true);

		GetChildMemoryData(baseList.transform);
		MemoryDataUnlockCheck();

		isHideAd = fadeManager.CameraAspectSetting(memoryCamera);

		SetMemoryPageScale();
		memoryCamera.enabled = false;

		mainBgmIndex = soundManager.AddBGM(mainBgm);
		selectSeIndex = soundManager.AddSE(selectSe);
		soundManager.PlayBGM(mainBgmIndex);

		Resources.UnloadUnusedAssets();

		// A first visit shows the tutorial dialog; SELECT starts only after DialogTutorial sees it
		// end.
		if(UserDataManager.GetTutorialFlag(SaveParamConst.TUTORIAL_MEMORY) == false)
		{
			dialogTutorial.SetActive(true);
			dialogTutorial.startDialog(fadeManager, 10);
			state = MEMORY_STATE.TUTORIAL;
		}
		else
		{
			state = MEMORY_STATE.SELECT;
		}
	}
	private void SetMemoryPageScale()
	{
		float wWidth, pWidth, scale;

		// Example: window width 6.4 and a 9:16 screen with orthographicSize 5 give pWidth 5.625,
		// cut to 5.62; scale 5.62 / 6.4 = 0.878 becomes 0.87 and the page moves up by (6.4 - 5.62)
		// / 2 = 0.39. The page is only ever shrunk, never enlarged.
		wWidth = pageWindow.sprite.bounds.size.x / pageWindow.transform.localScale.x;
		// 誤差回避
		wWidth = Mathf.Floor(wWidth * 100);
		wWidth /= 100;

		pWidth = memoryCamera.orthographicSize * ((float)Screen.width / (float)Screen.height) * 2;
		// 誤差回避
		pWidth = Mathf.Floor(pWidth * 100);
		pWidth /= 100;
		if(pWidth < wWidth)
		{
			scale = pWidth / wWidth;
			//誤差回避
			scale = Mathf.Floor(scale * 100);
			scale /= 100;
			pageObject.transform.localScale = new Vector3(scale, scale, 1);
			pageObject.transform.localPosition += new Vector3(0, (wWidth - pWidth) / 2, 0);
		}
	}
	
	public void GetChildMemoryData(Transform _transform)
	{
		// Walks the hierarchy depth first, adding each parent before its children, and registers
		// every ButtonObject with the scroll camera.
		foreach(Transform child in _transform)
		{
			ButtonObject button = child.GetComponent<ButtonObject>();
			if (button != null)
			{
				button.ButtonInit(scrollListCameraIndex, touchManager, soundManager);
				touchManager.AddCollider2d(scrollListCameraIndex, button.GetCollider());
			}
			MemoryData memory = child.GetComponent<MemoryData>();
			if (memory != null)
			{
				memory.Set(touchManager, scrollItemList, scrollListCameraIndex);
				memoryList.Add(memory);
			}
			GetChildMemoryData(child);
		}
	}

	private void MemoryDataUnlockCheck()
	{
		// Three passes in order: entries with a chart ID at or below the saved position unlock;
		// entries with a negative ID unlock if IsChildUnlocked reports true, which needs the first
		// pass done; all still locked are removed. Example: position 3 unlocks IDs 1 and 3 and
		// drops ID 5.
		int chart = UserDataManager.GetChartNewPosition();
		// 上位グループ解放チェック
		foreach(MemoryData memory in memoryList)
		{
			if (memory.GetChartID() < 0)
			{
				continue;
			}
			if (memory.GetChartID() <= chart)
			{
				memory.SetUnlock();
				continue;
			}
		}
		foreach(MemoryData memory in memoryList)
		{
			if (memory.GetChartID() >= 0)
			{
				continue;
			}
			if (memory.IsChildUnlocked())
			{
				memory.SetUnlock();
			}
		}
		for(int i=0;i < memoryList.Count; i++)
		{
			MemoryData memory = memoryList[i];
			if (memory.IsUnlock())
			{
				continue;
			}
			ButtonObject button = memory.GetComponent<ButtonObject>();
			touchManager.RemoveCollider(button.GetCollider());
			// Removing shifts later entries down, so i-- keeps the loop from skipping the next
			// one; a locked entry must carry a ButtonObject.
			memoryList.RemoveAt(i);
			GameObject.Destroy(memory.gameObject);
			i--;
		}
	}

	private void SetScrollCameraViewPortSize(float _height)
	{
		// スクロールカメラのビューポートサイズ設定
		float viewY = _height / Screen.height;
		float worldCloseHeight = buttonListClose.transform.localPosition.y - 0.5f;
		Vector3 ptStand = uiCamera.WorldToScreenPoint(new Vector3(0, worldCloseHeight, 0));
		// Example: Screen.height 1920 and _height 300 give a bottom of 0.156; if the point 0.5
		// below the close button is at pixel 1700, the height is (1700 - 300) / 1920 = 0.729.
		float viewHeight = (ptStand.y - _height) / Screen.height ;
		scrollItemList.SetCameraSize(viewY, viewHeight);
	}

	private void SetScrollItem(bool _isNew)
	{
		float max;
		float stand;
		float barMinY;
		float barMaxY;

		// スクリーンサイズ取得
		Rect rect = fadeManager.GetBottomAdBack().GetAdBackScreenRect();

		// 下操作バー取得
		float controlBarHeight = commonUIManager.GetBottomUIHeight();
		// Only the first call creates the list and sets its viewport; later calls from SELECT only
		// recompute the range.
		if (_isNew)
		{
			// インスタンス化
			scrollItemList = new ScrollItemList();

			// クラス設定
			scrollItemList.SetCamera(scrollListCamera);
			// スクロールカメラのビューポート設定
			SetScrollCameraViewPortSize(rect.height + controlBarHeight);
		}

		float waku = scrollListCamera.pixelHeight / 2;
		int down = Screen.height / 2;
		float topStandY = down + waku;
		Vector3 topStandPt = scrollListCamera.ScreenToWorldPoint(new Vector3(0, topStandY, 0));

		stand = topStandPt.y - 0.5f;
		barMinY = stand;
		float bottomStandY = rect.height + controlBarHeight;
		Vector3 bottomStandPt = scrollListCamera.ScreenToWorldPoint(new Vector3(0, bottomStandY, 0));
		int openNum = GetOpenNum();
		// Example: stand 3 with 20 open entries gives max 10 - 3 - 0.5 = 6.5; with 8 entries the
		// result 0.5 is raised to stand, so max and min are equal.
		max = openNum * 0.5f - stand - 0.5f;
		if(max < stand)
		{
			max = stand;
		}
		barMaxY = bottomStandPt.y + 0.5f;
		// リストにベースを渡す
		scrollItemList.SetListBase(baseList);
		// 最大値最小値を設定
		scrollItemList.SetScrollMaxMin(max, stand);
		// スクロールバー設定
		scrollItemList.SetScrollBar(scrollBar, barMinY, barMaxY);
		// 渡し
		scrollItemList.SetTouchManager(touchManager);
		// 初期化
		if (_isNew)
		{
			scrollItemList.Init();
		}
		else
		{
			scrollItemList.SetScrollBarPos();
		}
	}
	
	private void Select()
	{
		InputData input = touchManager.GetInputData();
		if (input.phase != TouchPhase.Ended)
		{
			return;
		}
		// Taps are ignored while IsMove reports the list moving.
		if (scrollItemList.IsMove())
		{
			return;
		}
		if (input.tap[uiCameraIndex] == buttonListClose.gameObject)
		{
			// AllClose walks memoryList backwards from this last index.
			listIndex = memoryList.Count - 1;
			state = MEMORY_STATE.ALL_CLOSE;
			return;
		}
		if (input.tap[uiCameraIndex] == buttonListOpen.gameObject)
		{
			listIndex = memoryList.Count - 1;
			state = MEMORY_STATE.ALL_OPEN;
			return;
		}

		if(touchManager.IsCameraContains(scrollListCameraIndex, input.nowPosition) == false)
		{
			return;
		}
		foreach(MemoryData memory in memoryList)
		{
			if (memory == null)
			{
				continue;
			}
			if (input.tap[scrollListCameraIndex] != memory.gameObject)
			{
				continue;
			}
			soundManager.PlaySE(selectSeIndex);
			if (memory == null)
			{
				return;
			}
			// Entries with children only play the sound here and start no page.
			if (memory.childList.Count > 0)
			{
				// 子供があるのでそのまま抜ける
				return;
			}
			if(memory.GetEventData() == null)
			{
				Debug.LogError("None Scripte File");
				return;
			}
			// メモリーシーン開始
			StartMemoryPage(memory.GetEventData());
			UserDataManager.AddViewCountMemory();
			// Update has no case for MEMORY_IN_ANIMA, so nothing runs until InAnimaEnd is called.
			state = MEMORY_STATE.MEMORY_IN_ANIMA;
			break;
		}
	}

	public void StartMemoryPage(TextAsset _eventFile)
	{
		selectMemoryFile = _eventFile;
		if (isHideAd)
		{
			adManager.HideScreenTopAd();
		}
		memoryCamera.enabled = true;
		// 画面サイズ割り出し
		Vector3 ptBottomLeft = memoryCamera.ScreenToWorldPoint(Vector3.zero);
		Vector3 ptTopRight = memoryCamera.ScreenToWorldPoint(
				new Vector3(memoryCamera.pixelWidth, memoryCamera.pixelHeight, 0));
		Vector3 halfSize = (ptTopRight - ptBottomLeft) / 2;

		// Scales so the sprite's extent from its centre matches half the view; example: view
		// half-width 5 and sprite bounds.max.x 0.5 give 10.
		float doubleSizeX = halfSize.x / whiteFade.sprite.bounds.max.x;
		float doubleSizeY = halfSize.y / whiteFade.sprite.bounds.max.y;
		whiteFade.transform.localScale = new Vector3(doubleSizeX, doubleSizeY, 1);

		soundManager.StopFadeOut();

		eventManager.animation["event_in"].time = 0;
		eventManager.animation["event_in"].speed = 1;
		eventManager.animation.Play("event_in");
	}

	public string GetNextEventFileName(string _nowEventFileName)
	{
		// Returns the event name of the entry after the first one whose event is named
		// _nowEventFileName, or an empty string when none matches, it is last, or the next entry
		// is null or has no event.
		for(int i=0; i < memoryList.Count; i++)
		{
			MemoryData memory = memoryList[i];
			if (memory == null)
			{
				continue;
			}
			if (memory.GetEventData() == null)
			{
				continue;
			}
			if (memory.GetEventData().name != _nowEventFileName)
			{
				continue;
			}
			if (i + 1 >= memoryList.Count)
			{
				break;
			}
			memory = memoryList[i+1];
			if (memory == null)
			{
				break;
			}
			if (memory.GetEventData() == null)
			{
				break;
			}
			return memory.GetEventData().name;
		}
		return string.Empty;
	}

	private void Memory()
	{
		// Waits for the event to reach END, then restores the cameras and open entries hidden by
		// InAnimaEnd, plays event_in backwards and brings the main BGM back with a fade-in.
		if (eventManager.GetState() != EVENT_STATE.END)
		{
			return;
		}
		foreach(Camera cam in cameraList)
		{
			cam.enabled = true;
		}
		foreach(MemoryData memory in memoryList)
		{
			if (memory.IsOpen() == false)
			{
				continue;
			}
			// 表示
			memory.SetActive(true);
		}
		// 閉じるアニメーション再生
		eventManager.animation["event_in"].time = eventManager.animation["event_in"].length;
		eventManager.animation["event_in"].speed = -1;
		eventManager.animation.Play("event_in");
		soundManager.StopBGM();
		soundManager.RemoveAudioClip();
		soundManager.PlayFadein(0, mainBgmIndex);
		state = MEMORY_STATE.MEMORY_OUT_ANIMA;
	}
	public void InAnimaEnd()
	{
		// If StartEvent fails the state stays MEMORY_IN_ANIMA and the list stays visible.
		if (!eventManager.StartEvent(selectMemoryFile.name, EVENT_TYPE.MEMORY))
		{
			return;
		}
		state = MEMORY_STATE.MEMORY;
		
		foreach (Camera cam in cameraList)
		{
			cam.enabled = false;
		}
		foreach (MemoryData memory in memoryList)
		{
			if (memory.IsOpen() == false)
			{
				continue;
			}
			// 非表示
			memory.SetActive(false);
		}
	}
	public void OutAnimaEnd()
	{
		eventManager.EndEvent();
		memoryCamera.enabled = false;
		if (isHideAd)
		{
			adManager.ShowScreenTopAd();
		}

		Resources.UnloadUnusedAssets();

		int count = UserDataManager.GetViewCountMemory();
		// Once the view count reaches the limit and IsMoveReview is false, the review dialog opens
		// and the count restarts from zero.
		if(count >= SaveParamConst.VIEW_COUNT_MEMORY_MAX && UserDataManager.IsMoveReview() == false)
		{
			dialogReview.SetActive(true);
			dialogReview.startDialog(fadeManager);
			state = MEMORY_STATE.REVIEW;
			UserDataManager.ResetViewCountMemory();
			return;
		}

		state = MEMORY_STATE.SELECT;
	}

	public void GotoMemory(TextAsset _scriptFile, bool _islocal)
	{
		if (_scriptFile == null)
		{
			Debug.LogError("Missing Scripte File");
			return;
		}
		// Outside SELECT the call is dropped, so a page cannot start while another is running or a
		// dialog is up.
		if (state != MEMORY_STATE.SELECT)
		{
			return;
		}
		if (_islocal)
		{
			eventManager.SetResourceLocalLoad();
		}
		StartMemoryPage(_scriptFile);
		state = MEMORY_STATE.MEMORY_IN_ANIMA;
	}

	private int GetOpenNum()
	{
		int count = 0;
		foreach(MemoryData memory in memoryList)
		{
			if (memory.IsOpen())
			{
				count++;
			}
		}
		return count;
	}

	public void AllOpen()
	{
		// Only every second call does work; since Select sets listIndex to Count - 1, which call
		// acts depends on the parity of Count.
		listIndex++;
		if ((listIndex % 2) != 0)
		{
			return;
		}
		bool endFlag = true;
		// If any entry is still in OPEN_ANIMA the pass waits; otherwise each entry in CLOSE with
		// IsOpen true, children, and IsOpenChild false starts OPEN_ANIMA. Children shown by one
		// pass can be opened by the next, and SELECT returns only when a pass starts nothing.
		for (int i = memoryList.Count - 1; i >= 0; i--)
		{
			if (memoryList[i] == null)
			{
				continue;
			}
			if (memoryList[i].GetState() == MEMORY_MOVE_STATE.OPEN_ANIMA)
			{
				return;
			}
			if (memoryList[i].GetState() != MEMORY_MOVE_STATE.CLOSE)
			{
				continue;
			}
			if (memoryList[i].IsOpen() == false)
			{
				continue;
			}
			if (memoryList[i].IsOpenChild())
			{
				continue;
			}
			if (memoryList[i].childList.Count <= 0)
			{
				continue;
			}
			memoryList[i].SetState(MEMORY_MOVE_STATE.OPEN_ANIMA);
			endFlag = false;
		}
		if (endFlag == false)
		{
			return;
		}
		state = MEMORY_STATE.SELECT;
	}

	public void AllClose()
	{
		int count = 0;
		// At most 10 entries start CLOSE_ANIMA per frame, e.g. 25 candidates take frames of 10, 10
		// and 5; entries with a base position object are skipped here and closed together once
		// listIndex drops below zero.
		while(listIndex >= 0)
		{
			if (memoryList[listIndex].childList.Count <= 0)
			{
				listIndex--;
			}
			else if (memoryList[listIndex].IsOpenChild() == false)
			{
				listIndex--;
			}
			else if (memoryList[listIndex].GetBasePosObject() != null)
			{
				listIndex--;
			}
			else
			{
				memoryList[listIndex].SetState(MEMORY_MOVE_STATE.CLOSE_ANIMA);
				count++;
				listIndex--;
				if (count >= 10)
				{
					break;
				}
			}
		}
		if (listIndex >= 0)
		{
			return;
		}
		foreach(MemoryData memory in memoryList)
		{
			if (memory.GetBasePosObject() == null)
			{
				continue;
			}
			memory.SetState(MEMORY_MOVE_STATE.CLOSE_ANIMA);
		}
		state = MEMORY_STATE.SELECT;
	}

	private void DialogTutorial()
	{
		// The tutorial flag is saved on CLOSE_WAIT, so Init skips the dialog next time; on END all
		// touch cameras are re-enabled.
		if(dialogTutorial.GetState() == DIALOG_STATE.CLOSE_WAIT)
		{
			UserDataManager.SetTutorialFlag(SaveParamConst.TUTORIAL_MEMORY, true);
			dialogTutorial.EndDialog();
			return;
		}
		if(dialogTutorial.GetState() == DIALOG_STATE.END)
		{
			touchManager.UseCameraAll();
			dialogTutorial.SetActive(false);
			state = MEMORY_STATE.SELECT;
			return;
		}
	}
	private void DialogReview()
	{
		// Same flow as DialogTutorial without saving a flag.
		if(dialogReview.GetState() == DIALOG_STATE.CLOSE_WAIT)
		{
			dialogReview.EndDialog();
			return;
		}
		if(dialogReview.GetState() == DIALOG_STATE.END)
		{
			touchManager.UseCameraAll();
			dialogReview.SetActive(false);
			state = MEMORY_STATE.SELECT;
			return;
		}
	}
}
