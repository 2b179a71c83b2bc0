/*
 * Stand-in for the SNS plugin's Twitter listener interface (ITwitterEventListener).
 * SNSManager answers through these callbacks on the scripts of the registered GameObject.
 */
public interface ITwitterEventListener
{
	void onTwitterAuthorizeFailed();
	void onTwitterAuthorized();
	void onTwitterPost();
	void onTwitterPostFailed();
}
