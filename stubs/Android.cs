// Stand-ins for the two Java classes that Egame_sdk reaches through the Android bridge. The billing SDK
// is not rebuilt: a payment always answers unpaid.
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();
    }

    public class UnityPlayerActivity
    {
        public void runOnUiThread(AndroidJavaRunnable runnable) => runnable();
    }
}

namespace com.tj.sdk
{
    public class Egame
    {
        public static Egame instance() => new Egame();
        public void setContext(object activity) { }

        // As the Java side does: Result "1" would be paid.
        public void Pay(string code)
        {
            Debug.Log("Egame: pay " + code + ": not paid");
            GameObject.Find("TJSDK").SendMessage("Result", "0");
        }

        public void MoveGame() => Debug.Log("Egame: the more-games page opens");
        public void Exit()
        {
            Debug.Log("Egame: exit");
            Application.Quit();
        }
    }
}
