/*
 * Turns a sprite into a tappable button driven by a shared TouchManager. ButtonInit stores the
 * camera index and the touch and sound managers, resets the idle look and runs Init, and Update
 * only starts reading input once Init has succeeded. A release over the button plays its
 * registered SE, and while the pointer is held on it the button swaps to its pressed sprite or
 * scale according to buttonActionType. SetNotUse puts an overlay child over the button and blocks
 * the press reaction, and SetNoneActiveTap arms a one-shot hide that fires when the button next
 * returns to its idle look.
 */
using UnityEngine;

//--------------------------------------------------------------------
//!	@brief ボタンのオブジェクト
//--------------------------------------------------------------------
public class ButtonObject : MonoBehaviour
{
	SpriteRenderer spriteRenderer;		//!< SpriteRendererのコンポーネント
	BoxCollider2D buttonCollider;		//!< BoxCollider2Dのコンポーネント
	TouchManager touchManager;			//!< タッチマネージャー
	SoundManager soundManager;			//!< SE再生

	/// <summary>
	/// NONE only plays the tap SE. SPRITE and SCALE decide whether PushChangeSprite or
	/// PushChangeScale reacts to the press.
	/// </summary>
	[SerializeField]	BUTTON_ACTION_TYPE	buttonActionType;	//!< 使用方法
	[SerializeField]	Sprite				nonePushSprite;		//!< 押されてない時のスプライト
	[SerializeField]	Sprite				pushSprite;			//!< ボタンを押した時のスプライト
	[SerializeField]	bool				isUseButton = true;	//!< ボタンのオブジェクトを消去する際のフラグ
	/// <summary>
	/// While true, Update still reads input but plays no SE and leaves sprite and scale untouched.
	/// SetNotUse keeps an overlay in step with it.
	/// </summary>
	[SerializeField]	bool				isNotUse;			//!< ボタンの使用不可に使うフラグ
	[SerializeField]	Sprite				spriteNotUse;		//!< 使用不可の際に表示するスプライト
	/// <summary>
	/// Child created by SetNotUse(true). Any previous one is destroyed before a new one is made, so
	/// at most one is referenced.
	/// </summary>
	GameObject			notUseObject = null;					//!< 使用不可を生成したらそこに格納し、解除したら破棄
	[SerializeField]	Material			notUseMaterial;		//!< 使用不可時のマテリアル

	[SerializeField]	AudioClip			tapSoundSe;			//!< 押した時に再生するSE
	/// <summary>
	/// Stays -1 when no clip is assigned or Init has not run. Otherwise it holds the index AddSE
	/// returned, which PlaySE receives on each tap.
	/// </summary>
	[SerializeField]	int tapSoundIndex = -1;						//!< 生成したSEのインデックス値

	/// <summary>
	/// Indexes both the TouchManager cameras and the per-camera hit and push arrays of InputData.
	/// While it is -1, Update and GetColliderScreenHeight stay idle.
	/// </summary>
	int cameraIndex = -1;				//!< touchmanagerに設定したカメラインデックス
	
	[SerializeField]	Vector3				defaultScale = new Vector3(1f, 1f, 1f);		//!< 通常時のスケール
	[SerializeField]	Vector3				pushScale    = new Vector3(1.1f, 1.1f, 1.1f);	//!< 押下時のスケール
	/// <summary>
	/// Armed by SetNoneActiveTap and cleared by TapNoneActive as soon as it hides the button, so
	/// each arming hides it only once.
	/// </summary>
	bool isTapNoneActive = false;		//!< タップと同時に解除フラグ

	/// <summary>
	/// Starts true so Update stays idle until Init registers the SE and clears it.
	/// </summary>
	[SerializeField]	bool	isInit = true;				//!< 初期化処理を動かすかどうか

	//--------------------------------------------------------------------
	//!	@brief BoxCollider2Dのコンポーネントを返す
	//!	@return		BoxCollider2D	当たり判定用
	//--------------------------------------------------------------------
	public BoxCollider2D GetCollider()
	{
		// Cached in Awake; null if the object carries no BoxCollider2D.
		return buttonCollider;
	}

	//--------------------------------------------------------------------
	//!	@brief タッチマネージャーを設定
	//!	@param		(TouchManager)	_manager	設定するタッチマネージャー
	//!	@return		-
	//--------------------------------------------------------------------
	public void SetTouchManager(TouchManager _manager)
	{
		this.touchManager = _manager;
	}

	//--------------------------------------------------------------------
	//!	@brief サウンドマネージャーを設定
	//!	@param		(SoundManager)	_manager	設定するサウンドマネージャー
	//!	@return		-
	//--------------------------------------------------------------------
	public void SetSoundManager(SoundManager _manager)
	{
		this.soundManager = _manager;
	}
	
	//--------------------------------------------------------------------
	//!	@brief カメラインデックス値を設定
	//!	@param		(int)	_index		カメラのインデックス値
	//!	@return		-
	//--------------------------------------------------------------------
	public void SetCameraIndex(int _index)
	{
		this.cameraIndex = _index;
	}

	//--------------------------------------------------------------------
	//!	@brief ボタンの使用フラグを設定
	//!	@param		(bool)	_flag		使用上のフラグ
	//!	@return		-
	//--------------------------------------------------------------------
	public void SetUseButton(bool _flag)
	{
		this.isUseButton = _flag;
	}

	//--------------------------------------------------------------------
	//!	@brief ボタンの使用フラグを返す
	//!	@param		-
	//!	@return		bool	trueだと使用可能
	//--------------------------------------------------------------------
	public bool IsUseButton()
	{
		return isUseButton;
	}

	//--------------------------------------------------------------------
	//!	@brief 押してない時のスプライトを設定
	//!	@return		-
	//--------------------------------------------------------------------
	public void SetNonePushSprite(Sprite _sprite)
	{
		this.nonePushSprite = _sprite;
	}
	
	//--------------------------------------------------------------------
	//!	@brief 押した時のスプライトを設定
	//!	@return		-
	//--------------------------------------------------------------------
	public void SetPushSprite(Sprite _sprite)
	{
		this.pushSprite = _sprite;
	}

	//--------------------------------------------------------------------
	//!	@brief 使用不可かどうか
	//!	@return		bool	true : 使用不可
	//--------------------------------------------------------------------
	public bool IsNotUse()
	{
		return isNotUse;
	}

	// Use this for initialization
	//--------------------------------------------------------------------
	//!	@brief 更新処理前処理
	//!	@return		-
	//--------------------------------------------------------------------
	private void Awake()
	{
		// 自分に設定されてるSpriteRendererを取得する
		this.spriteRenderer = GetComponent<SpriteRenderer>();

		// 自分に設定されてるBoxCollider2D(当たり判定)を取得する
		this.buttonCollider = GetComponent<BoxCollider2D>();
	}

	//--------------------------------------------------------------------
	//!	@brief 初期化
	//!	@return		-
	//--------------------------------------------------------------------
	private void Start ()
	{
	}
	
	//--------------------------------------------------------------------
	//!	@brief 更新処理
	//!	@return		-
	//--------------------------------------------------------------------
	private void Update ()
	{
		// Each guard below keeps the button inert until ButtonInit has supplied everything the
		// input handling needs.
		if(touchManager == null)
		{
			return;
		}

		// カメラインデックス値が初期値の時は
		if(cameraIndex < 0)
		{
			return;
		}
		
		// Cleared only by a successful Init.
		if(isInit)
		{
			return;
		}

		// タッチマネージャーからインプット情報を取得し
		InputData input = touchManager.GetInputData();
		
		// タッチがキャンセルされておらず、
		// カメラ範囲内にタッチ座標がない場合は
		if((input.phase != TouchPhase.Canceled) && (!touchManager.IsCameraContains(cameraIndex, input.nowPosition)))
		{
			// A cancelled touch goes on to the sprite and scale handling even when it is outside
			// this camera's view; any other touch outside the view ends the update here. Past this
			// point a touch that ends on this button plays the SE even when buttonActionType is
			// NONE, but not while isNotUse is set.
			return;
		}
		// 自分の範囲内にタッチしてたら
		if((!isNotUse) && (input.phase == TouchPhase.Ended) && (input.hit[cameraIndex] == this.gameObject))
		{
			// SEを再生
			soundManager.PlaySE(tapSoundIndex);
		}

		// ボタンアクションタイプが設定されてない場合は
		if(buttonActionType == BUTTON_ACTION_TYPE.NONE) return;
		// 使用不可の場合は
		if(isNotUse) return;
		// 押した時のスプライトに変更
		PushChangeSprite(input);
		// 押した時のスケールに変更
		PushChangeScale(input);
	}

	//--------------------------------------------------------------------
	//!	@brief 初期化する
	//!	@param		-
	//!	@return		bool	処理が成功したかどうか
	//--------------------------------------------------------------------
	bool Init()
	{
		// サウンドマネージャーがない場合はfalseを返す（SEの生成失敗）
		if(soundManager == null) return false;

		// 設定されているボタン効果音ファイルを生成
		if(tapSoundSe != null) tapSoundIndex = soundManager.AddSE(tapSoundSe);

		// 初期化完了
		isInit = false;

		// Reached only when a SoundManager is present. Without a clip, tapSoundIndex keeps its
		// current value and the button still becomes active.
		return true;
	}

	//--------------------------------------------------------------------
	//!	@brief 押した時のスプライトに変更する
	//!	@param		(InputData)		_input		インプットマネージャーからの情報
	//!	@return		-
	//--------------------------------------------------------------------
	private void PushChangeSprite(InputData _input)
	{
		if(buttonActionType != BUTTON_ACTION_TYPE.SPRITE) return;

		// The pressed sprite shows only while this button is both hit and pushed. A hit without a
		// push, such as after a release, restores the idle sprite. With no pushSprite assigned,
		// this branch is skipped and the else-if below handles the reset.
		if(_input.hit[cameraIndex] == this.gameObject &&
			pushSprite != null)
		{
			if(_input.push[cameraIndex] == this.gameObject)
			{
				spriteRenderer.sprite = pushSprite;
			}
			else
			{
				spriteRenderer.sprite = nonePushSprite;
				TapNoneActive();
			}
		}
		else if(spriteRenderer.sprite != nonePushSprite)
		{
			// Runs only when the sprite differs from the idle one, so this reset and the one-shot
			// hide happen on the change rather than on every idle frame.
			spriteRenderer.sprite = nonePushSprite;
			TapNoneActive();
		}
	}
	
	//--------------------------------------------------------------------
	//!	@brief 押した時のスケールに変更する
	//!	@param		(InputData)		_input		インプットマネージャーからの情報
	//!	@return		-
	//--------------------------------------------------------------------
	private void PushChangeScale(InputData _input)
	{
		if(buttonActionType != BUTTON_ACTION_TYPE.SCALE) return;

		// Unlike the sprite path, scale is written every frame, and TapNoneActive is called on
		// every frame the button is not pushed. An armed hide therefore fires on the next update
		// unless the button is being held.
		if(_input.push[cameraIndex] == this.gameObject)
		{
			this.transform.localScale = pushScale;
		}
		else
		{
			this.transform.localScale = defaultScale;
			TapNoneActive();
		}
	}

	/// <summary>
	/// This setup must run for the button to work. Awake must already have cached the
	/// SpriteRenderer, which SetNonePush uses.
	/// </summary>
	public void ButtonInit(int _index, TouchManager _touch, SoundManager _sound)
	{
		SetCameraIndex(_index);
		SetTouchManager(_touch);
		SetSoundManager(_sound);
		SetNonePush();
		// With a null SoundManager, Init returns false and leaves isInit set, so the button stays
		// inert.
		Init();
	}
	
	public void SetNonePush()
	{
		// Resets only the property that the action type animates. NONE leaves both the sprite and
		// the scale alone.
		if(buttonActionType == BUTTON_ACTION_TYPE.SPRITE)
		{
			spriteRenderer.sprite = nonePushSprite;
		}
		if(buttonActionType == BUTTON_ACTION_TYPE.SCALE)
		{
			this.transform.localScale = defaultScale;
		}
	}

	//--------------------------------------------------------------------
	//!	@brief ボタンの当たり判定の高さを取得する
	//!	@param		-
	//!	@return		float	当たり判定の高さ
	//--------------------------------------------------------------------
	public float GetColliderHeight()
	{
		// Height in the collider's own units, taken from its size without the transform scale.
		return buttonCollider.size.y;
	}

	//--------------------------------------------------------------------
	//!	@brief ボタンの当たり判定の高さをスクリーン座標系で取得する
	//!	@param		-
	//!	@return		float	当たり判定の高さ（スクリーン座標系）
	//--------------------------------------------------------------------
	public float GetColliderScreenHeight()
	{
		// Returns 0 until a camera index, a touch manager and its camera are all available.
		if(cameraIndex < 0)
		{
			return 0f;
		}

		if(touchManager == null)
		{
			return 0f;
		}
		
		Camera cam = touchManager.GetCamera(cameraIndex);
		
		if(cam == null)
		{
			return 0f;
		}

		float colliderHeight = GetColliderHeight();
		Vector3 buttonPos = this.transform.position;

		// Takes the top and bottom edges through the button's center. For example, a height of 2
		// at y=5 gives world points y=6 and y=4, and the result is their pixel gap on screen.
		Vector3 worldPos1 = new Vector3(buttonPos.x, buttonPos.y + (colliderHeight/2f), buttonPos.z);
		Vector3 worldPos2 = new Vector3(buttonPos.x, buttonPos.y - (colliderHeight/2f), buttonPos.z);

		Vector3 screenPos1 = cam.WorldToScreenPoint(worldPos1);
		Vector3 screenPos2 = cam.WorldToScreenPoint(worldPos2);

		// Upper point minus lower point, so it is positive when the camera maps higher world y to
		// higher screen y.
		return screenPos1.y - screenPos2.y;
	}

	//--------------------------------------------------------------------
	//!	@brief ボタンの使用を禁止にする
	//!	@param		(bool)		使用禁止にするフラグ
	//!	@return		-
	//--------------------------------------------------------------------
	public void SetNotUse(bool _flag)
	{
		// Without a disabled-state sprite the call changes nothing, not even isNotUse.
		if(spriteNotUse == null) return;

		isNotUse = _flag;

		if(isNotUse == true)
		{
			// An existing overlay is removed first, so repeated calls with true leave a single
			// referenced child. Destroy completes at the end of the frame, but the field is
			// cleared at once.
			if(notUseObject != null)
			{
				Destroy(notUseObject);

				notUseObject = null;
			}
		
			notUseObject = new GameObject();
		
			SpriteRenderer notUseRenderer		= notUseObject.AddComponent<SpriteRenderer>();
			notUseRenderer.sprite				= spriteNotUse;
			notUseRenderer.material				= notUseMaterial;			
			notUseObject.name					= "NotUse";
			notUseObject.transform.parent		= this.transform;
			// The overlay sits at -0.5 on local z with unit scale relative to the button. It
			// shares the button's layer, so it falls under the same camera culling as the button.
			notUseObject.transform.localPosition= new Vector3(0f, 0f, -0.5f);
			notUseObject.transform.localScale	= new Vector3(1f, 1f, 1f);
			notUseObject.layer					= this.gameObject.layer;

		}
		else
		{
			// Clearing when there is no overlay only updates the flag.
			if(notUseObject == null) return;

			Destroy(notUseObject);

			notUseObject = null;
		}

	}

	//--------------------------------------------------------------------
	//!	@brief ボタン自信の表示フラグを設定
	//!	@param		(bool)		表示にするならtrue
	//!	@return		-
	//--------------------------------------------------------------------
	public void SetActive(bool _flag)
	{
		// Deactivating the object also stops its Update until it is activated again.
		this.gameObject.SetActive(_flag);
	}

	//--------------------------------------------------------------------
	//!	@brief タップしたら消えるフラグを設定する
	//!	@param		-
	//!	@return		-
	//--------------------------------------------------------------------
	public void SetNoneActiveTap()
	{
		// Arms the one-shot hide that TapNoneActive consumes.
		isTapNoneActive = true;
	}

	//--------------------------------------------------------------------
	//!	@brief タップしたら消える
	//!	@param		-
	//!	@return		-
	//--------------------------------------------------------------------
	void TapNoneActive()
	{
		// Called by the sprite and scale handlers when the button returns to its idle look. The
		// flag is cleared after hiding, so reactivating the button does not hide it again.
		if(!isTapNoneActive) return;

		SetActive(false);

		isTapNoneActive = false;
	}


}
