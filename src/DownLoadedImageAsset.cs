/*
 * Base for scripts that react to asset bundle image downloads; subclasses override either handler,
 * and both default to doing nothing.
 */
using UnityEngine;


/// <summary>
/// 画像のダウンロード完了を通知する機能を持つスクリプトクラス
/// </summary>
public abstract class DownLoadedImageAsset : MonoBehaviour
{
	public virtual void OnDownloadedEventImage(
		object sender, AsyncAseetBundleDownloader.DownloadedEventArgs args)
    {

    }

	public virtual void OnDownloadedFailed(
		object sender, AsyncAseetBundleDownloader.DownloadedEventArgs args)
    {

    }
}
