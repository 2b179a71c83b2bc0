/*
 * Tracks which button in a row of tabs was tapped last. Start registers the UI camera with the
 * shared TouchManager, sets up each button and adds its collider as a touch target. Update then
 * checks each finished touch against the tabs.
 */
using UnityEngine;

//--------------------------------------------------------------------
//!	@brief タブ（並んだボタンのうち最後にタップしたものを選択中にする）
//--------------------------------------------------------------------
public class UITab : MonoBehaviour
{
	[SerializeField]	Camera			uiCamera;			//!< タブを映すカメラ
	[SerializeField]	ButtonObject[]	tabList;			//!< タブのボタン（0番目が最初のタブ）

	TouchManager	touchManager;							//!< タッチマネージャー
	int				cameraIndex = -1;						//!< touchmanagerに設定したカメラインデックス
	int				selectIndex = 0;						//!< 選択中のタブ

	//--------------------------------------------------------------------
	//!	@brief 選択中のタブを返す
	//!	@return		int		選択中のタブのインデックス（0が最初のタブ）
	//--------------------------------------------------------------------
	public int GetSelectIndex()
	{
		return selectIndex;
	}

	//--------------------------------------------------------------------
	//!	@brief 初期化
	//!	@return		-
	//--------------------------------------------------------------------
	private void Start()
	{
		GameObject fadeObj = GameObject.Find("FadeManager");
		FadeManager fadeManager = fadeObj.GetComponent<FadeManager>();
		touchManager = fadeManager.GetTouchManager();
		SoundManager soundManager = fadeManager.GetSoundManager();

		cameraIndex = touchManager.AddCamera(uiCamera);

		// タブのボタンを初期化してタッチ対象にコライダーを加える
		foreach(ButtonObject tab in tabList)
		{
			tab.ButtonInit(cameraIndex, touchManager, soundManager);
			touchManager.AddCollider2d(cameraIndex, tab.GetCollider());
		}
	}

	//--------------------------------------------------------------------
	//!	@brief 更新処理
	//!	@return		-
	//--------------------------------------------------------------------
	private void Update()
	{
		InputData input = touchManager.GetInputData();

		// A tab is selected only on the frame a touch ends, so dragging across tabs changes
		// nothing until the finger is released.
		if(input.phase != TouchPhase.Ended)
		{
			return;
		}

		// タップしたタブを選択中にする
		for(int i = 0; i < tabList.Length; ++i)
		{
			// The first tab whose object matches the tapped object wins. A tap anywhere else, or
			// no tap, leaves the selection unchanged, so tab 0 stays selected until another tab is
			// tapped.
			if(input.tap[cameraIndex] == tabList[i].gameObject)
			{
				selectIndex = i;
				return;
			}
		}
	}
}
