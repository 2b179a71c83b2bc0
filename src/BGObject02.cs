/*
 * Scrolls a three-layer background of paired ground, horizon and sky tiles. Init caches the tile
 * renderers under BG_Ground, BG_Horizon and BG_Sky, loads the current mission's sprite sheet into
 * them and hides the second ground tile. EndScroll stops the scroll animation, steps the sky and
 * horizon pairs left under a shared counter, resets the layer groups, and hands back to the
 * manager through RestartCombo and then SetWait. It relies on the state that Init stored.
 */
using UnityEngine;
using System;

public class BGObject02 : BGObject {

	[SerializeField]
	private int bgSpriteIndex = new int ();
	private int animaCount = 0;

	private UnityEngine.SpriteRenderer bgGround00;
	private UnityEngine.SpriteRenderer bgGround01;
	private UnityEngine.SpriteRenderer bgSky00;
	private UnityEngine.SpriteRenderer bgSky01;
	private UnityEngine.SpriteRenderer bgHorizon00;
	private UnityEngine.SpriteRenderer bgHorizon01;

	private string scrollAnimaName = string.Empty;

	BGManager bgManager;

	public override void Init( BGManager _manager, int _spriteIndex, string _animaName ){
		bgManager = _manager;
		bgSpriteIndex = _spriteIndex;
		scrollAnimaName = _animaName;
		GetChild ();
		SetSprite ();
		bgGround01.gameObject.SetActive (false);
	}

	private void GetChild(){
		
		UnityEngine.Transform BG_Ground = transform.Find ("BG_Ground");
		UnityEngine.Transform BG_Horizon = transform.Find ("BG_Horizon");
		UnityEngine.Transform BG_Sky = transform.Find ("BG_Sky");
		
		UnityEngine.Transform child;
		
		child = BG_Ground.Find("bg_00");
		bgGround00 = child.GetComponent< SpriteRenderer >();
		child = BG_Ground.Find("bg_01");
		bgGround01 = child.GetComponent< SpriteRenderer >();

		child = BG_Horizon.Find("horizon_00");
		bgHorizon00 = child.GetComponent< SpriteRenderer >();
		child = BG_Horizon.Find("horizon_01");
		bgHorizon01 = child.GetComponent< SpriteRenderer >();

		child = BG_Sky.Find("sky_00");
		bgSky00 = child.GetComponent< SpriteRenderer >();
		child = BG_Sky.Find("sky_01");
		bgSky01 = child.GetComponent< SpriteRenderer >();
	}

	private void SetSprite(){

		// Overwrites the index passed to Init with one derived from the current mission.
		bgSpriteIndex = CommonProcess.GetBGSpriteIndex (UserDataManager.GetCurrentMissionID () );

		// An index of 7 gives field_bg07, and 12 gives field_bg12.
		string fileName = "field_bg" + bgSpriteIndex.ToString ();

		if (bgSpriteIndex < 10) {
			fileName = "field_bg0" + bgSpriteIndex.ToString ();
		}


		Sprite[] sprites = Resources.LoadAll<Sprite>("Textures/FieldBG/" + fileName);

		if (sprites == null || sprites.Length <= 0) {
			Debug.LogError( "SetSprite() Error" );
			return;
		}

		// Picks sub-sprites by suffix: _0 is the horizon, _1 the sky and _2 the ground. A suffix
		// with no match yields null.
		Sprite horizon = Array.Find (sprites, sprite => sprite.name.Equals (fileName + "_0"));
		Sprite sky = Array.Find (sprites, sprite => sprite.name.Equals (fileName + "_1"));
		Sprite ground = Array.Find (sprites, sprite => sprite.name.Equals (fileName + "_2"));

		bgHorizon00.sprite = horizon;
		bgHorizon01.sprite = horizon;
		bgSky00.sprite = sky;
		bgSky01.sprite = sky;
		bgGround00.sprite = ground;
		bgGround01.sprite = ground;

	}

	public override void EndScroll(){

		animation [scrollAnimaName].time = 0;
		animation.Stop (scrollAnimaName);

		bgGround00.sprite = bgGround01.sprite;

		animaCount++;
		
		// Five sky steps of 1.574 make 7.87. sky00 goes from -1.574 down to -6.296, and then the
		// fifth call snaps the pair back to 0 and 7.87.
		if (animaCount % 5 == 0) {
			bgSky00.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
			bgSky01.transform.localPosition = new Vector3 (7.87f, 0.0f, 0.0f);
		} else {
			bgSky00.transform.localPosition -= new Vector3 (1.574f, 0.0f, 0.0f);
			bgSky01.transform.localPosition -= new Vector3 (1.574f, 0.0f, 0.0f);
		}
		
		// Ten horizon steps of 0.787 also make 7.87. This is checked after the sky, so the tenth
		// call resets both layers before the counter goes back to zero.
		if (animaCount >= 10) {
			bgHorizon00.transform.localPosition = new Vector3 (0.0f, 0.5f, 0.0f);
			bgHorizon01.transform.localPosition = new Vector3 (7.87f, 0.5f, 0.0f);
			animaCount = 0;
		} else {
			bgHorizon00.transform.localPosition -= new Vector3 (0.787f, 0.0f, 0.0f);
			bgHorizon01.transform.localPosition -= new Vector3 (0.787f, 0.0f, 0.0f);
		}

		bgManager.RestartCombo ();
		
		// The parent groups return to fixed local offsets on every pass. Here the sky group sits
		// at height 1.7.
		bgGround00.transform.parent.localPosition = Vector3.zero;
		bgHorizon00.transform.parent.localPosition = new Vector3( 0.0f, 1.2f, 2.0f );
		bgSky00.transform.parent.localPosition = new Vector3( 0.0f, 1.7f, 1.0f );
		bgGround01.gameObject.SetActive (false);
		bgManager.SetWait ();
	}
}
