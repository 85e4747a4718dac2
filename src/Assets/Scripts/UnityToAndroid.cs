/*
 * Singleton bridge that survives scene loads and forwards ad and exit requests to the current
 * Android activity by Java method name. Each request returns early off Android, and reward results
 * come back through RewardVideoAdPlayIsOk.
 */
using System; using UnityEngine;

public class UnityToAndroid : MonoBehaviour {
    //首先报名法安卓的实例对象
	AndroidJavaObject m_androidObj;
	static UnityToAndroid _instance;
	 

	/// <summary>
	/// Returns null until Awake has run.
	/// </summary>
	public static UnityToAndroid GetMe()
	{
		return UnityToAndroid._instance;
	}
	void Awake ()
	{
		_instance = this;
		DontDestroyOnLoad(this);
	}

	void Start()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		m_androidObj = jc.GetStatic<AndroidJavaObject>("currentActivity");
	
	}

	public void ShowBannerAd()
	{
		Debug.Log ("显示---> UnityShowBannerAd");
		if(Application.platform != RuntimePlatform.Android) return;
		m_androidObj.Call("UnityShowBannerAd");
	}

	public void showRewardVideoAd(Action<bool > action)
	{
		Debug.Log("显示---> UnityShowRewardVideoAd");
		if (Application.platform != RuntimePlatform.Android) return;
		// The callback is stored before the call and kept afterwards, so each reply invokes the
		// latest one.
		RewardCallBack = action;
		m_androidObj.Call("UnityShowRewardVideoAd");
	}

	Action<bool > RewardCallBack;
	/// <summary>
	/// 由SDK回调
	/// </summary>
	/// <param name="_bo"></param>
	public void RewardVideoAdPlayIsOk(string _bo)
	{
		if (RewardCallBack != null) {
			bool _isok = false;
			// Only the exact string true counts as success; anything else, True included, is
			// passed on as false.
			if (_bo == "true") {
				_isok = true;
			}
			RewardCallBack (_isok);
		}
	}

	public void showFullScreenAd()
	{
		Debug.Log("显示---> UnityFullScreenAd");
		if (Application.platform != RuntimePlatform.Android) return;
		m_androidObj.Call("UnityFullScreenAd");
	}

	public void UnityOutGameFun()
	{
		Debug.Log("显示---> UnityOutGame");
		if (Application.platform != RuntimePlatform.Android) return;
		m_androidObj.Call("UnityOutGame");
	}


}
