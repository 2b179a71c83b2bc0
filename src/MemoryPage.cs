/*
 * Drives one page of an event viewer: a title, a message, a page counter, two stacked background
 * sprite renderers and nine icon windows, all looked up in Awake. Backgrounds come from Resources
 * in local mode or for names starting "end_", and otherwise from an asset-bundle downloader whose
 * success and failure events are hooked in Awake. While a download is pending, Update treats five
 * seconds without an answer as a failure and shows the ev_load_error sprite. Transitions put the
 * incoming or outgoing sprite on imagePicture_2 and play a clip on this object's Animation. The
 * End methods then swap or clear the renderers and restore colors and positions.
 */
using UnityEngine;
using System;

public class MemoryPage : MonoBehaviour
{

	[SerializeField]
	private GameObject pageObject;

	[SerializeField]
	private AsyncAseetBundleDownloader downloader;

	/// <summary>
	/// titleText and messageText are found under pageObject, but pageIndex is found under this
	/// component's own transform.
	/// </summary>
	TextMesh titleText;
	TextMesh messageText;
	TextMesh pageIndex;

	//メインの背景
	SpriteRenderer imagePicture_1;
	//背景切り替えのときに使う予定
	SpriteRenderer imagePicture_2;

	/// <summary>
	/// Page counters that SetPageIndex shows as now/max. AddPageNow caps only at the top: with now
	/// 3, max 4 and add 2, the result is 4.
	/// </summary>
	private int pageMax = 1;
	private int pageNow = 1;

	/// <summary>
	/// Always nine entries, filled from IconWindow_1 to IconWindow_9 in Awake. Index 0 is
	/// IconWindow_1.
	/// </summary>
	PopIconObject[] iconList;

	/// <summary>
	/// Set when SetImage starts a download. Cleared by the success handler, the failure handler or
	/// the five-second timeout in Update. downloadStartTime is the reference point for that
	/// timeout.
	/// </summary>
	private bool isDownloading;
	private DateTime downloadStartTime;

	[SerializeField]
	private GameObject connecting;

	/// <summary>
	/// True after a timeout, a failure or an empty bundle. False again when a new download starts
	/// or a bundle loads.
	/// </summary>
	[SerializeField]
	private bool isDownloadedErrorImage = false;

	/// <summary>
	/// When true, SetImage loads every background from Resources. The remove methods then only
	/// detach sprites, because those sprites are shared assets and not copies.
	/// </summary>
	private bool isLocalResorceLoad = false;
	public GameObject GetPageObject()
	{
		return pageObject;
	}

	public void SetPageMax(int _max)
	{
		pageMax = _max;
	}

	public void SetPageNow(int _now)
	{
		pageNow = _now;
	}

	public void AddPageNow(int _add)
	{
		// Only the upper bound is enforced here; there is no lower clamp.
		this.pageNow += _add;
		if(this.pageNow > this.pageMax)
			{
				this.pageNow = this.pageMax;
			}
	}	

	public SpriteRenderer GetImagePicture1()
	{
		return this.imagePicture_1;
	}

	public bool IsDownloading()
	{
		return this.isDownloading;
	}

	public bool IsDownloadedErrorImage()
	{
		return this.isDownloadedErrorImage;
	}

	public void SetLocalResourceLoad(bool _flag)
	{
		this.isLocalResorceLoad = _flag;
		return;
	}
	

	void Awake()
	{
		// The results of Find and GetComponent are used without checks, so every named child must
		// exist under the expected parent.
		Transform search = pageObject.transform.Find("Title");
		titleText = search.GetComponent<TextMesh>();

		search = pageObject.transform.Find("Message");
		messageText = search.GetComponent<TextMesh>();

		search = transform.Find("PageIndex");
		pageIndex = search.GetComponent<TextMesh>();

		search = pageObject.transform.Find("image_1");
		imagePicture_1 = search.GetComponent<SpriteRenderer>();

		search = pageObject.transform.Find("image_2");
		imagePicture_2 = search.GetComponent<SpriteRenderer>();
		
		iconList = new PopIconObject[9];
		for (int i = 0; i < 9; i++)
		{
			// Each icon is initialized and hidden, so a page starts with no icons visible.
			search = pageObject.transform.Find ("IconWindow_" + (i + 1));
			iconList [i] = search.GetComponent<PopIconObject> ();
			iconList [i].Init ();
			iconList [i].SetActive (false);
		}

		// Subscribing here means the handlers are attached before any later SetImage call can
		// start a download.
		downloader.Downloaded += new AsyncAseetBundleDownloader.DownloadedEvenHandler(OnDownloadedEventImage);
		downloader.DownloadFailed += new AsyncAseetBundleDownloader.DownloadFailedEvenHandler(OnDownloadedFailed);
		if (connecting != null)
		{
			connecting.SetActive(false);
		}
	}

	void Start () {
	}
	
	void Update () {
		if (isDownloading == false)
		{
			return;
		}

		// Wall-clock time is measured from the moment SetImage started the download. For example,
		// if a frame arrives 5.2 seconds later, the error image is shown and the connecting
		// indicator is hidden.
		TimeSpan span = DateTime.Now - downloadStartTime;
		if (span.TotalSeconds >= 5)
		{
			SetDownloadErrorImage();
			isDownloading = false;
			isDownloadedErrorImage = true;
			if (connecting != null)
			{
				connecting.SetActive(false);
			}
		}
	}

	public void Reset()
	{
		// The title text is left as it is; only the message, both backgrounds, the page counter
		// and all nine icons are cleared.
		SetMessage(string.Empty);
		RemoveImage();
		pageIndex.text = string.Empty;

		for (int i = 0; i < 9; i++)
		{
			RemoveIconImage (i);
		}
	}

	public void SetTitle(string _text)
	{
		titleText.text = _text;
	}

	public void SetMessage(string _text)
	{
		// Each "<@r>" marker becomes a line break, so "A<@r>B" is shown as "A", a new line, then
		// "B". Text without a marker stays one line. A null argument would throw in Split.
		string[] split = _text.Split(new string[]{"<@r>"}, StringSplitOptions.None);

		messageText.text = split[0];
		for (int i = 1; i < split.Length; i++) 
		{
			messageText.text += Environment.NewLine;
			messageText.text += split[i];
		}
	}

	public void AddMessage(string _text)
	{
		// A line break is always added first, so the appended text starts on a new line even when
		// the message is empty.
		messageText.text += Environment.NewLine;

		string[] split = _text.Split(new string[]{"<@r>"}, StringSplitOptions.None);
		
		messageText.text += split[0];
		for (int i = 1; i < split.Length; i++) 
		{
			messageText.text += Environment.NewLine;
			messageText.text += split[i];
		}
	}

	public void RemoveMessage()
	{
		messageText.text = string.Empty;
	}

	/**
	 * 新規にイメージを作る
	 */
	public bool SetImage(string _fileName, bool _isCrossFade)
	{
		Debug.Log (_fileName);
		// Returns true only when an asynchronous download has started. Every other path, including
		// the black, white and transparent tokens, sets or clears the image at once and returns
		// false.
		if (_fileName == "<gr_black>")
		{
			SetBackBlack();
			return false;
		}

		if (_fileName == "<gr_white>")
		{
			SetBackWhite();
			return false;
		}

		if (_fileName == "<gr_transparency>")
		{
			RemoveImagePicture1();
			return false;
		}

		if (_fileName == string.Empty)
		{
			return false;
		}
		// Asking for the sprite already shown is a no-op.
		if (imagePicture_1.sprite != null)
		{
			if (imagePicture_1.sprite.name.Equals(_fileName))
			{
				return false;
			}
		}

		// Names starting with "end_" are always loaded locally, even when local mode is off. The
		// first sprite of the sheet replaces the current one directly, without a removal step.
		if (isLocalResorceLoad || _fileName.StartsWith ("end_"))
		{
			Sprite[] image = Resources.LoadAll<Sprite>("EventImage/" + _fileName);
			if (image == null || image.Length <= 0)
			{
				Debug.LogError("Missing Image File : " + _fileName);
				SetBackBlack();
				return false;
			}
			imagePicture_1.sprite = image[0];

			return false;
		}

		// The crossfade flag is handed to the downloader. It comes back in the event args, which
		// is how the handler chooses between a fade and a plain swap.
		downloader.startDownload(_fileName, _isCrossFade);
		isDownloading = true;
		isDownloadedErrorImage = false;

		downloadStartTime = DateTime.Now;

		if (connecting != null)
		{
			connecting.SetActive(true);
		}

		return true;
	}

	/**
	 * 画像を消す
	 */
	private void RemoveImagePicture1()
	{
		// Only sprites copied from a downloaded bundle are destroyed. The shared white and black
		// sprites, the end_ and ev_load_error sprites, and any sprite used in local mode are just
		// detached, because they are Resources assets.
		if (imagePicture_1.sprite == null)
		{
			return;
		}

		string whiteName = "gr_white_Main";
		string blackName = "gr_black_Main";
		string endName = "end_";
		string errorName = "ev_load_error";

		if (imagePicture_1.sprite.name.Equals(whiteName))
		{
			imagePicture_1.sprite = null;
			return;
		}

		if (imagePicture_1.sprite.name.Equals(blackName))
		{
			imagePicture_1.sprite = null;
			return;
		}

		if (imagePicture_1.sprite.name.StartsWith(endName))
		{
			imagePicture_1.sprite = null;
			return;
		}

		if (imagePicture_1.sprite.name.StartsWith(errorName))
		{
			imagePicture_1.sprite = null;
			return;
		}

		if (isLocalResorceLoad)
		{
			imagePicture_1.sprite = null;
			return;
		}

		//クロスフェード中は image_2 がまだ表示しているので消さない
		if (imagePicture_1.sprite == imagePicture_2.sprite)
		{
			imagePicture_1.sprite = null;
			return;
		}
		
		Destroy (imagePicture_1.sprite);
		imagePicture_1.sprite = null;

		return;
	}

	private void RemoveImagePicture2()
	{
		// Same rules as RemoveImagePicture1, but without the shared-sprite check.
		if (imagePicture_2.sprite == null)
		{
			return;
		}

		string whiteName = "gr_white_Main";
		string blackName = "gr_black_Main";
		
		if (imagePicture_2.sprite.name.Equals(whiteName))
		{
			imagePicture_2.sprite = null;
			return;
		}
		
		if (imagePicture_2.sprite.name.Equals(blackName))
		{
			imagePicture_2.sprite = null;
			return;
		}

		string endName = "end_";
		string errorName = "ev_load_error";
		
		if (imagePicture_2.sprite.name.StartsWith(endName))
		{
			imagePicture_2.sprite = null;
			return;
		}
		
		if (imagePicture_2.sprite.name.StartsWith(errorName))
		{
			imagePicture_2.sprite = null;
			return;
		}
		
		if (isLocalResorceLoad)
		{
			imagePicture_2.sprite = null;
			return;
		}
		
		Destroy (imagePicture_2.sprite);
		imagePicture_2.sprite = null;
		
		return;

	}

	public void SetBackWhite()
	{
		// Array.Find gives null if the sheet has no gr_white_Main sprite, which would leave the
		// background empty.
		Sprite[] whiteSprite = Resources.LoadAll<Sprite>("EventImage/gr_white");
		Sprite image = Array.Find(whiteSprite, sprite => sprite.name.Equals("gr_white_Main"));
		
		RemoveImagePicture1();
		imagePicture_1.sprite = image;
		
		return;
	}

	public void SetBackBlack()
	{
		Sprite[] blackSprite = Resources.LoadAll<Sprite>("EventImage/gr_black");
		Sprite image = Array.Find(blackSprite, sprite => sprite.name.Equals("gr_black_Main"));
		
		RemoveImagePicture1();
		imagePicture_1.sprite = image;
		
		return;
	}

	public void SetWhiteOut()
	{
		// White goes onto imagePicture_2 and FadeOut plays forward from its start. The speed is
		// reset to 1 because SetCrossFade and the download handlers can leave it at -1. When the
		// clip ends, EndFadeOut moves the white sprite to imagePicture_1.
		Sprite[] whiteSprite = Resources.LoadAll<Sprite>("EventImage/gr_white");
		Sprite image = Array.Find(whiteSprite, sprite => sprite.name.Equals("gr_white_Main"));

		imagePicture_2.sprite = image;
		
		GetComponent<Animation>().Stop();
		GetComponent<Animation>()["BackImage_FadeOut"].time = 0;
		GetComponent<Animation>()["BackImage_FadeOut"].speed = 1;
		GetComponent<Animation>().Play("BackImage_FadeOut");
	}

	public void SetBlackOut()
	{
		Sprite[] blackSprite = Resources.LoadAll<Sprite>("EventImage/gr_black");
		Sprite image = Array.Find(blackSprite, sprite => sprite.name.Equals("gr_black_Main"));

		imagePicture_2.sprite = image;
		
		GetComponent<Animation>().Stop();
		GetComponent<Animation>()["BackImage_FadeOut"].time = 0;
		GetComponent<Animation>()["BackImage_FadeOut"].speed = 1;
		GetComponent<Animation>().Play("BackImage_FadeOut");
	}


	/// <summary>
	/// Returns false for an empty name or for the name already shown, and true otherwise, even when
	/// no download was needed.
	/// </summary>
	public bool SetCrossFade(string _fileName)
	{
		if (_fileName == string.Empty)
		{
			return false;
		}
		if (imagePicture_1.sprite != null)
		{
			if (imagePicture_1.sprite.name.Equals(_fileName))
			{
				return false;
			}
		}

		// The current background is kept on imagePicture_2 so it can fade out while SetImage
		// replaces imagePicture_1. If SetImage starts a download, the animation waits for the
		// download handler instead.
		imagePicture_2.sprite = imagePicture_1.sprite;
		if(SetImage(_fileName, true))
		{
			return true;
		}

		string backBlackName = "gr_black_Main";
		string backWhiteName = "gr_white_Main";
		
		if (imagePicture_2.sprite != null)
		{
			// When the old background is solid white or black, FadeOut runs backwards from its
			// end, revealing the new image. EndFadeIn recognizes this case by the negative speed.
			if (imagePicture_2.sprite.name.Equals(backBlackName) || imagePicture_2.sprite.name.Equals(backWhiteName))
			{
				GetComponent<Animation>().Stop();
				GetComponent<Animation>()["BackImage_FadeOut"].speed = -1;
				GetComponent<Animation>()["BackImage_FadeOut"].time = GetComponent<Animation>()["BackImage_FadeOut"].length;
				GetComponent<Animation>().Play("BackImage_FadeOut");
				return true;
			}
		}
		
		GetComponent<Animation>().Stop();
		GetComponent<Animation>()["BackImage_CrossFade"].speed = 1;
		GetComponent<Animation>()["BackImage_CrossFade"].time = 0;
		GetComponent<Animation>().Play("BackImage_CrossFade");

		return true;
	}

	/**
	 * 現在表示されている画像を消す
	 */
	public void RemoveImage()
	{
		RemoveImagePicture1();
		RemoveImagePicture2();
	}

	/**
	 * フェードアウト終了
	 */
	public void EndFadeOut()
	{
		// A negative speed means the clip ran in reverse for a fade-in, which EndFadeIn handles.
		// Forward: the sprite faded in on imagePicture_2 becomes the main background,
		// imagePicture_2 is cleared but left opaque, and both renderers return to their resting
		// positions.
		if (GetComponent<Animation>()["BackImage_FadeOut"].speed < 0)
		{
			return;
		}

		Debug.Log("EndFadeOut()");

		RemoveImagePicture1();
		imagePicture_1.sprite = imagePicture_2.sprite;
		RemoveImagePicture2();

		imagePicture_2.color = new Color(1f, 1f, 1f, 1f);
		imagePicture_1.transform.localPosition = new Vector3(0f, 1.4f, -0.15f);
		imagePicture_2.transform.localPosition = new Vector3(0f, 1.4f, -0.25f);
		
		return;
	}

	/**
	 * フェードイン終了
	 */
	public void EndFadeIn()
	{
		// Acts only after a reverse FadeOut. The old solid background on imagePicture_2 is cleared
		// and made fully transparent.
		if (GetComponent<Animation>()["BackImage_FadeOut"].speed > 0)
		{
			return;
		}

		Debug.Log("EndFadeIn()");
		RemoveImagePicture2();

		imagePicture_2.color = new Color(1f, 1f, 1f, 0f);
		imagePicture_1.transform.localPosition = new Vector3(0f, 1.4f, -0.15f);
		imagePicture_2.transform.localPosition = new Vector3(0f, 1.4f, -0.25f);
		
		return;
	}

	/**
	 * クロスフェード終了
	 */
	public void EndCrossFade()
	{
		Debug.Log("EndCrossFade()");


		// After a crossfade, imagePicture_1 holds the new image at full opacity and the old one on
		// imagePicture_2 is freed and hidden.
		RemoveImagePicture2();
		imagePicture_1.color = new Color(1f, 1f, 1f, 1f);
		imagePicture_2.color = new Color(1f, 1f, 1f, 0f);
		imagePicture_1.transform.localPosition = new Vector3(0f, 1.4f, -0.15f);
		imagePicture_2.transform.localPosition = new Vector3(0f, 1.4f, -0.25f);
	}

	public void SetFlash()
	{
		Sprite[] whiteSprite = Resources.LoadAll<Sprite>("EventImage/gr_white");
		Sprite image = Array.Find(whiteSprite, sprite => sprite.name.Equals("gr_white_Main"));

		// White flashes on imagePicture_2 over the unchanged background; BackFlashEnd clears it
		// again afterwards.
		imagePicture_2.sprite = image;
		GetComponent<Animation>().Stop();
		GetComponent<Animation>()["BackImage_Flash"].speed = 1;
		GetComponent<Animation>()["BackImage_Flash"].time = 0;
		GetComponent<Animation>().Play("BackImage_Flash");
	}

	public void BackFlashEnd()
	{
		RemoveImagePicture2();
		imagePicture_2.color = new Color(1f, 1f, 1f, 0f);
	}

	/**
	 * 全てのアイコンを消す
	 */
	public void AllRemoveIconImage()
	{
		for (int i = 0; i < iconList.Length; i++) 
		{
			iconList[i].RemoveIconImage();
		} 
		return;
	}

	/**
	 * アイコンを消す
	 */
	public void RemoveIconImage(int _index)
	{
		// An index outside 0 to 8 is ignored silently, as in the other index-checked icon methods.
		if (_index < 0)
		{
			return;
		}
		
		if (_index >= iconList.Length)
		{
			return;
		}
		
		iconList[_index].RemoveIconImage();		
		return;
	}

	/**
	 * アニメーション終了チェック
	 */
	public bool IsEndAnimation()
	{
		// True only when neither this page's Animation nor any icon's Animation is playing. This
		// lets a caller wait before taking the next step.
		if (GetComponent<Animation>().isPlaying)
		{
			return false;
		}
		
		foreach (PopIconObject io in iconList)
		{
			if (io.GetComponent<Animation>().isPlaying)
			{
				return false;
			}
		}
		
		return true;	
	}
	
	/**
	 * ページ情報をセット
	 */
	public void SetPageIndex(int _now, int _max)
	{
		pageNow = _now;
		pageMax = _max;

		SetPageIndex();
	}

	public void SetPageIndex()
	{
		// For example, now 2 and max 5 give "2/5".
		pageIndex.text = pageNow + "/" + pageMax;
	}

	/**
	 * 縦揺れ
	 */
	public void SetLengthShake()
	{
		GetComponent<Animation>().Play("BackImage_LenghtShake");
	}

	/**
	 * 左右揺れ
	 */
	public void SetSideShake()
	{
		GetComponent<Animation>().Play("BackImage_SideShake");
	}

	/**
	 * 振動
	 */
	public void SetShake()
	{
		GetComponent<Animation>().Play("BackImage_Shake");
	}

	/**
	 * アイコン画像をセットする
	 */
	public void SetIconImage(int _index, string _name)
	{
		// The three tokens go to helpers that check the index. A plain name indexes iconList
		// directly, so _index must be between 0 and 8 there.
		if (_name == "<gr_black>")
		{
			SetIconBlack(_index);
			return;
		}
		
		if (_name == "<gr_white>")
		{
			SetIconWhite(_index);
			return;
		}
		
		if (_name == "<gr_transparency>")
		{
			SetIconTransparency(_index);
			return;
		}
		
		iconList[_index].SetIconImage(_name);
		return;
	}

	private void SetIconBlack(int _index)
	{
		if (_index < 0)
		{
			return;
		}
		
		if (_index >= iconList.Length)
		{
			return;
		}
		
		iconList[_index].SetIconBlack();
		return;
	}
	
	private void SetIconWhite(int _index)
	{
		if (_index < 0)
		{
			return;
		}
		
		if (_index >= iconList.Length)
		{
			return;
		}
		
		iconList[_index].SetIconWhite();
		return;
	}
	
	private void SetIconTransparency(int _index)
	{
		if (_index < 0)
		{
			return;
		}
		
		if (_index >= iconList.Length)
		{
			return;
		}
		
		iconList[_index].SetIconTransparency();
		return;
	}

	public void SetIconWhiteOut(int _index)
	{
		if (_index < 0)
		{
			return;
		}

		if (_index >= iconList.Length)
		{
			return;
		}

		iconList[_index].SetIconWhiteOut();
		return;
	}

	public void SetIconBlackOut(int _index)
	{
		if (_index < 0)
		{
			return;
		}
		
		if (_index >= iconList.Length)
		{
			return;
		}
		
		iconList[_index].SetIconBlackOut();
		return;
	}

	/**
	 * アイコンのクロスフェード
	 */
	public bool SetIconCrossFade(int _index, string _name)
	{
		// No bounds check is done here, so _index must be between 0 and 8.
		if (_name == string.Empty)
		{
			return false;
		}

		iconList[_index].SetIconCrossFade(_name);
		return true;
	}

	/**
	 * アイコンに縦揺れ
	 */
	public void SetIconLengthShake(int _index)
	{
		if (_index < 0)
		{
			return;
		}
		
		if (_index >= iconList.Length)
		{
			return;
		}
		
		iconList[_index].SetLengthShake();
		return;
	}

	/**
	 * アイコンに左右揺れ
	 */
	public void SetIconSideShake(int _index)
	{
		if (_index < 0)
		{
			return;
		}
		
		if (_index >= iconList.Length)
		{
			return;
		}
		
		iconList[_index].SetSideShake();
		return;
	}

	/**
	 * アイコンに振動
	 */
	public void SetIconShake(int _index)
	{
		if (_index < 0)
		{
			return;
		}
		
		if (_index >= iconList.Length)
		{
			return;
		}
		
		iconList[_index].SetShake();
		return;
	}

	/**
	 * アイコンにフラッシュ
	 */
	public void SetIconFlash(int _index)
	{
		if (_index < 0)
		{
			return;
		}
		
		if (_index >= iconList.Length)
		{
			return;
		}
		
		iconList[_index].SetFlash();
		return;
	}
	
	//---------アセットのダウンロード
	public void OnDownloadedEventImage(object sender, AsyncAseetBundleDownloader.DownloadedEventArgs args)
	{
		AssetBundle data = args.data;
		string url = args.url;
		bool isCrossFade = args.crossFade;

		//ロード
		UnityEngine.Object[] loadedObj = data.LoadAll(typeof(Sprite));

		if (connecting != null)
		{
			connecting.SetActive(false);
		}

		if (loadedObj == null || loadedObj.Length <= 0)
		{
			Debug.LogError("Missing Image File : " + url);
			SetDownloadErrorImage();
			isDownloadedErrorImage = true;
			return;
		}

		Debug.Log("CROSS FADE : " + isCrossFade + ", " + loadedObj.GetType() + "name = " + loadedObj[0].name + ", type = "  + loadedObj[0].GetType());
		
		// For a crossfade, imagePicture_2 already holds the previous background from SetCrossFade.
		// The same white/black check as in SetCrossFade chooses a reverse fade or a crossfade.
		// Here the CrossFade speed is not reset before playing.
		if (isCrossFade)
		{
			imagePicture_1.sprite = (Sprite)Instantiate(loadedObj[0]);

			string backBlackName = "gr_black_Main";
			string backWhiteName = "gr_white_Main";
			
			if (imagePicture_2.sprite != null)
			{
				if (imagePicture_2.sprite.name.Equals(backBlackName) || imagePicture_2.sprite.name.Equals(backWhiteName))
				{
					GetComponent<Animation>().Stop();
					GetComponent<Animation>()["BackImage_FadeOut"].speed = -1;
					GetComponent<Animation>()["BackImage_FadeOut"].time = GetComponent<Animation>()["BackImage_FadeOut"].length;
					GetComponent<Animation>().Play("BackImage_FadeOut");
				}
				else
				{
					GetComponent<Animation>().Stop();
					GetComponent<Animation>()["BackImage_CrossFade"].time = 0;
					GetComponent<Animation>().Play("BackImage_CrossFade");
				}
			}
			else
			{
				GetComponent<Animation>().Stop();
				GetComponent<Animation>()["BackImage_CrossFade"].time = 0;
				GetComponent<Animation>().Play("BackImage_CrossFade");
			}
			isDownloading = false;
		}
		else
		{
			// For a plain swap, opacity is restored and the old bundle sprite is freed before the
			// new copy is shown.
			imagePicture_1.color = new Color(1f, 1f, 1f, 1f);
			RemoveImagePicture1();
			imagePicture_1.sprite = (Sprite)Instantiate(loadedObj[0]);
			isDownloading = false;
		}

		isDownloadedErrorImage = false;
		return;
	}

	public void OnDownloadedFailed(object sender, AsyncAseetBundleDownloader.DownloadedEventArgs args)
	{
		Debug.Log("OnDownloadedFailed()");
		if (connecting != null)
		{
			connecting.SetActive(false);
		}

		bool isCrossFade = args.crossFade;
		// For a crossfade, the error sprite goes onto imagePicture_1 and the usual transition
		// still runs. Otherwise the error image is set at once. Both paths end as a finished
		// download with an error.
		if (isCrossFade)
		{
			Sprite[] image = Resources.LoadAll<Sprite>("EventImage/ev_load_error");
			imagePicture_1.sprite = image[0];

			string backBlackName = "gr_black_Main";
			string backWhiteName = "gr_white_Main";
			
			if (imagePicture_2.sprite != null)
			{
				if (imagePicture_2.sprite.name.Equals(backBlackName) || imagePicture_2.sprite.name.Equals(backWhiteName))
				{
					GetComponent<Animation>().Stop();
					GetComponent<Animation>()["BackImage_FadeOut"].speed = -1;
					GetComponent<Animation>()["BackImage_FadeOut"].time = GetComponent<Animation>()["BackImage_FadeOut"].length;
					GetComponent<Animation>().Play("BackImage_FadeOut");
				}
				else
				{
					GetComponent<Animation>().Stop();
					GetComponent<Animation>()["BackImage_CrossFade"].time = 0;
					GetComponent<Animation>().Play("BackImage_CrossFade");
				}
			}
			else
			{
				GetComponent<Animation>().Stop();
				GetComponent<Animation>()["BackImage_CrossFade"].time = 0;
				GetComponent<Animation>().Play("BackImage_CrossFade");
			}
		}
		else
		{
			this.SetDownloadErrorImage();
		}

		isDownloading = false;
		isDownloadedErrorImage = true;
	}

	public void EndShakeAnima()
	{
		// Restores the resting positions that the shake clips move, with imagePicture_1 at z -0.15
		// and imagePicture_2 at z -0.25.
		imagePicture_1.transform.localPosition = new Vector3(0f, 1.4f, -0.15f);
		imagePicture_2.transform.localPosition = new Vector3(0f, 1.4f, -0.25f);
	}

	public string GetSendMessage()
	{
		string str = string.Empty;
		
		// Joins the title and message with a "\n" character, not Environment.NewLine.
		str += titleText.text;
		str += "\n";
		str += messageText.text;

		return str;
	}

	public void SetDownloadErrorImage()
	{
		// The first sprite of ev_load_error is indexed without a check, so that resource must
		// exist. The image is also forced to full opacity in case it is shown in the middle of a
		// fade.
		Sprite[] image = Resources.LoadAll<Sprite> ("EventImage/ev_load_error");
		
		RemoveImagePicture1();
		imagePicture_1.sprite = image[0];
		imagePicture_1.color = new Color(1f, 1f, 1f, 1f);
	}
}
