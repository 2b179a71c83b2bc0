using UnityEngine;

public class BGObject13 : BGObject {

	// ==================================================

	/// <summary>
	/// 背景スプライトインデックス
	/// </summary>
	[SerializeField]
	private int bgSpriteIndex;

	/// <summary>
	/// アニメーションカウント
	/// </summary>
	private int animaCount;

	/// <summary>
	/// 地面背景０
	/// </summary>
	private SpriteRenderer bgGround00;

	/// <summary>
	/// 地面背景１
	/// </summary>
	private SpriteRenderer bgGround01;

	/// <summary>
	/// 空背景０
	/// </summary>
	private SpriteRenderer bgSky00;

	/// <summary>
	/// 空背景１
	/// </summary>
	private SpriteRenderer bgSky01;

	/// <summary>
	/// 地平線背景０
	/// </summary>
	private SpriteRenderer bgHorizon00;

	/// <summary>
	/// 地平線背景１
	/// </summary>
	private SpriteRenderer bgHorizon01;

	/// <summary>
	/// 背景管理クラス
	/// </summary>
	private BGManager bgManager;

	/// <summary>
	/// 横スクロールアニメーション名
	/// </summary>
	private string scrollAnimaName = string.Empty;

	// ==================================================

	public override void Init( BGManager _manager, int _spriteIndex, string _animaName ) {
		bgManager = _manager;
		bgSpriteIndex = _spriteIndex;
		scrollAnimaName = _animaName;

		// The renderers that SetSprite fills come from GetChild, so it goes first; if a child name
		// is missing, Find returns null and the next call throws.
		GetChild();
		SetSprite();

		bgGround01.gameObject.SetActive( false );
	}

	private void GetChild() {
		Transform child;
		Transform BG_Ground = transform.Find( "BG_Ground" );
		child = BG_Ground.Find( "bg_00" );
		bgGround00 = child.GetComponent<SpriteRenderer>();

		child = BG_Ground.Find( "bg_01" );
		bgGround01 = child.GetComponent<SpriteRenderer>();

		Transform BG_Horizon = transform.Find( "BG_Horizon" );
		child = BG_Horizon.Find( "horizon_00" );
		bgHorizon00 = child.GetComponent<SpriteRenderer>();

		child = BG_Horizon.Find( "horizon_01" );
		bgHorizon01 = child.GetComponent<SpriteRenderer>();

		Transform BG_Sky = transform.Find( "BG_Sky" );
		child = BG_Sky.Find( "sky_00" );
		bgSky00 = child.GetComponent<SpriteRenderer>();

		child = BG_Sky.Find( "sky_01" );
		bgSky01 = child.GetComponent<SpriteRenderer>();
	}

	//==================================================

	private void SetSprite() {
		// Whatever index Init received is replaced by one looked up from the current mission ID.
		bgSpriteIndex = CommonProcess.GetBGSpriteIndex( UserDataManager.GetCurrentMissionID() );
		string fileName = "field_bg" + bgSpriteIndex.ToString();
		// Indices under 10 are zero-padded: 4 gives field_bg04, 11 gives field_bg11.
		if( bgSpriteIndex < 10 ) {
			fileName = "field_bg0" + bgSpriteIndex.ToString();
		}

		Sprite[] sprites = Resources.LoadAll<Sprite>("Textures/FieldBG/" + fileName );
		if( sprites == null || sprites.Length <= 0 ) {
			Debug.LogError( "SetSprite() Error" );
		}
		else {
			// Array.Find yields null if no slice has the exact suffix, so that layer's pair is
			// left with no sprite.
			Sprite sprite00 = System.Array.Find<Sprite>( sprites, (sprite) => sprite.name.Equals( fileName + "_0" ) );
			Sprite sprite01 = System.Array.Find<Sprite>( sprites, (sprite) => sprite.name.Equals( fileName + "_1" ) );
			Sprite sprite02 = System.Array.Find<Sprite>( sprites, (sprite) => sprite.name.Equals( fileName + "_2" ) );

			bgHorizon00.sprite = sprite00;
			bgHorizon01.sprite = sprite00;
			bgSky00.sprite = sprite01;
			bgSky01.sprite = sprite01;
			bgGround00.sprite = sprite02;
			bgGround01.sprite = sprite02;
		}
	}

	//==================================================

	/// <summary>
	/// 横スクロールアニメーションが終了した時に呼ばれる
	/// </summary>
	public override void EndScroll() {
		// Resetting time to 0 before Stop keeps the clip at its first frame for the next play.
		animation[scrollAnimaName].time = 0f;
		animation.Stop( scrollAnimaName );

		bgGround00.sprite = bgGround01.sprite;

		animaCount ++;
		Vector3 pos = Vector3.zero;
		// Each call shifts the sky pair 1.574 left, and five shifts make 7.87. Every fifth call
		// instead sets 0 and 7.87, which matches -7.87 and 0 visually, because both renderers show
		// the same slice.
		if( animaCount % 5 == 0 ) {
			pos = new Vector3( 0f, 0f, 0f );
			bgSky00.transform.localPosition = pos;
			pos = new Vector3( 7.87f, 0f, 0f );
			bgSky01.transform.localPosition = pos;
		} else {
			pos = new Vector3( 1.574f, 0f, 0f );
			bgSky00.transform.localPosition -= pos;
			bgSky01.transform.localPosition -= pos;
		}
		// Each call shifts the horizon pair 0.787, so ten shifts make 7.87. The tenth call resets
		// it at y 0.5 and sets the counter to 0, so the counter runs 1 to 10 and the sky resets on
		// the same call.
		if( animaCount >= 10 ) {
			pos = new Vector3( 0f, 0.5f, 0f );
			bgHorizon00.transform.localPosition = pos;
			pos = new Vector3( 7.87f, 0.5f, 0f );
			bgHorizon01.transform.localPosition = pos;
			animaCount = 0;
		} else {
			pos = new Vector3( 0.787f, 0f, 0f );
			bgHorizon00.transform.localPosition -= pos;
			bgHorizon01.transform.localPosition -= pos;
		}

		bgManager.RestartCombo();

		// Layer parents are set to fixed places: ground at the origin, horizon at y 1.4 z 2, sky
		// at y 1.7 z 1.
		bgGround00.transform.parent.localPosition = Vector3.zero;
		bgHorizon00.transform.parent.localPosition = new Vector3( 0f, 1.4f, 2f );
		bgSky00.transform.parent.localPosition = new Vector3( 0f, 1.7f, 1f );
		bgGround01.gameObject.SetActive( false );

		bgManager.SetWait();
	}
}
