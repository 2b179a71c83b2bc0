/*
 * Sets up and loops a three-layer scrolling field background. Init finds the ground, horizon and
 * sky children, loads the sprite sheet for the current mission, and starts three sky layers at
 * staggered times and random speeds. EndScroll runs at each scroll loop: it rewinds the scroll
 * animation, steps the horizon, resets the layer containers and hands control back to BGManager
 * through RestartCombo and then SetWait. Init must run before EndScroll, because it fills the
 * renderer fields, the manager and scrollAnimaName.
 */
using UnityEngine;

public class BGObject00 : BGObject {
	/// <summary>
	/// SetSprite overwrites this from the current mission ID, so the index given to Init does not
	/// last.
	/// </summary>
	[SerializeField] private int bgSpriteIndex;

	/// <summary>
	/// Loops since the horizon last snapped back; it runs from 0 to 9.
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

	// Use this for initialization
	public override void Init(BGManager _manager, int _spriteIndex, string _animaName){
		bgManager = _manager;
		bgSpriteIndex = _spriteIndex;
		scrollAnimaName = _animaName;

		GetChild ();
		SetSprite ();
		// The second ground starts hidden, and EndScroll hides it again at each loop.
		bgGround01.gameObject.SetActive (false);

		// Start times of 0, 20 and 45 seconds spread the three sky layers along one clip, and each
		// gets a speed between 1 and 1.3.
		bgSky00.animation ["skymove_01"].time = 0f;
		bgSky01.animation ["skymove_01"].time = 20f;
		bgSky02.animation ["skymove_01"].time = 45f;
		bgSky00.animation ["skymove_01"].speed = Random.Range (1f, 1.3f);
		bgSky01.animation ["skymove_01"].speed = Random.Range (1f, 1.3f);
		bgSky02.animation ["skymove_01"].speed = Random.Range (1f, 1.3f);
		// Each sky layer is raised or lowered by between -0.2 and 0.5 world units from where it
		// was placed.
		bgSky00.transform.position += new Vector3(0, Random.Range(-0.2f, 0.5f), 0);
		bgSky01.transform.position += new Vector3(0, Random.Range(-0.2f, 0.5f), 0);
		bgSky02.transform.position += new Vector3(0, Random.Range(-0.2f, 0.5f), 0);
		bgSky00.animation.Play ("skymove_01");
		bgSky01.animation.Play ("skymove_01");
		bgSky02.animation.Play ("skymove_01");
	}

	/// <summary>
	/// Requires BG_Ground with bg_00 and bg_01, BG_Horizon with horizon_00 and horizon_01, and
	/// BG_Sky with sky_00 to sky_02; a missing node makes a later Find or GetComponent throw.
	/// </summary>
	void GetChild(){
		Transform child = null;
		Transform parent = null;

		parent = transform.Find ("BG_Ground");
		child = parent.Find ("bg_00");
		bgGround00 = child.GetComponent<SpriteRenderer> ();
		child = parent.Find ("bg_01");
		bgGround01 = child.GetComponent<SpriteRenderer> ();

		parent = transform.Find ("BG_Horizon");
		child = parent.Find ("horizon_00");
		bgHorizon00 = child.GetComponent<SpriteRenderer> ();
		child = parent.Find ("horizon_01");
		bgHorizon01 = child.GetComponent<SpriteRenderer> ();

		parent = transform.Find ("BG_Sky");
		child = parent.Find ("sky_00");
		bgSky00 = child.GetComponent<SpriteRenderer> ();
		child = parent.Find ("sky_01");
		bgSky01 = child.GetComponent<SpriteRenderer> ();
		child = parent.Find ("sky_02");
		bgSky02 = child.GetComponent<SpriteRenderer> ();

	}

	void SetSprite(){
		bgSpriteIndex = CommonProcess.GetBGSpriteIndex(UserDataManager.GetCurrentMissionID());

		string fileName = "field_bg" + bgSpriteIndex.ToString ();
		// Pads to two digits, e.g. 7 gives field_bg07 and 12 gives field_bg12.
		if (bgSpriteIndex < 10) {
			fileName = "field_bg0" + bgSpriteIndex.ToString ();
		}

		Sprite[] spriteList = Resources.LoadAll<Sprite>("Textures/FieldBG/" + fileName);
		// When nothing loads, the error is logged and every renderer keeps its current sprite.
		if(spriteList == null || spriteList.Length <= 0){
			Debug.LogError("SetSprite() Error");
			return;
		}

		// Slices named with _0, _1 and _2 feed the horizon, sky and ground; a missing slice leaves
		// that layer with a null sprite.
		Sprite bgHorizonSprite = System.Array.Find<Sprite>(spriteList, (Sprite sprite) => sprite.name.Equals(fileName + "_0"));
		Sprite bgSkySprite = System.Array.Find<Sprite>(spriteList, (Sprite sprite) => sprite.name.Equals(fileName + "_1"));
		Sprite bgGroundSprite = System.Array.Find<Sprite>(spriteList, (Sprite sprite) => sprite.name.Equals(fileName + "_2"));

		bgHorizon00.sprite = bgHorizonSprite;
		bgHorizon01.sprite = bgHorizonSprite;
		bgSky00.sprite = bgSkySprite;
		bgSky01.sprite = bgSkySprite;
		bgSky02.sprite = bgSkySprite;
		bgGround00.sprite = bgGroundSprite;
		bgGround01.sprite = bgGroundSprite;


	}
	
	//ループ時に呼び出す
	public override void EndScroll(){
		// Rewinding before Stop makes the next Play of this clip start from the beginning; the
		// clip must exist on this object's Animation.
		animation [scrollAnimaName].time = 0f;
		animation.Stop (scrollAnimaName);

		//ぱっと見次の背景画像に差し替わらないようにする
		bgGround00.sprite = bgGround01.sprite;

		animaCount++;
		// The reset takes the place of the tenth 0.787 step: ten steps would move horizon_01 from
		// 7.87 to 0, which is exactly where horizon_00 is put back.
		if (animaCount >= 10) {
			bgHorizon00.transform.localPosition = new Vector3 (0, 0.5f, 0);
			bgHorizon01.transform.localPosition = new Vector3 (7.87f, 0.5f, 0);
			animaCount = 0;
		} else {

			bgHorizon00.transform.localPosition -= new Vector3 (0.787f, 0f, 0f);
			bgHorizon01.transform.localPosition -= new Vector3 (0.787f, 0f, 0f);
		}
		// RestartCombo is called before SetWait.
		bgManager.RestartCombo ();

		// Puts the ground and horizon containers back to their start positions, with the horizon
		// container at (0, 1.2, 2).
		bgGround00.transform.parent.localPosition = Vector3.zero;
		bgHorizon00.transform.parent.localPosition = new Vector3 (0, 1.2f, 2f);
		bgGround01.gameObject.SetActive (false);

		//開始ループに戻る
		bgManager.SetWait ();
	}
}
