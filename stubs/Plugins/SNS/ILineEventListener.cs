/*
 * Stand-in for the SNS plugin's LINE listener interface (ILineEventListener).
 * SNSManager answers through these callbacks on the scripts of the registered GameObject.
 */
public interface ILineEventListener
{
	void onLinePost();
	void onLinePostFailed();
}
