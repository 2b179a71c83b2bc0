/*
 * Stand-in for the SNS plugin (SNSManager: Twitter and LINE posting), called by DialogSendSNS.
 * Here posting goes to an outbox folder (environment variable SNS_OUTBOX, default "outbox" in the
 * working folder): postToTwitter writes twitter_<n>.txt, postToTwitterWithPicture also
 * twitter_<n>.png, postToLine writes line_<n>.txt (UTF-8 text; n = 1, 2, ... the first free
 * number for that kind). It answers onTwitterPost / onLinePost, or ...PostFailed when the files
 * can't be written. Twitter is unauthorized until startTwitterOAuth, which authorizes at once and
 * answers onTwitterAuthorized. Answers go at once to the listener scripts of the registered
 * GameObject (DialogSendSNS sets its state before each call, so nothing overwrites them).
 */
using System.IO;
using UnityEngine;

public static class SNSManager
{
	// コールバック先のGameObject
	private static GameObject listenerObject = null;
	// Twitter連携済みなら true
	private static bool twitterAuthorized = false;

	//--------------------------------------------------------------------
	//!	@brief 初期化 (ログのみ)
	//--------------------------------------------------------------------
	public static void init()
	{
		Debug.Log("SNS: init");
	}

	//--------------------------------------------------------------------
	//!	@brief コールバック先のGameObjectを登録
	//!	@param		(GameObject)_obj	リスナを持つGameObject
	//--------------------------------------------------------------------
	public static void registerGameObjectForSNS(GameObject _obj)
	{
		Debug.Log("SNS: registerGameObjectForSNS " + _obj.name);
		listenerObject = _obj;
	}

	//--------------------------------------------------------------------
	//!	@brief Twitter連携済みか
	//--------------------------------------------------------------------
	public static bool isTwitterAuthorized()
	{
		return twitterAuthorized;
	}

	//--------------------------------------------------------------------
	//!	@brief Twitter連携 : その場で連携済みにして答える
	//--------------------------------------------------------------------
	public static void startTwitterOAuth()
	{
		Debug.Log("SNS: startTwitterOAuth -> authorized");
		twitterAuthorized = true;
		ITwitterEventListener listener = GetListener<ITwitterEventListener>();
		if(listener != null)
		{
			listener.onTwitterAuthorized();
		}
	}

	//--------------------------------------------------------------------
	//!	@brief Twitterへ文章を投稿 (送信箱へ書き出す)
	//--------------------------------------------------------------------
	public static void postToTwitter(string _text)
	{
		AnswerTwitter(WritePost("twitter", _text, null));
	}

	//--------------------------------------------------------------------
	//!	@brief Twitterへ文章と画像(PNG)を投稿 (送信箱へ書き出す)
	//--------------------------------------------------------------------
	public static void postToTwitterWithPicture(string _text, byte[] _png)
	{
		AnswerTwitter(WritePost("twitter", _text, _png));
	}

	//--------------------------------------------------------------------
	//!	@brief LINEへ文章を投稿 (送信箱へ書き出す)
	//--------------------------------------------------------------------
	public static void postToLine(string _text)
	{
		bool posted = WritePost("line", _text, null);
		ILineEventListener listener = GetListener<ILineEventListener>();
		if(listener == null)
		{
			return;
		}
		if(posted)
		{
			listener.onLinePost();
		}
		else
		{
			listener.onLinePostFailed();
		}
	}

	// Twitter投稿の結果を答える
	private static void AnswerTwitter(bool _posted)
	{
		ITwitterEventListener listener = GetListener<ITwitterEventListener>();
		if(listener == null)
		{
			return;
		}
		if(_posted)
		{
			listener.onTwitterPost();
		}
		else
		{
			listener.onTwitterPostFailed();
		}
	}

	// 送信箱へ <kind>_<n>.txt (と画像があれば <kind>_<n>.png) を書き出す。書けたら true
	private static bool WritePost(string _kind, string _text, byte[] _png)
	{
		string dir = System.Environment.GetEnvironmentVariable("SNS_OUTBOX");
		if(string.IsNullOrEmpty(dir))
		{
			dir = "outbox";
		}
		try
		{
			Directory.CreateDirectory(dir);
			int n = 1;
			while(File.Exists(Path.Combine(dir, _kind + "_" + n + ".txt")))
			{
				++n;
			}
			string path = Path.Combine(dir, _kind + "_" + n);
			if(_png != null)
			{
				File.WriteAllBytes(path + ".png", _png);
			}
			// 文章を最後に書く (文章があれば投稿は揃っている)
			File.WriteAllText(path + ".txt", _text);
			Debug.Log("SNS: post " + _kind + " -> " + path + ".txt" + (_png != null ? " + .png" : ""));
			return true;
		}
		catch(IOException e)
		{
			Debug.LogError("SNS: post " + _kind + " failed: " + e.Message);
			return false;
		}
		catch(System.UnauthorizedAccessException e)
		{
			Debug.LogError("SNS: post " + _kind + " failed: " + e.Message);
			return false;
		}
	}

	// 登録されたGameObjectのリスナを返す
	private static T GetListener<T>() where T : class
	{
		if(listenerObject == null)
		{
			Debug.LogWarning("SNS: no GameObject registered");
			return null;
		}
		return listenerObject.GetComponent<T>();
	}
}
