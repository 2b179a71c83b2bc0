/*
 * Shows one picture-book detail page. Text setters store the title, rarity and message for
 * GetSendText. SetImage starts an asset-bundle download whose completion or failure events,
 * subscribed in Awake, set the page sprite, and Update enforces a five-second timeout that swaps
 * in a local error image. The clip "data_in" plays forward for page-in and backward for page-out,
 * and its callbacks forward to the DataManager only for the matching direction. The connecting
 * indicator is shown while a download is pending and hidden on each outcome.
 */
using UnityEngine;

public class DataPage : MonoBehaviour {
	[SerializeField] DataManager dataManager;	//図鑑管理
	[SerializeField] GameObject pageParant;		//ページの親
	[SerializeField] SpriteRenderer image;		//画像

	[SerializeField] AsyncAseetBundleDownloader downloader;		//画像ダウンローダー
	bool isDownloading = false;			//ダウンロード中かどうか
	System.DateTime downloadStartTime;	//ダウンロード開始時間
	[SerializeField] GameObject connecting;	//通信中を表す画像
	[SerializeField] bool isDownloadedErrorImage;
	
	string titleText=string.Empty;
	string messageText=string.Empty;
	string rareText=string.Empty;

	public GameObject GetPageParent(){
		return pageParant;
	}
	public UnityEngine.SpriteRenderer GetImage(){
		return image;
	}

	public bool IsDownloadedErrorImage(){
		return isDownloadedErrorImage;
	}

	// Use this for initialization
	void Awake () {
		// Subscribed in Awake so the handlers are attached before SetImage can start a download.
		downloader.Downloaded += new AsyncAseetBundleDownloader.DownloadedEvenHandler (OnDownloadedEventImage);
		downloader.DownloadFailed += new AsyncAseetBundleDownloader.DownloadFailedEvenHandler (OnDownloadedFailed);
		if (connecting != null) {
			connecting.SetActive(false);
		}
	}
	void Start () {}

	// Update is called once per frame
	void Update () {
		if (!isDownloading) {
			return;
		}

		//ダウンロード時間を確認する
		if(5 <= (System.DateTime.Now - downloadStartTime).TotalSeconds){

			// Elapsed time is local wall-clock time measured from the DateTime.Now taken in
			// SetImage.
			this.SetDownloadErrorImage();

			isDownloading = false;
			isDownloadedErrorImage = true;
			if (connecting != null) {
				connecting.SetActive(false);
			}
			return ;
		}
	}

	//アニメーションが終了したら呼ばれる
	public void InAnimaEnd(){
		// Called from the clip in both directions; a negative speed means the reverse, page-out
		// playback, which this ignores.
		if (animation ["data_in"].speed < 0) {
			return ;
		}

		dataManager.InAnimaEnd ();
	}

	public void OutAnimaEnd(){
		// Forwards only when the clip runs in reverse or at zero speed.
		if (animation ["data_in"].speed > 0) {
			return ;
		}

		dataManager.OutAnimaEnd ();
	}

	public void SetName(string _text){
		titleText = _text;
	}
	public void SetMessage(string _text){
		// Only the message gets newline conversion; the title and rarity are stored as given.
		messageText = CommonProcess.ConvertNewLine (_text);
	}
	public void SetRareText(string _text){
		rareText = _text;
	}

	public string GetSendText(){
		string sendText = string.Empty;
		// Produces the title, rarity and message on three lines, such as A\nB\nC; an empty field
		// still leaves its newline.
		sendText += this.titleText + "\n";
		sendText += rareText + "\n";
		sendText += messageText;
	
		return sendText;
	}

	public bool SetImage(string _fileName){
		// Clears the old image so nothing stale shows during the download; the method always
		// returns true.
		image.sprite = null;

		downloader.startDownload (_fileName, false);
		isDownloading = true;
		isDownloadedErrorImage = false;
		downloadStartTime = System.DateTime.Now;

		if (connecting != null) {
			connecting.SetActive (true);
		}

		return true ;
	}
	
	//ページイン演出アニメーションを開始する
	public void StartPageInAnim(){
		animation ["data_in"].time = 0;
		animation ["data_in"].speed = 1;
		animation.Play("data_in");
	}

	//ページアウト演出アニメションを開始する
	public void StartPageOutAnima(){
		// Starting at the clip's end with speed -1 plays it backward toward time 0.
		animation ["data_in"].time = animation ["data_in"].length;
		animation ["data_in"].speed = -1;
		animation.Play("data_in");
	}

	//ダウンロードが完了した
	public void OnDownloadedEventImage(object sender, AsyncAseetBundleDownloader.DownloadedEventArgs args) {

		AssetBundle assetBundle = args.data;
		string url = args.url;
		// Only the first sprite in the bundle is used, shown as a copy made with Instantiate.
		Object[] objs = assetBundle.LoadAll(typeof(Sprite));
		if (objs == null || objs.Length == 0) {
			Debug.LogError("Missing Image File : " + url);
			this.SetDownloadErrorImage();

			isDownloading = false;
		} else {
			Debug.Log(objs.GetType() + "name = " + objs[0].name + ", type = " +objs[0].GetType());
			image.sprite = (Sprite)Instantiate( objs[0] );
			isDownloading = false;
			isDownloadedErrorImage = false;
		}

		if (connecting != null) {
			connecting.SetActive(false);
		}
	}

	//ダウンロードが完了しなかった
	public void OnDownloadedFailed(object sender, AsyncAseetBundleDownloader.DownloadedEventArgs args){
		Debug.Log ("OnDownloadedFailed()");

		this.SetDownloadErrorImage ();

		if (connecting != null) {
			connecting.SetActive(false);
		}
	}

	//ダウンロードエラー画像を表示する
	public void SetDownloadErrorImage(){
		//図鑑ロード画像がDLCに含まれていない事を考慮し、ローカルファイルをロードする
		Sprite[] imageList = Resources.LoadAll<Sprite> ("Textures/pb_load_error");

		// Takes the first sprite of the local sheet and marks the page as showing the error image.
		image.sprite = imageList [0];

		isDownloadedErrorImage = true;
	}
}
