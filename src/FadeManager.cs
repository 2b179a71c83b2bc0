using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 画面のフェードを管理
/// </summary>
public class FadeManager : MonoBehaviour
{
	/// <summary>
	/// フェードのオブジェクト
	/// </summary>
	private SpriteRenderer fadeobject;

	/// <summary>
	/// 呼び出されるシーン名
	/// </summary>
	private string[] callSceneNames = null;

	/// <summary>
	/// フェードの状態
	/// </summary>
	[SerializeField]
	private FADE_STATE state = FADE_STATE.INIT;	

	/// <summary>
	/// 削除予定オブジェクトをまとめておく親オブジェクト
	/// </summary>
	private Transform removeParent;

	/// <summary>
	/// タッチ管理クラス
	/// </summary>
	private TouchManager touchManager = null;

	/// <summary>
	/// サウンド管理クラス
	/// </summary>
	private SoundManager soundManager = null;

	/// <summary>
	/// 広告エリアの上側の背景
	/// </summary>
	[SerializeField]
	private AdBackImage topAdBack;

	/// <summary>
	/// 広告エリアの下側の背景
	/// </summary>
	[SerializeField]
	private AdBackImage bottomAdBack;

	/// <summary>
	/// ゲームデータの保存を自動的に行うフラグ
	/// </summary>
	private bool isAutoSave;
	private System.DateTime nextSaveTime;

	/// <summary>
	/// フェードアウト停止フラグ
	/// </summary>
	private bool isFadeOutWait;

	/// <summary>
	/// 管理するオブジェクトのリスト
	/// </summary>
	private List<GameObject> objectList = new List<GameObject>();

	/// <summary>
	/// 音源のリスト
	/// </summary>
	private List<AudioSource> audioList = new List<AudioSource>();

	/// <summary>
	/// 現在のシーン名
	/// </summary>
	private string currentSceneName = string.Empty;

	/// <summary>
	/// メインマネージャー
	/// </summary>
	[SerializeField]
	private GameMainManager gameMainManager;

	/// <summary>
	/// 広告管理クラス
	/// </summary>
	[SerializeField]
	private AdManager adManager;

	/// <summary>
	/// ポイントショップのポップアップ表示フラグ
	/// </summary>
	public bool isPointShopPopView;
	
	/// <summary>
	/// Gets the state.
	/// </summary>
	/// <returns>The state.</returns>
	public FADE_STATE GetState()
	{
		return state;
	}

	/// <summary>
	/// Gets the touch manager.
	/// </summary>
	/// <returns>The touch manager.</returns>
	public TouchManager GetTouchManager()
	{
		return touchManager;
	}

	/// <summary>
	/// Gets the sound manager.
	/// </summary>
	/// <returns>The sound manager.</returns>
	public SoundManager GetSoundManager()
	{
		return soundManager;
	}

	/// <summary>
	/// 現在のシーン名を取得
	/// </summary>
	/// <returns>The current scene name.</returns>
	public string GetCurrentSceneName()
	{ 
		return currentSceneName;
	}

	/// <summary>
	/// 現在のシーン名を設定
	/// </summary>
	/// <param name="_str"> シーン名.</param>
	public void SetCurrentSceneName(string _str)
	{
		currentSceneName = _str;
	}

	/// <summary>
	/// 広告エリアの上側の背景を取得
	/// </summary>
	/// <returns>The top ad back.</returns>
	public AdBackImage GetTopAdBack()
	{
		return topAdBack;
	}

	/// <summary>
	/// 広告エリアの下側の背景を取得
	/// </summary>
	/// <returns>The bottom ad back.</returns>
	public AdBackImage GetBottomAdBack()
	{
		return bottomAdBack;
	}

	/// <summary>
	/// Sets the fade out wait.
	/// </summary>
	/// <param name="_flag">If set to <c>true</c> flag.</param>
	public void SetFadeOutWait(bool _flag)
	{
		isFadeOutWait = _flag;
	}

	/// <summary>
	/// メインマネージャーを設定
	/// </summary>
	/// <param name="_manager">Manager.</param>
	public void SetGameMainManager(GameMainManager _manager)
	{
		gameMainManager = _manager;
	}

	/// <summary>
	/// 開始
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(this);

		// フェードのオブジェクトを取得
		Transform child;
		child = transform.Find("Fade");
		fadeobject = child.GetComponent<SpriteRenderer>();
		fadeobject.enabled = false;

		// タッチ管理クラス取得
		child = transform.Find("TouchManager");
		touchManager = child.GetComponent<TouchManager>();

		// サウンド管理クラス取得
		child = transform.Find("SoundManager");
		soundManager = child.GetComponent<SoundManager>();

		// 削除予定オブジェクトをまとめておく親オブジェクトを作成
		removeParent = transform.Find("removeParant");
		if (removeParent == null)
		{
			GameObject obj = new GameObject("removeParant");
			removeParent = obj.transform;
			removeParent.transform.parent = transform;
			removeParent.transform.localPosition = Vector3.zero;
		}

		// 音源をリストに追加
		GameObject soundObj = GameObject.Find("SoundManager");
		if (soundObj != null)
		{
			if (soundObj.transform.parent != transform)
			{
				AudioSource source = soundObj.GetComponent<AudioSource>();
				audioList.Add(source);
			}
		}
	}

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start()
	{

	}

	/// <summary>
	/// Raises the application pause event.
	/// </summary>
	/// <param name="_pauseStatus">If set to <c>true</c> pause status.</param>
	private void OnApplicationPause(bool _pauseStatus)
	{
		// 一時停止したらセーブ
		if (_pauseStatus)
			PlayerPrefs.Save();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// ステート管理
		switch (state)
		{
			case FADE_STATE.INIT:	// 初期
				Init();
				break;
			case FADE_STATE.NONE:	// なし
				None();
				break;
			case FADE_STATE.FADE:	// フェード
				Fade();
				break;
			case FADE_STATE.MOVE_SCENE:	// シーン変更
				MoveScene();
				break;
			case FADE_STATE.REMOVE_FADE:	// フェードの削除
				RemoveFade();
				break;
			case FADE_STATE.DELETE_OBJ:	// オブジェクトの削除
				DeleteObj();
				break;
			case FADE_STATE.END:	// 終了
				End();
				break;
		}

		// アプリ終了時の処理
		AppEnd();
	}

	/// <summary>
	/// アプリ終了
	/// </summary>
	private void AppEnd()
	{
		if (Input.GetKeyUp (KeyCode.Escape)) 
		{
			adManager.Finish();
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Init()
	{
		// データをロード
		UserDataManager.LoadAll();

		// 自動保存フラグオン
		isAutoSave = true;

		// 次回のセーブ時間
		nextSaveTime = System.DateTime.Now.AddSeconds(1);

		// サウンドの再生設定をロード
		soundManager.SetPlaySound(UserDataManager.IsPlaySound());

		// 初期化が出来たらNONE
		state = FADE_STATE.NONE;
	}

	/// <summary>
	/// 何もしないとき
	/// </summary>
	public void None()
	{
		// 自動セーブじゃない場合
		if (!isAutoSave)
			return;
		
		// 自動でセーブ開始
		if((nextSaveTime - System.DateTime.Now).TotalSeconds <= 0)
		{
			PlayerPrefs.Save();
			nextSaveTime = System.DateTime.Now.AddSeconds(1);
		}
	}

	/// <summary>
	/// フェード中
	/// </summary>
	private void Fade()
	{
		// オーディオをフェードアウトさせる
		AudioFade();
	}

	/// <summary>
	/// シーンの変更
	/// </summary>
	private void MoveScene()
	{
		if (callSceneNames != null)
		{
			for (int i = 0; i < callSceneNames.Length; i++)
			{
				// シーン呼び出し
				Application.LoadLevelAdditive(callSceneNames[i]);
			}
		}
		currentSceneName = callSceneNames[0];

		touchManager.RemoveAllCollider();		// コライダー消去
		touchManager.RemoveAllCamera();			// カメラ消去
		soundManager.RemoveAllBGM ();			// BGM消去
		soundManager.RemoveAllSE ();			// SE消去
		soundManager.SetVolume(1.0f);			// 音量を初期値に

		// フェードアウト待ち状態なら
		if (isFadeOutWait)
		{
			state = FADE_STATE.WAIT;
			return;
		}
		
		// アニメーション再生
		animation["fade"].time = animation["fade"].length;
		animation["fade"].speed = -1.0f;
		animation.Play("fade");

		// フェードの削除を管理する
		state = FADE_STATE.REMOVE_FADE;
	}

	/// <summary>
	/// フェードの削除
	/// </summary>
	private void RemoveFade()
	{
	}

	/// <summary>
	/// オブジェクトの破棄
	/// </summary>
	private void DeleteObj()
	{
		// オブジェクトを破棄
		DeleteObject();

		// オブジェクトの残りが無くなったら
		if (!IsObject())
		{
			// メモリ解放
			Resources.UnloadUnusedAssets ();
			System.GC.Collect();

			// 終了へ
			state = FADE_STATE.END;
		}
	}

	/// <summary>
	/// 終了
	/// </summary>
	private void End()
	{
		// 何もしない状態になる
		state = FADE_STATE.NONE;
	}

	/// <summary>
	/// オブジェクトの取得
	/// </summary>
	public void GetObject()
	{
		// シーンにあるオブジェクトを取得して配列にくわえる
		foreach(Object obj in GameObject.FindObjectsOfType(typeof(GameObject)))
		{
			GameObject currentObj = (GameObject)obj;

			// 自分自身は除外する
			if (currentObj == gameObject)
				continue;

			// ゲーム開始時に存在したオブジェクトとその子のオブジェクトは除外する
			if (!IsGetObject(currentObj))
				continue;

			// リストに追加
			objectList.Add(currentObj);

			// 親オブジェクトを削除予定オブジェクトをまとめておく親オブジェクトに設定
			currentObj.transform.parent = removeParent;
			currentObj.SetActive(false);
		}
	}

	/// <summary>
	/// オブジェクトの取得対象か
	/// </summary>
	/// <returns></returns>
	private bool IsGetObject(GameObject _object)
	{
		while(true)
		{
			// 親がいなかったら
			if (_object.transform.parent == null)
				break;

			// 親を調べる
			_object = _object.transform.parent.gameObject;
		}

		// 親がこのシーンに存在したオブジェクトだったら
		if (_object == transform.root.gameObject)
			return false;

		return true;
	}

	/// <summary>
	/// オブジェクトがあるか
	/// </summary>
	/// <returns><c>true</c>, if object was ised, <c>false</c> otherwise.</returns>
	public bool IsObject()
	{
		return (objectList.Count > 0);
	}

	/// <summary>
	/// オブジェクトを破棄
	/// </summary>
	public void DeleteObject()
	{
		// 配列に何もなかったら戻る
		if(objectList.Count <= 0)
			return;

		// オブジェクトを取得
		GameObject obj = objectList[0];

		// 配列から削除
		objectList.RemoveAt(0);

		// オブジェクトを破棄
		Destroy(obj);
	}

	/// <summary>
	/// Objectsets the active.
	/// </summary>
	/// <param name="_flag">If set to <c>true</c> flag.</param>
	public void ObjectSetActive(bool _flag)
	{
		foreach(GameObject obj in objectList)
		{
			obj.SetActive(_flag);
		}
	}

	/// <summary>
	/// フェードアニメーションを再生
	/// </summary>
	/// <param name="_names">呼び出すシーン名</param>
	public void PlayFadeAnima(params string[] _names)
	{
		PlayerPrefs.Save();
		isAutoSave = false;

		// シーン変更時の広告表示処理
		if (currentSceneName != null)
		{
			int i = 0;
			for (i = 0; i < _names.Length; i++)
			{
				// 冒険中は表示しない
				if(_names[i] == "Adventure")
					break;
			}
			
			// 表示するフラグだったら
			if(i >= _names.Length)
				adManager.ShowAdInterstitial();
		}

		callSceneNames = _names;

		fadeobject.enabled = true;

		animation["fade"].speed = 1.0f;
		animation["fade"].time = 0.0f;
		animation.Play("fade");

		state = FADE_STATE.FADE;
	}

	/// <summary>
	/// アニメーションが終了したとき（フェードアウト）
	/// </summary>
	public void endAnima()
	{
		// フェードインだったら戻る
		if(animation["fade"].speed <0)
			return;

		// メインのデータをセーブ
		if (gameMainManager != null)
			gameMainManager.SaveFieldEnemyData();

		// BGMを止める
		soundManager.StopBGM();

		// オブジェクトを取得
		GetObject();

		// 残っているオブジェクトを全て削除
		while(IsObject())
		{
			DeleteObject();
		}

		state = FADE_STATE.MOVE_SCENE;
	}

	/// <summary>
	/// アニメーションが終了したとき（フェードイン）
	/// </summary>
	public void endAnimaRemove()
	{
		if(animation["fade"].speed > 0)
			return;
		
		// 今のシーンにあるオブジェクトを取得
		foreach(Object obj in GameObject.FindObjectsOfType(typeof(GameObject)))
		{
			GameObject currentObj = (GameObject)obj;

			// 空だったら次へ
			if(currentObj == null)
				continue;
			
			// カメラ
			if(currentObj == gameObject)
				continue;
			
			// フェードマネージャーがついてなかったら次へ
			FadeManager fade = currentObj.GetComponent<FadeManager>();
			if(fade == null)
				continue;
			
			// リストに追加
			objectList.Add(currentObj);

			// 親オブジェクトを削除予定オブジェクトをまとめておく親オブジェクトに設定
			currentObj.transform.parent = removeParent;
			currentObj.SetActive(false);
		}

		// 自動セーブ開始
		isAutoSave = true;
		nextSaveTime = System.DateTime.Now.AddSeconds(1);

		// フェードオブジェクトを消す
		fadeobject.enabled = false;

		state = FADE_STATE.DELETE_OBJ;
	}

	/// <summary>
	/// Adds the audio source.
	/// </summary>
	/// <param name="_source">Source.</param>
	public void AddAudioSource(AudioSource _source)
	{
		foreach(AudioSource source in audioList)
		{
			// 既に同じインスタンスが存在する
			if (source == _source)
				return;
		}

		audioList.Add(_source);
	}

	/// <summary>
	/// オーディオをフェードアウトさせる
	/// </summary>
	private void AudioFade()
	{
		if(!animation.IsPlaying("fade"))
			return;
		
		// インだったら戻る
		if(animation["fade"].speed < 0)
			return;
		
		// BGMの音をフェードアウト
		soundManager.AddVolume ( - ( soundManager.GetVolume() / 20.0f ));
		
		if (audioList.Count <= 0)
			return;

		foreach(AudioSource source in audioList)
		{
			source.volume -= (source.volume / 20.0f);
		}
	}

	/// <summary>
	/// フェードマネージャーを作成
	/// </summary>
	public static FadeManager CreateFadeManager(params string[] _sceneNames)
	{
		// プレハブを取得
		GameObject prefab = Instantiate(Resources.Load("Prefabs/Camera_Fade")) as GameObject;
		FadeManager manager = prefab.GetComponent<FadeManager>();
		manager.name = "FadeManager";
		manager.transform.position = new Vector3(0, 20.0f, 0);

		// フェード開始
		manager.callSceneNames = _sceneNames;
		manager.PlayFadeAnima(_sceneNames);

		return manager;
	}

	/// <summary>
	/// シーンがロードされているか
	/// </summary>
	/// <returns><c>true</c>, if scene loaded was ised, <c>false</c> otherwise.</returns>
	/// <param name="_sceneName">Scene name.</param>
	public bool IsSceneLoaded(string _sceneName)
	{
		if(callSceneNames == null)
			return false;
			
		foreach(string str in callSceneNames)
		{
			if(str == _sceneName)
				return true;
		}

		return false;
	}

	/// <summary>
	/// カメラのアスペクト比設定
	/// </summary>
	/// <returns>The TURE 指定エリアより大きく移動する</returns>
	/// <param name="_camera">Camera.</param>
	public bool CameraAspectSetting(Camera _camera)
	{
		bool flag = false;

		// 現在の画面サイズを取得
		float screenH = Screen.height;

		// 画面サイズからアスペクト計算用変数算出
		float rect_y;
		float rect_h;
		float aspectdef;

		// y軸位置
		rect_y = bottomAdBack.GetAdBackScreenRect().height / screenH;

		// 広告エリアを抜いた場所の高さ
		rect_h = screenH - bottomAdBack.GetAdBackScreenRect().height;

		// 基本アスペクト比の基にする高さ
		aspectdef = 480 - bottomAdBack.GetAdBackScreenRect().height;

		// 広告とボタンが画面内に収まっている状態の時は高さを伸ばす
		if(bottomAdBack.GetAdBackScreenRect().height > 50)
			aspectdef = 960 - bottomAdBack.GetAdBackScreenRect().height;

		// 広告エリアが画面内に収まっているか
		if(rect_h - topAdBack.GetAdBackScreenRect().height >= aspectdef)
		{
			// 広告エリアの高さを下方向に伸ばす
			rect_h -= topAdBack.GetAdBackScreenRect().height;
		}
		else
		{
			float scale = Screen.width / 640.0f;
			aspectdef *= scale;
			if(rect_h - topAdBack.GetAdBackScreenRect().height >= aspectdef)
			{
				// 広告エリアの高さを下方向に伸ばす
				rect_h -= topAdBack.GetAdBackScreenRect().height;
			}
			else
			{
				// アスペクト固定
				flag = true;
			}
		}

		// 高さ比率を算出
		rect_h /= screenH;

		// カメラの表示領域を設定
		_camera.rect = new Rect(0, rect_y, 1f, rect_h);
	
		return flag;
	}

	/// <summary>
	/// Ends the fadeout wait.
	/// </summary>
	public void EndFadeOutWait()
	{
		isFadeOutWait = false;

		// アニメーション再生
		animation["fade"].time = animation["fade"].length;
		animation["fade"].speed = -1.0f;
		animation.Play("fade");

		// フェードの削除を管理する
		state = FADE_STATE.REMOVE_FADE;
	}
}
