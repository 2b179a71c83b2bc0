/*
 * Fetches an asset bundle by file name in a coroutine and reports the result through the
 * Downloaded or DownloadFailed event, with the URL and a crossFade flag. The URL is baseUrl plus
 * "/android", then "/", the file name, "." and suffix. Downloaded handlers run before the bundle
 * is unloaded with false, so they must take what they need from it during the callback; assets
 * already loaded from it stay alive.
 */
using UnityEngine;
using System.Collections;
using System;

public class AsyncAseetBundleDownloader : MonoBehaviour {
	public string baseUrl = "http://********/path/to/root/";
	public string suffix = "img";

	public delegate void DownloadedEvenHandler(object sender, DownloadedEventArgs args);
	public delegate void DownloadFailedEvenHandler(object sender, DownloadedEventArgs args);

	public event DownloadedEvenHandler Downloaded;
	public event DownloadFailedEvenHandler DownloadFailed;

	public class DownloadedEventArgs : EventArgs {
		public readonly AssetBundle data;
		public readonly string url;
		public readonly bool crossFade;
		public DownloadedEventArgs(AssetBundle data, string url, bool crossFade) {
			this.data = data;
			this.url = url;
			this.crossFade = crossFade;
		}
	}

	public void Awake () {
		// Appends the platform folder once, after any Inspector value for baseUrl has been
		// applied.
		baseUrl += "/android";
	}

	// Use this for initialization
	void Start () {

	}

	void OnDestroy () {
		Downloaded = null;
	}

	// Update is called once per frame
	void Update () {

	}

	public void startDownload(string fileName, bool crossFade){
		if (crossFade) {
			// Each call starts an independent coroutine by name, so several downloads can be in
			// flight at once.
			StartCoroutine("doDownloadForCrossFade", fileName);
		} else {
			StartCoroutine("doDownload", fileName);
		}
	}
	
	IEnumerator doDownload(string fileName) {
		string uri = baseUrl + "/" + fileName + "." + suffix;

		// Requesting bundle to download.
		using (WWW www = new WWW(uri))
		{

			// Wait for download to complete.
			yield return www;

			AssetBundle bundle = null;

			// An empty error string counts as success here, while the cross-fade path checks only
			// for null.
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogWarning(www.error);
			}
			else
			{
				// Getting bundle
				bundle = www.assetBundle;
			}
			if (bundle != null) {
				notifyDownloaded (bundle, uri, false);
				bundle.Unload (false);
			} else {
				notifyDownloadFailed (uri, false);
			}
		}
	}

	IEnumerator doDownloadForCrossFade(string fileName) {
		string uri = baseUrl + "/" + fileName + "." + suffix;
		
		// Requesting bundle to download.
		using (WWW www = new WWW(uri))
		{
			
			// Wait for download to complete.
			yield return www;
			
			AssetBundle bundle = null;
			
			// Getting bundle
			if (www.error == null) {
				bundle = www.assetBundle;
			} else {
				Debug.LogWarning("### bundle is null");
			}
			
			if (bundle != null) {
				notifyDownloaded (bundle, uri, true);
				bundle.Unload (false);
			} else {
				notifyDownloadFailed (uri, true);
			}
		}
	}

	private void notifyDownloaded(AssetBundle data, string url, bool crossFade) {
		// With no subscribers the result is dropped, yet the caller still unloads the bundle.
		if (Downloaded != null) {
			DownloadedEventArgs args = new DownloadedEventArgs (data, url, crossFade);
			Downloaded (this, args);
		}
	}

	private void notifyDownloadFailed(string url, bool crossFade) {
		if (DownloadFailed != null) {
			// Failure arguments carry null data, so handlers should read only url and crossFade.
			DownloadedEventArgs args = new DownloadedEventArgs (null, url, crossFade);
			DownloadFailed (this, args);
		}
	}

}
