using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class TouchManager : MonoBehaviour
{
    [SerializeField]
    private InputData inputData;

    [SerializeField]
    private InputData inputData2;

    [SerializeField]
    private int cameraNum;

    [SerializeField]
    private List<TouchCameraInfo> cameraList = new List<TouchCameraInfo>();

    [SerializeField]
    private List<HitCheckObject> hitCheckList = new List<HitCheckObject>();

    private FadeManager fadeManager;

    [SerializeField]
    private AdBackImage topAd;

    [SerializeField]
    private AdBackImage bottomAd;

    /// <summary>
    /// 入力情報を取得
    /// </summary>
    /// <returns></returns>
    public InputData GetInputData()
    {
        return inputData;
    }

    /// <summary>
    /// 入力情報を取得
    /// </summary>
    /// <returns></returns>
    public InputData GetInputData2()
    {
        return inputData2;
    }

    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        cameraNum = cameraList.Count;

        if (this.transform.parent != null)
            fadeManager = (this.transform.parent).GetComponent<FadeManager>();
    }


    private void OnDestroy()
    {
        cameraList.Clear();
        hitCheckList.Clear();
    }

    // Start is called before the first frame update
    void Start()
    {
        if (fadeManager != null)
        {
            topAd = fadeManager.GetTopAdBack();
            bottomAd = fadeManager.GetBottomAdBack();
        }

        inputData.isHitEnter = new bool[cameraNum];
        inputData.hit = new GameObject[cameraNum];
        inputData.push = new GameObject[cameraNum];
        inputData.tap = new GameObject[cameraNum];
        inputData.firstPush = new GameObject[cameraNum];
    }

    void Update()
    {
        if (CheckFade())
        {
            // 入力のキャンセル
            CanceledInput();
        }
        else
        {
            UpdateScreenTouchData();
            UpdateTouch();
        }
    }

    private bool CheckFade()
    {
        if (fadeManager == null)
        {
            GameObject obj = GameObject.Find("FadeManager");
            if (obj == null)
                return false;

            fadeManager = obj.GetComponent<FadeManager>();
        }

        if (fadeManager == null)
            return false;

        // フェード機能が無効
        if (fadeManager.GetState() == FADE_STATE.IDLE)
            return false;

        // フェード機能を使用中でなければスキップ
        if (fadeManager.GetState() == FADE_STATE.NONE)
            return false;

        if (fadeManager.GetState() == FADE_STATE.DELETE_OBJ)
            return false;

        if (fadeManager.GetState() == FADE_STATE.END)
            return false;

        return true;
    }

    void LateUpdate()
    {
    }

    /// <summary>
    /// カメラを登録
    /// </summary>
    /// <param name="_camera">登録するカメラ</param>
    /// <returns>参照番号</returns>
    public int AddCamera(Camera _camera)
    {
        if (_camera == null)
            return -1;

        // 登録されているカメラかチェック
        for (int i = 0; i < cameraNum; i++)
        {
            if (cameraList[i] == null)
                continue;

            if (cameraList[i].camera != _camera)
                continue;

            return i;
        }

        TouchCameraInfo info = new TouchCameraInfo(_camera);

        cameraList.Add(info);

        cameraNum = cameraList.Count;

        inputData.isHitEnter = new bool[cameraNum];
        inputData.hit = new GameObject[cameraNum];
        inputData.push = new GameObject[cameraNum];
        inputData.tap = new GameObject[cameraNum];
        inputData.firstPush = new GameObject[cameraNum];

        return cameraNum - 1;
    }

    /// <summary>
    /// 登録されたカメラ情報を取得
    /// </summary>
    /// <param name="_index"></param>
    /// <returns></returns>
    public Camera GetCamera(int _index)
    {
        if (_index < 0)
            return null;

        if (_index >= cameraList.Count)
            return null;

        return cameraList[_index].camera;
    }

    /// <summary>
    /// カメラを登録解除
    /// </summary>
    /// <param name="_index">カメラ参照番号</param>
    public void RemoveCamera(int _index)
    {
        if (_index < 0)
            return;

        cameraList[_index] = null;

        cameraNum = cameraList.Count;

        for(int i = 0; i < cameraNum; i++)
        {
            if (cameraList[i] != null)
                return;
        }

        cameraList.Clear();

        cameraNum = 0;
    }

    /// <summary>
    /// カメラを全て解除
    /// </summary>
    public void RemoveAllCamera()
    {
        cameraList.Clear();
        cameraNum = 0;
    }


    bool IsMobilePlatform()
    {
#if UNITY_ANDROID || UNITY_IOS || UNITY_IPHONE
        return true;
#else
        return false;
#endif
    }

    /// <summary>
    /// タップ・クリックの情報取得
    /// </summary>
    void UpdateScreenTouchData()
    {
		if(IsMobilePlatform()) {
			UpdateScreenMobilePlatform();
		}else {
			UpdateScreenOtherPlatform();
		}

        if (inputData.phase == TouchPhase.Canceled)
        {
            CanceledInput();
        }
    }

	void UpdateScreenMobilePlatform()
	{
		#region タッチパネル
		if ( Input.touchCount > 0 )
		{
			Touch t = Input.touches[0];
			inputData.phase			= t.phase;
			inputData.prevPosition	= inputData.nowPosition;
			inputData.nowPosition	= t.position;

            if(Input.touchCount > 1)
            {
                t = Input.GetTouch(1);
                inputData2.phase = t.phase;
                inputData2.prevPosition = inputData2.nowPosition;
                inputData2.nowPosition = t.position;
            }

        }else {
			inputData.phase			= TouchPhase.Canceled;
			inputData.prevPosition	= inputData.nowPosition;
			inputData.nowPosition	= Vector3.zero;
			inputData.beganPos		= Vector3.zero;

            inputData2.phase = TouchPhase.Canceled;
            inputData2.prevPosition = inputData2.nowPosition;
            inputData2.nowPosition = Vector3.zero;
            inputData2.beganPos = Vector3.zero;
        }
		// タップされた場所
		if ( inputData.phase == TouchPhase.Began ){
			inputData.beganPos = inputData.nowPosition;
		}
		#endregion
	}

	void UpdateScreenOtherPlatform()
	{
		if (Input.GetMouseButtonDown(0))
		{
			inputData.phase = TouchPhase.Began;
		}
		else if (Input.GetMouseButton(0))
		{
			if (Input.mousePosition == inputData.nowPosition)
			{
				inputData.phase = TouchPhase.Stationary;
			}
			else
			{
				inputData.phase = TouchPhase.Moved;
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			inputData.phase = TouchPhase.Ended;
		}
		else
		{
			inputData.phase = TouchPhase.Canceled;
		}

		inputData.prevPosition = inputData.nowPosition;
		inputData.nowPosition = Input.mousePosition;

		// タップされた場所
		if ( inputData.phase == TouchPhase.Began ){
			inputData.beganPos = inputData.nowPosition;
		}
	}

    /// <summary>
    /// タップ情報の初期化
    /// </summary>
    public void CanceledInput()
    {
        inputData.nowPosition = Vector3.zero;
        inputData.beganPos = Vector3.zero;
        inputData.phase = TouchPhase.Canceled;

        if (inputData.isHitEnter == null)
            return;

        // カメラ数分初期化
        for (int i = 0; i < cameraNum; i++)
        {
            inputData.isHitEnter[i] = false;
            inputData.push[i] = null;
            inputData.hit[i] = null;
            inputData.tap[i] = null;
            inputData.firstPush[i] = null;
        }
    }

    /// <summary>
    /// マウス入力更新
    /// </summary>
    public void UpdateTouch()
    {
        for (int i = 0; i < cameraNum; i++)
        {
            if (cameraList[i] == null)
                continue;

            if (!cameraList[i].IsUse())
                continue;

            GameObject obj = null;
            if (cameraList[i].camera.orthographic)
            {
                GetHitOrthographic(i, cameraList[i].camera, out obj);
            }
            else
            {
                GetHitProjection(i, cameraList[i].camera, out obj);
            }

            if (IsNowPosAdOutRect())
            {
                if (inputData.phase == TouchPhase.Began)
                {
                    inputData.push[i] = obj;
                    inputData.firstPush[i] = obj;
                }
                else if (inputData.phase == TouchPhase.Stationary ||
                         inputData.phase == TouchPhase.Moved)
                {
                    if (inputData.hit[i] != obj)
                    {
                        inputData.isHitEnter[i] = true;
                    }
                    else
                    {
                        inputData.isHitEnter[i] = false;
                    }
                    if (inputData.push[i] != obj)
                    {
                        // タップのキャンセル
                        inputData.push[i] = null;
                    }
                }
                else if (inputData.phase == TouchPhase.Ended)
                {
                    if (inputData.push[i] == obj)
                    {
                        // タップ確定
                        inputData.tap[i] = obj;
                    }
                    inputData.isHitEnter[i] = false;
                }

            }

            inputData.hit[i] = obj;
        }

        // 手前にあるカメラのみ有効
        float nearDepth = -10.0f;
        bool isHit = false;
        for (int i = 0; i < cameraNum; i++)
        {
            if (cameraList[i] == null)
                continue;

            if (cameraList[i].camera.depth < nearDepth)
                continue;

            if (inputData.hit[i] == null)
                continue;

            nearDepth = cameraList[i].camera.depth;
            isHit = true;
        }

        if (!isHit)
            return;

        for (int i = 0; i < cameraNum; i++)
        {
            if (cameraList[i] == null)
                continue;

            if (cameraList[i].camera.depth >= nearDepth)
                continue;

            inputData.isHitEnter[i] = false;
            inputData.push[i] = null;
            inputData.hit[i] = null;
            inputData.tap[i] = null;
            inputData.firstPush[i] = null;
        }
    }

    private bool IsNowPosAdOutRect()
    {
        if(topAd != null)
        {
            if (topAd.IsContains(inputData.nowPosition))
                return false;
        }

        if(bottomAd != null)
        {
            if (bottomAd.IsContains(inputData.nowPosition))
                return false;
        }

        return true;
    }

    /// <summary>
    /// 当たり判定用のコライダーを追加
    /// </summary>
    public void AddCollider(int _index, Collider _collider)
    {
        AddCollider(_index, _collider, null);
    }

    public void AddColliders(int _index, params Collider[] _collider)
    {
        for (int i = 0; i < _collider.Length; i++)
            AddCollider(_index, _collider[i]);
    }

    public void AddCollider2d(int _index, Collider2D _collider2d)
    {
        AddCollider(_index, null, _collider2d);
    }

    public void AddCollider2ds(int _index, params Collider2D[] _collider2d)
    {
        for (int i = 0; i < _collider2d.Length; i++)
            AddCollider(_index, null, _collider2d[i]);
    }

    public void AddCollider(int _index, Collider _collider, Collider2D _collider2d)
    {
        if (_collider == null && _collider2d == null)
        {
            Debug.Log("index=" + _index + " collider = null ");
            return;
        }
        // 登録ずみでないか確認
        foreach (HitCheckObject chkObject in hitCheckList)
        {
            if (chkObject.cameaIndex != _index)
                continue;

            if (chkObject.collider == null &&
                chkObject.collider2d != _collider2d)
                continue;

            if (chkObject.collider != _collider &&
                chkObject.collider2d == null)
                continue;

            return;
        }

        HitCheckObject addChkObject = new HitCheckObject(_index, _collider, _collider2d);
        hitCheckList.Add(addChkObject);
    }

    /// <summary>
    /// 当たり判定用のコライダーを全て解除
    /// </summary>
    public void RemoveAllCollider()
    {
        hitCheckList.Clear();
    }

    /// <summary>
    /// 当たり判定用のコライダーを解除
    /// </summary>
    public void RemoveCollider(Collider _collider)
    {
        foreach (HitCheckObject chkObject in hitCheckList)
        {
            if (chkObject.collider == null)
                continue;

            if (chkObject.collider != _collider)
                continue;

            hitCheckList.Remove(chkObject);
            break;
        }
    }

    public void RemoveCollider(Collider2D _collider2d)
    {
        if (_collider2d == null)
            return;

        foreach (HitCheckObject chkObject in hitCheckList)
        {
            if (chkObject.collider2d == null)
                continue;

            if (chkObject.collider2d != _collider2d)
                continue;

            hitCheckList.Remove(chkObject);
            break;
        }
    }

    public void RemoveColliderNull()
    {
        for (int i = 0; i < hitCheckList.Count; i++)
        {
            Debug.Log((hitCheckList[i].collider != null ? hitCheckList[i].collider.name : "null") + " : " +
                      (hitCheckList[i].collider2d != null ? hitCheckList[i].collider2d.name : "null"));

            if (hitCheckList[i].collider != null)
                continue;

            if (hitCheckList[i].collider2d != null)
                continue;

            hitCheckList.RemoveAt(i);
            i--;
        }
    }

    /// <summary>
    /// 当たり判定用のコライダーを解除
    /// </summary>
    public void RemoveCollider(int _index)
    {
        for (int i = 0; i < hitCheckList.Count; i++)
        {
            HitCheckObject chkObj = hitCheckList[i];

            if (chkObj.cameaIndex != _index)
                continue;

            hitCheckList.Remove(chkObj);
            i--;
        }
    }

    /// <summary>
    /// タップ・クリック位置のオブジェクトを確認
    /// </summary>
    /// <param name="_index"></param>
    /// <param name="_camera"></param>
    /// <param name="_object"></param>
    /// <returns></returns>
    private bool GetHitProjection(int _index, Camera _camera, out GameObject _object)
    {
        _object = null;

        if (_camera == null)
            return false;

        Ray ray = _camera.ScreenPointToRay(inputData.nowPosition);
        RaycastHit hit;

        // 当たり判定が無い
        if (Physics.Raycast(ray, out hit, _camera.farClipPlane) == false)
        {
            return true;
        }

        foreach (HitCheckObject chkObject in hitCheckList)
        {
            if (!chkObject.isUse)
                continue;

            if (chkObject.cameaIndex != _index)
                continue;

            if (chkObject.collider != hit.collider)
                continue;

            _object = hit.collider.gameObject;
            return true;
        }

        return false;
    }


    private bool GetHitOrthographic(int _index, Camera _camera, out GameObject _object)
    {
        _object = null;
        if (hitCheckList.Count <= 0)
            return false;

        Vector3 ptInWorld = _camera.ScreenToWorldPoint(inputData.nowPosition);
        Vector2 worldPoint = new Vector2(
            ptInWorld.x,
            ptInWorld.y);

        foreach (HitCheckObject chkObject in hitCheckList)
        {
            if (!chkObject.isUse)
                continue;

            if (chkObject.cameaIndex != _index)
                continue;

            if (chkObject.collider2d == null)
                continue;

            if (!chkObject.collider2d.OverlapPoint(worldPoint))
                continue;

            _object = chkObject.collider2d.gameObject;
            return true;
        }

        return false;
    }

    /// <summary>
    /// 指定のカメラのみを更新
    /// </summary>
    /// <param name="_index"></param>
    public void UseCameraIndexOnly(int _index)
    {
        for (int i = 0; i < cameraList.Count; i++)
        {
            if (cameraList[i] == null)
                continue;

            if (i == _index)
            {
                cameraList[i].SetUse(true);
            }
            else
            {
                cameraList[i].SetUse(false);
            }
        }
    }

    /// <summary>
    /// 指定のカメラのみを更新
    /// </summary>
    /// <param name="_index"></param>
    public void UseCameraIndex(params int[] _index)
    {
        for (int i = 0; i < cameraList.Count; i++)
        {
            if (cameraList[i] == null)
                continue;

            cameraList[i].SetUse(false);
        }

        for (int n = 0; n < _index.Length; n++)
        {
            if (_index[n] < 0)
                continue;

            if (cameraList[_index[n]] == null)
                continue;

            cameraList[_index[n]].SetUse(true);
        }
    }

    /// <summary>
    /// 全てのカメラを更新
    /// </summary>
    public void UseCameraAll()
    {
        for (int i = 0; i < cameraList.Count; i++)
        {
            if (cameraList[i] == null)
                continue;

            cameraList[i].SetUse(true);
        }

        for(int i = 0; i < hitCheckList.Count; i++)
        {
            hitCheckList[i].isUse = true;
        }
    }

    /// <summary>
    /// カメラの更新確認
    /// </summary>
    /// <param name="_index">カメラの参照番号</param>
    /// <returns></returns>
    public bool IsUseCamera(int _index)
    {
        if (_index < 0 || _index >= cameraList.Count)
            return false;

        if (cameraList[_index] == null)
            return false;

        return cameraList[_index].IsUse();
    }

    /// <summary>
    /// 全カメラの機能を停止
    /// </summary>
    public void NoneUseAllCamera()
    {
        for (int i = 0; i < cameraList.Count; i++)
        {
            if (cameraList[i] == null)
                continue;

            cameraList[i].SetUse(false);
        }
    }

    /// <summary>
    /// 当たり判定登録データの判定を全て解除
    /// </summary>
    public void AllNoneUse()
    {
        for (int i = 0; i < hitCheckList.Count; i++)
        {
            hitCheckList[i].isUse = false;
        }
    }

    /// <summary>
    /// 当たり判定登録データの判定を更新
    /// </summary>
    public void AllUse()
    {
        for (int i = 0; i < hitCheckList.Count; i++)
        {
            hitCheckList[i].isUse = true;
        }
    }

    /// <summary>
    /// 指定したコライダーの判定を更新
    /// </summary>
    /// <param name="_collider"></param>
    public void SelectUse(params BoxCollider2D[] _collider)
    {
        AllNoneUse();
        foreach (HitCheckObject chkObject in hitCheckList)
        {
            foreach (BoxCollider2D obj in _collider)
            {
                if (chkObject.collider2d == null)
                    continue;

                if (chkObject.collider2d != obj)
                    continue;

                chkObject.isUse = true;
                break;
            }
        }
    }

    public void SelectUse(params BoxCollider[] _collider)
    {
        AllNoneUse();
        foreach(HitCheckObject chkObject in hitCheckList)
        {
            foreach(BoxCollider obj in _collider)
            {
                if (chkObject.collider == null)
                    continue;

                if (chkObject.collider != obj)
                    continue;

                chkObject.isUse = true;
                break;
            }
        }
    }

    /// <summary>
    /// 指定したカメラ内なのかを確認
    /// </summary>
    /// <param name="_index"></param>
    /// <param name="_screenPos"></param>
    /// <returns></returns>
    public bool IsCameraContains(int _index, Vector3 _screenPos)
    {
        return cameraList[_index].camera.pixelRect.Contains(_screenPos);
    }
}

public class ItemSlotParam
{
    public int itemIndex = -1;
    public DateTime endTime;
}

public class QuestParam
{
    public int questIndex = -1;
    public bool isStart = false;
    public bool isEnd = false;
}

public class MemoryParam
{
    public int memoryIndex = -1;
    public bool isReaded;
}

public class DataParam
{
    public int dataIndex = -1;
    public bool isView;
}

public class EnemyParam
{
    public int enemyIndex = -1;
    public int nowHp;
}
