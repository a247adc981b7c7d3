// Stand-ins for the two Java classes that Egame_sdk reaches through the Android bridge.
// The billing SDK is not rebuilt: a payment always answers unpaid unless a test's own call says otherwise.
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();
    }

    public class UnityPlayerActivity
    {
        public void runOnUiThread(AndroidJavaRunnable runnable) { runnable(); }
    }
}

namespace com.tj.sdk
{
    public class Egame
    {
        static readonly Egame one = new Egame();
        static bool paid;
        object context;

        /// <summary>For tests only: makes the next payments answer paid.</summary>
        public static void AnswerPaidInTest(bool value) { paid = value; }

        public static Egame instance() { return one; }
        public void setContext(object activity) { context = activity; }

        /// <summary>Answers as the Java side does, by sending Result to the object named TJSDK: "1" is paid.</summary>
        public void Pay(string code)
        {
            Debug.Log("Egame: pay " + code + (paid ? ": paid" : ": not paid"));
            GameObject.Find("TJSDK").SendMessage("Result", paid ? "1" : "0");
        }

        public void MoveGame() { Debug.Log("Egame: the more-games page opens"); }

        public void Exit()
        {
            Debug.Log("Egame: exit");
            Application.Quit();
        }
    }
}
