/*
 * Keeps one analytics session alive across scene loads, resuming it at start and ending it on
 * quit.
 */
using UnityEngine;

//简单的友盟功能　只用于数据统计　登陆，错误统计暂未用到
public class UmengManager : MonoBehaviour {
	private bool isPause = true;
	void Start () {
		DontDestroyOnLoad(transform.gameObject);
		Umeng.Analytics.onResume(Umeng.Analytics.AppKey,Umeng.Analytics.ChannelId);
	}
	
	/// <summary>
	/// The session starts resumed, so calls alternate pause then resume, starting with pause.
	/// </summary>
	void OnApplicationPause() {
		if (isPause) {
			Umeng.Analytics.onPause();
		} else {
			Umeng.Analytics.onResume(Umeng.Analytics.AppKey,Umeng.Analytics.ChannelId);
		}
		isPause = !isPause;
	}
	
	void OnApplicationQuit() {
		Umeng.Analytics.onKillProcess();
	}
}
