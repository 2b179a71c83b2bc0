/*
 * Sizes and places a sprite backdrop behind a banner ad strip at the top or bottom of the screen,
 * and records that strip's screen rectangle for hit tests. Awake starts from the Android ad size,
 * optionally scales it to the screen width, then either stretches this object's own sprite across
 * the strip (Scale) or tiles copies of it side by side as children (Loop). Both paths end in
 * SetCentering, which positions the object and rebuilds adBackScreenRect from adSize, so adSize
 * must hold its final value before that call. Every screen-to-world conversion goes through
 * viewCamera, which must be assigned.
 */
using UnityEngine;

public class AdBackImage : MonoBehaviour {
	[SerializeField] private AD_POSITION screenPosition;
	[SerializeField] private IMAGE_TYPE imageType;
	[SerializeField] private Camera viewCamera;

	private SpriteRenderer spriteRenderer;
	[SerializeField] private bool isiOSAutoScale;
	[SerializeField]Vector2 adSizeForiOS = new Vector2(640, 100);
	[SerializeField]Vector2 adSizeForAndroid = new Vector2(640, 100);
	/// <summary>
	/// Working ad size in screen pixels; Awake overwrites it, and Scale or Loop then change it
	/// again before it is used for placement.
	/// </summary>
	private Vector2 adSize = new Vector2(640, 100);

	/// <summary>
	/// Screen-space strip rectangle read by IsContains; it keeps this unit default until
	/// SetCentering runs.
	/// </summary>
	private Rect adBackScreenRect = new Rect(0f, 0f, 1f, 1f);

	//AMoAd
	[SerializeField] private bool isAndroidAutoScale = true;

	public Rect GetAdBackScreenRect(){
		return adBackScreenRect;
	}

	void Awake () {
		//広告バック画像を取得
		spriteRenderer = GetComponent<SpriteRenderer>();
		adSize = adSizeForAndroid;
		if (isAndroidAutoScale) {
			float density = AndroidUtil.GetScreenDensity(); 
			// scale works out to Screen.width / 640, e.g. width 1080 gives 1.6875 and turns
			// 640x100 into 1080x168.75; density is only logged.
			float defClearWidthHeight = Screen.width / 320f;
			float scale = defClearWidthHeight / 2f;
			adSize *= scale;

			Debug.Log (" density=" + density + " adSize=" + adSize);
		}
		
		//表示方法・位置・回転を設定
		switch (imageType) {
			// If imageType matches neither case, nothing is sized or placed and adBackScreenRect
			// keeps its default.
			case IMAGE_TYPE.SCALE:	Scale();	break;
			case IMAGE_TYPE.LOOP:	Loop();		break;
		}
	}
	
	void Start () {
		
	}
	
	void Scale () {
		int width = Screen.width;
		int height = Screen.height;

		//アス比保証広告枠
		float adScaleX = 1f;
		float adScaleY = 1f;
		// X always scales so the width becomes the screen width, while Y shrinks only on screens
		// narrower than the ad, e.g. width 480 with 640x100 gives 480x75, but width 1080 with
		// 1080x168.75 stays unchanged.
		if (width < adSize.x) {
			adScaleY = width / adSize.x;
		}

		adScaleX = width / adSize.x;

		adSize = new Vector2 (adSize.x * adScaleX, adSize.y * adScaleY);

		//最小スケールの位置を設定
		Vector3 minPos, maxPos;
		// Corners of the strip in screen pixels, whose origin is bottom-left: minPos is its
		// top-left and maxPos its bottom-right.
		if (screenPosition == AD_POSITION.TOP) {
			minPos = new Vector3 (0, Screen.height, 0);
			maxPos = new Vector3 (Screen.width, Screen.height - adSize.y, 0);
		} else {
			minPos = new Vector3 (0, adSize.y, 0);
			maxPos = new Vector3 (Screen.width, 0, 0);
		}
		
		//スクリーン座標をワールド座標に変換する
		Vector3 adMinPos = viewCamera.ScreenToWorldPoint(minPos);
		Vector3 adMaxPos = viewCamera.ScreenToWorldPoint(maxPos);
		
		//ワールド座標では「X = 0」が中心になってしまうため幅を求めるために左に移動した分を戻す
		float wCenter = adMinPos.x;
		adMinPos += new Vector3 (Mathf.Abs (wCenter), 0, 0);
		adMaxPos += new Vector3 (Mathf.Abs (wCenter), 0, 0);
		
		float tWidth = Mathf.Abs (adMaxPos.x - adMinPos.x);
		float tHeight = Mathf.Abs (adMinPos.y - adMaxPos.y);
		
		//サイズ調整
		Sprite s = spriteRenderer.sprite;
		// Dividing the strip's world size by the sprite's world size at scale 1 gives the local
		// scale that makes the sprite fill the strip exactly.
		adScaleX = tWidth / s.bounds.size.x;
		adScaleY = tHeight / s.bounds.size.y;
		
		transform.localScale = new Vector3 (adScaleX, adScaleY, 1);

		SetCentering (width, height);
	}

	void Loop () {
		int width = Screen.width;
		int height = Screen.height;

		// Halves both sides once, e.g. 640x100 on a 480-wide screen becomes 320x50.
		if (adSize.x > width) {
			adSize = adSize / 2; 
		}

		// Runs before the tiles are made, so the children take their z from the already placed
		// parent.
		SetCentering (width, height);

		float spriteLeftPosX = 0f;
		float addY = 0f;
		Vector3 pos = Vector3.zero;
		Vector3 worldPos = Vector3.zero;

		// Tiles start at x = 0, adSize.x, 2*adSize.x and so on until the next left edge reaches
		// the screen width, so the last tile may overhang, e.g. width 720 with 320-wide tiles
		// gives edges 0, 320, 640 and ends at 960.
		while (true) {
			CreateChildSpriteImage (spriteLeftPosX);
			spriteLeftPosX += adSize.x;
			if (spriteLeftPosX >= width) {
				break;
			}
		}

		//中央に表示するようにする
		pos = Vector3.zero;
		addY = adSize.y;
		if (screenPosition == AD_POSITION.TOP) {
			// Shifts the row left by half the overhang: with width 720 and end 960, x = 360 - 120
			// = 240, leaving 120 pixels past each side; width / 2 is integer division.
			pos = new Vector3 (width / 2 - (spriteLeftPosX - width) / 2, height - addY, 0);
		} else {
			pos = new Vector3 (width / 2 - (spriteLeftPosX - width) / 2, addY, 0);
		}
		worldPos = viewCamera.ScreenToWorldPoint (pos);

		// Only x is applied; y and z keep the values SetCentering gave, and the parented tiles
		// move with this object.
		transform.position = new Vector3 (worldPos.x, transform.position.y, transform.position.z);	
		
		// Only the child tiles draw from here on; once this renderer is destroyed,
		// CreateChildSpriteImage can no longer read the sprite from it.
		Destroy(spriteRenderer);
	}

	//子光子生成用のスプライト表示オブジェクトを生成する
	void CreateChildSpriteImage(float _w){
		int height = Screen.height;
		
		float scaleX = 1f;
		float scaleY = 1f;

		float addY = 0f;
		
		Vector3 pos = Vector3.zero;
		Vector3 worldPos = Vector3.zero;
		
		// Each tile is a new object that reuses this object's sprite and material and sits on the
		// same layer.
		GameObject adImage = new GameObject();
		SpriteRenderer createSpriteRenderer = adImage.AddComponent<SpriteRenderer>();
		
		createSpriteRenderer.sprite = spriteRenderer.sprite;
		createSpriteRenderer.material = spriteRenderer.material;
		
		adImage.layer = gameObject.layer;
		adImage.name = "adImage";
		
		//最小スケールの位置を設定
		Vector3 minPos, maxPos;
		if (screenPosition == AD_POSITION.TOP) {
			minPos = new Vector3 (0, Screen.height, 0);
			maxPos = new Vector3 (adSize.x, Screen.height - adSize.y, 0);
		} else {
			minPos = new Vector3 (0, adSize.y, 0);
			maxPos = new Vector3 (adSize.x, 0, 0);
		}
		
		//スクリーン座標をワールド座標に変換する
		Vector3 adMinPos = viewCamera.ScreenToWorldPoint(minPos);
		Vector3 adMaxPos = viewCamera.ScreenToWorldPoint(maxPos);
		
		float tWidth = Mathf.Abs (adMaxPos.x - adMinPos.x);
		float tHeight = Mathf.Abs (adMinPos.y - adMaxPos.y);
		
		//サイズ調整
		scaleX = tWidth / createSpriteRenderer.sprite.bounds.size.x;
		scaleY = tHeight / createSpriteRenderer.sprite.bounds.size.y;
		
		adImage.transform.localScale = new Vector3 (scaleX, scaleY, 1);
		
		//中央に表示するように位置を調整
		pos = Vector3.zero;
		addY = adSize.y;

		if (screenPosition == AD_POSITION.TOP) {
			// The tile centre is its left edge plus half a tile; y is the same inner strip edge
			// that SetCentering uses.
			pos = new Vector3 (_w + adSize.x / 2f, height - addY, 0);
		} else {
			pos = new Vector3 (_w + adSize.x / 2f, addY, 0);
		}
		worldPos = viewCamera.ScreenToWorldPoint (pos);
		adImage.transform.position = new Vector3 (worldPos.x, worldPos.y, transform.position.z);

		// Assigning parent keeps the world position, so Loop can later shift every tile at once by
		// moving this object.
		adImage.transform.parent = transform;
	}
	
	//中心にくるように調整
	public void SetCentering(float _width, float _height){
		Vector3 pos = Vector3.zero;
		float addY = adSize.y;
		
		if (screenPosition == AD_POSITION.TOP) {
			pos = new Vector3 (_width / 2f, _height - addY, 0);
		} else {
			pos = new Vector3 (_width / 2f, addY, 0);
		}
		Vector3 worldPos = viewCamera.ScreenToWorldPoint (pos);
		transform.position = new Vector3 (worldPos.x, worldPos.y, transform.position.z);	
		
		CreatedAdBackScreenRect ();
	}
	
	void CreatedAdBackScreenRect(){
		int height = Screen.height;
		
		Vector3 rectMinPos = Vector3.zero;
		float addY = adSize.y;

		// For a bottom strip the rectangle stays at y = 0; for a top strip on a 1920-high screen
		// with a 168.75 strip, it starts at 1751.25.
		if (screenPosition == AD_POSITION.TOP) {
			rectMinPos = new Vector3 (0, height - addY, 0);	
		}

		adBackScreenRect = new Rect (rectMinPos.x, rectMinPos.y, Screen.width, adSize.y);	
	}
	
	/// <summary>
	/// _pos must be in screen pixels; only its x and y are tested.
	/// </summary>
	public bool IsContains(Vector3 _pos){
		return adBackScreenRect.Contains (_pos);	
	}
}
