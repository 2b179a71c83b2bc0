/*
 * Builds a field background with a ground pair, a horizon pair and three sky renderers that drift
 * on their own looping animation. Init caches the renderers by child name, loads a sprite sheet
 * picked by the current mission, hides the second ground renderer and starts the three clouds at
 * staggered points of one clip. Each EndScroll call stops the scroll animation and steps only the
 * horizon pair. It then resets the ground and horizon parents and returns control to the manager;
 * animaCount carries a ten-call cycle between calls.
 */
using System;
using UnityEngine;

public class BGObject17 : BGObject
{
	[SerializeField]
	private int bgSpriteIndex;
	
	/// <summary>
	/// Counts EndScroll calls; reset to 0 on the tenth, so it stays between 0 and 9 between calls.
	/// </summary>
	private int animaCount;
	
	private SpriteRenderer bgGround00;
	private SpriteRenderer bgGround01;
	private SpriteRenderer bgSky00;
	private SpriteRenderer bgSky01;
	private SpriteRenderer bgSky02;
	private SpriteRenderer bgHorizon00;
	private SpriteRenderer bgHorizon01;
	
	private BGManager bgManager;
	private string scrollAnimaName = string.Empty;
	
	// ------------------------------------------------
	// 初期化
	// ------------------------------------------------
	public override void Init(BGManager _manager, int _spriteIndex, string _animaName)
	{
		bgManager = _manager;
		bgSpriteIndex = _spriteIndex;
		scrollAnimaName = _animaName;
		
		// GetChild must come first, because SetSprite and the animation setup below use the
		// renderers it caches.
		GetChild();
		SetSprite();
		
		bgGround01.gameObject.SetActive(false);
		
		// 雲は漂うように移動
		bgSky00.animation["skymove_02"].time = 0.0f;
		// Starts the second cloud a third of the clip in; with a 6 s clip the three clouds start
		// at 0, 2 and 4 s and never line up.
		bgSky01.animation["skymove_02"].time = bgSky01.animation["skymove_02"].length / 3.0f;
		// Reads the time bgSky01 received on the line above, so the order matters; doubling it
		// gives two thirds of the clip length.
		bgSky02.animation["skymove_02"].time = bgSky01.animation["skymove_02"].time * 2;
		// All three clouds run at half speed, keeping the thirds-apart spacing as they play.
		bgSky00.animation["skymove_02"].speed = 0.5f;
		bgSky01.animation["skymove_02"].speed = 0.5f;
		bgSky02.animation["skymove_02"].speed = 0.5f;
		bgSky00.animation.Play("skymove_02");
		bgSky01.animation.Play("skymove_02");
		bgSky02.animation.Play("skymove_02");
	}
	
	// ------------------------------------------------
	// 子解析
	// ------------------------------------------------
	private void GetChild()
	{
		Transform child;
		
		Transform groundTf = transform.Find("BG_Ground");
		// A missing child makes Find return null, and the GetComponent call that follows then
		// throws.
		child = groundTf.Find("bg_00");
		bgGround00 = child.GetComponent<SpriteRenderer>();
		child = groundTf.Find("bg_01");
		bgGround01 = child.GetComponent<SpriteRenderer>();
		
		Transform horizonTf = transform.Find("BG_Horizon");
		child = horizonTf.Find("horizon_00");
		bgHorizon00 = child.GetComponent<SpriteRenderer>();
		child = horizonTf.Find("horizon_01");
		bgHorizon01 = child.GetComponent<SpriteRenderer>();
		
		Transform skyTf = transform.Find("BG_Sky");
		child = skyTf.Find("sky_00");
		bgSky00 = child.GetComponent<SpriteRenderer>();
		child = skyTf.Find("sky_01");
		bgSky01 = child.GetComponent<SpriteRenderer>();
		child = skyTf.Find("sky_02");
		bgSky02 = child.GetComponent<SpriteRenderer>();
	}
	
	// ------------------------------------------------
	// 画像セット
	// ------------------------------------------------
	private void SetSprite()
	{
		// Overwrites the index passed to Init with one derived from the mission ID; e.g. 5 becomes
		// "field_bg05", while 15 stays "field_bg15".
		bgSpriteIndex = CommonProcess.GetBGSpriteIndex(UserDataManager.GetCurrentMissionID());
		string fileName = "field_bg" + bgSpriteIndex.ToString();
		if(bgSpriteIndex < 10){
			fileName = "field_bg0" + bgSpriteIndex.ToString();
		}
		
		Sprite[] sprites = Resources.LoadAll<Sprite>("Textures/FieldBG/" + fileName);
		
		// On an empty load the method returns early and every renderer keeps its previous sprite.
		if(sprites == null || sprites.Length <= 0){
			Debug.LogError("SetSprite() Error");
			return;
		}
		
		// Array.Find gives null when no slice ends in the expected suffix, leaving that layer
		// empty.
		Sprite sprite0 = Array.Find (sprites, sprite => sprite.name.Equals(fileName + "_0"));
		Sprite sprite1 = Array.Find (sprites, sprite => sprite.name.Equals(fileName + "_1"));
		Sprite sprite2 = Array.Find (sprites, sprite => sprite.name.Equals(fileName + "_2"));
		
		bgHorizon00.sprite = sprite0;
		bgHorizon01.sprite = sprite0;
		
		bgSky00.sprite = sprite1;
		bgSky01.sprite = sprite1;
		bgSky02.sprite = sprite1;
		
		bgGround00.sprite = sprite2;
		bgGround01.sprite = sprite2;
	}
	
	// ------------------------------------------------
	// スクロール終了
	// ------------------------------------------------
	public override void EndScroll()
	{
		animation[scrollAnimaName].time = 0.0f;
		animation.Stop(scrollAnimaName);
		bgGround00.sprite = bgGround01.sprite;
		
		animaCount++;
		// Horizon steps 0.787 left on calls 1–9 (7.083 in total) and snaps back to x 0 and 7.87 on
		// the tenth, where the counter returns to 0.
		if(animaCount >= 10) {
			bgHorizon00.transform.localPosition = new Vector3(0.0f, 0.5f, 0.0f);
			bgHorizon01.transform.localPosition = new Vector3(7.87f, 0.5f, 0.0f);
			animaCount = 0;
		}else {
			bgHorizon00.transform.localPosition -= new Vector3(0.787f, 0.0f, 0.0f);
			bgHorizon01.transform.localPosition -= new Vector3(0.787f, 0.0f, 0.0f);
		}
		
		bgManager.RestartCombo();
		bgGround00.transform.parent.localPosition = Vector3.zero;
		// Sky parents are not reset here, so the cloud drift set up in Init is left running.
		bgHorizon00.transform.parent.localPosition = new Vector3(0.0f, 1.2f, 2.0f);
		
		bgGround01.gameObject.SetActive(false);
		bgManager.SetWait();
	}
}
