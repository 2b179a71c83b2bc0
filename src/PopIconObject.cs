/*
 * Shows a pop-up icon built from two sprite layers under a "Window" child: iconSprite_1 is the
 * main image and iconSprite_2 is an overlay used only while a fade, cross-fade or flash clip
 * plays. Init must run first to find both renderers, unless the inspector already set them. The
 * Set methods load a sprite sheet from Resources, pick one sprite by name and start a named clip
 * on the legacy animation component. EndFadeOut, EndCrossFade and PopFlashEnd clean up the overlay
 * after those clips finish: they either move it into the main layer or clear it.
 */
using UnityEngine;

public class PopIconObject : MonoBehaviour 
{
	[SerializeField]
	private SpriteRenderer iconSprite_1;
	[SerializeField]
	private SpriteRenderer iconSprite_2;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}
	

	/// <summary>
	/// Returns true only when the main renderer holds a sprite whose name equals the argument; with
	/// no sprite it is always false.
	/// </summary>
	public bool isSet(string _name)
	{
		if(iconSprite_1.sprite == null)
		{
			return false;
		}
		
		return iconSprite_1.sprite.name == _name;
	}


	
	
	/* public method */
	public void Init()
	{
		Transform parent = transform.Find("Window");
		Transform child;
		
		// icon1
		child = parent.Find("Icon_1");
		iconSprite_1 = child.GetComponent<SpriteRenderer>();
		
		// icon2
		child = parent.Find("Icon_2");
		iconSprite_2 = child.GetComponent<SpriteRenderer>();

	}
	
	// set image
	public void SetIconImage(string _name)
	{
		// An empty name leaves the current icon and the active state untouched.
		if(_name == string.Empty)
		{
			return;
		}
		
		if( isSet(_name) )
		{
			return;
		}
		
		// The whole sheet is loaded on every call and searched by prefixed name, so a name of "3"
		// looks for the sprite "test_pop_3".
		Sprite[] pop_sprite = Resources.LoadAll<Sprite>("Textures/test_pop");
		
		// If the sheet is missing or empty, the icon falls back to the black image instead of
		// keeping the old one.
		if(pop_sprite == null || pop_sprite.Length <= 0)
		{
			Debug.LogError("Missing Icon Image File : " + _name);
			SetIconBlack();
			return;
		}
		
		Sprite sprite = System.Array.Find(pop_sprite, s=>s.name.Equals("test_pop_"+_name));
			
		if(sprite == null)
		{
			Debug.LogError("Missing Icon Image : " + _name);
			SetIconBlack();
			return;
		}
		
		iconSprite_1.sprite = sprite;
		
		SetActive(true);
	}

	// set image
	public void SetIconWhite()
	{
		Sprite[] icon_sprite = Resources.LoadAll<Sprite>("EventImage/gr_white");
		Sprite sprite = System.Array.Find(icon_sprite, s=>s.name.Equals("gr_white_Icon"));
		iconSprite_1.sprite = sprite;
		SetActive(true);
	}
	
	public void SetIconBlack()
	{
		Sprite[] icon_sprite = Resources.LoadAll<Sprite>("EventImage/gr_black");
		Sprite sprite = System.Array.Find(icon_sprite, s=>s.name.Equals("gr_black_Icon"));
		iconSprite_1.sprite = sprite;
		SetActive(true);
	}
	
	public void SetIconTransparency()
	{
		iconSprite_1.sprite = null;
		SetActive(true);
	}

	/// <summary>
	/// White goes into the overlay while the main layer keeps its current image; EndFadeOut later
	/// promotes the overlay to the main layer.
	/// </summary>
	public void SetIconWhiteOut()
	{
		// sprite
		Sprite[] icon_sprite = Resources.LoadAll<Sprite>("EventImage/gr_white");
		Sprite sprite = System.Array.Find(icon_sprite, s=>s.name.Equals("gr_white_Icon"));
		iconSprite_2.sprite = sprite;
		
		// enabled
		SetActive(true);
		
		// fadeout
		animation.Stop();
        // Resetting time to zero and speed to one makes the clip restart from its beginning even
        // if a previous run was stopped midway.
        animation["PopIcon_FadeOut"].time = 0.0f;
        animation["PopIcon_FadeOut"].speed = 1.0f;
        animation.Play("PopIcon_FadeOut");
	}

	public void SetIconBlackOut()
	{
		// sprite
		Sprite[] icon_sprite = Resources.LoadAll<Sprite>("EventImage/gr_black");
		Sprite sprite = System.Array.Find(icon_sprite, s=>s.name.Equals("gr_black_Icon"));
		iconSprite_2.sprite = sprite;
		
		// enabled
		SetActive(true);
		
		// fadeout
		animation.Stop();
        animation["PopIcon_FadeOut"].time = 0.0f;
        animation["PopIcon_FadeOut"].speed = 1.0f;
        animation.Play("PopIcon_FadeOut");
	}

	public void SetIconCrossFade(string _name)
	{
		// The old main image is copied into the overlay before the new one is set, so the clip can
		// fade from old to new. A missing sheet returns with nothing changed, while a missing
		// sprite switches to black.
		Sprite[] pop_sprite = Resources.LoadAll<Sprite>("Textures/test_pop");
		
		if(pop_sprite == null || pop_sprite.Length <= 0)
		{
			Debug.LogError("Missing Icon Image File : " + _name);
			return;
		}
		
		Sprite sprite = System.Array.Find(pop_sprite, s=>s.name.Equals("test_pop_"+_name));
			
		if(sprite == null)
		{
			Debug.LogError("Missing Icon Image : " + _name);
			SetIconBlack();
			return;
		}
		
		// prev
		iconSprite_2.sprite = iconSprite_1.sprite;
		
		// new
		iconSprite_1.sprite = sprite;
		
		// enabled
		SetActive(true);
		
		// crossfade
		animation.Stop();
        animation["PopIcon_CrossFade"].time = 0.0f;
        animation["PopIcon_CrossFade"].speed = 1.0f;
        animation.Play("PopIcon_CrossFade");
	}
	
	/// <summary>
	/// アイコン画像を除去.
	/// @リソースのロードを防ぎたい時に使用する．
	/// </summary>
	public void RemoveIconImage()
	{
		// The null checks let this run even before Init has found the renderers; the object is
		// then deactivated.
		if( iconSprite_1 != null )
		{
			iconSprite_1.sprite = null;
		}
		if( iconSprite_2 != null )
		{
			iconSprite_2.sprite = null;
		}
		
		SetActive(false);
	}

	// set enabled
	public void SetActive(bool _flag)
	{
		// enabled
		gameObject.SetActive(_flag);
	}
	
	/// <summary>
	/// Fade OutのＷＨ->ＢＫの部分アニメーション終了通知用.
	/// </summary>
	public void EndFadeOut()
	{
		// BKをメインに変更
		iconSprite_1.sprite = iconSprite_2.sprite;

		// サブを破棄
		iconSprite_2.sprite = null;
	}

	// cross fadeのアニメーション終了
	public void EndCrossFade()
	{
		// 前を破棄
		iconSprite_2.sprite = null;
	}

	// length shakeアニメーション	
	public void SetLengthShake()
	{
		// Unlike the fade methods, the shake methods neither stop nor rewind the animation before
		// playing.
		animation.Play("PopIcon_LengthShake");
	}

	// side shakeアニメーション	
	public void SetSideShake()
	{
		animation.Play("PopIcon_SideShake");
	}

	// shakeアニメーション	
	public void SetShake()
	{
		animation.Play("PopIcon_Shake");
	}

	// flashアニメーション	
	public void SetFlash()
	{
		// 画像変更
		// sprite
		Sprite[] icon_sprite = Resources.LoadAll<Sprite>("EventImage/gr_white");
		Sprite sprite = System.Array.Find(icon_sprite, s=>s.name.Equals("gr_white_Icon"));
		iconSprite_2.sprite = sprite;
		// enabled
		SetActive(true);
		
		// flash
		animation.Stop();
        animation["PopIcon_Flash"].time = 0.0f;
        animation["PopIcon_Flash"].speed = 1.0f;
        animation.Play("PopIcon_Flash");
	}

	// pop flashの画像消去.
	public void PopFlashEnd()
	{
		// Clearing the overlay removes the white image that SetFlash placed there.
		iconSprite_2.sprite = null;
	}

}
