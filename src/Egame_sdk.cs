/*
 * Bridges to an Android Java SDK object. Init caches the current Unity activity and the object
 * returned by the SDK class's static instance method. Pay, MoveGame and Exit then forward calls to
 * that object on the Android UI thread.
 */
using UnityEngine;

public class Egame_sdk : MonoBehaviour {
    private static AndroidJavaObject Context = null;
    private static AndroidJavaObject Egame = null;

    /// <summary>
    /// Must run before Pay, MoveGame or Exit, since they call through the Context and Egame set
    /// here.
    /// </summary>
    public static void Init() {
        using (AndroidJavaClass jc2 = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            Context = jc2.GetStatic<AndroidJavaObject>("currentActivity");
        }

        using (AndroidJavaClass jc = new AndroidJavaClass("com.tj.sdk.Egame")) {
            if (jc != null) {
                Egame = jc.CallStatic<AndroidJavaObject>("instance");
                Egame.Call("setContext", Context);
            }
        }
    }

    public static void Pay(string number) {
        if (Egame == null) {
            Debug.Log("is null");
        } else {
            Debug.Log("is not null");
        }

        // The SDK call is posted through runOnUiThread so it executes on the activity's UI thread
        // instead of Unity's thread.
        Context.Call("runOnUiThread", new AndroidJavaRunnable(() => {
            Egame.Call("Pay", number);
        }));
    }

    public static void MoveGame() {
        Context.Call("runOnUiThread", new AndroidJavaRunnable(() => {
            Egame.Call("MoveGame");
        }));
    }

    public static void Exit() {
        Context.Call("runOnUiThread", new AndroidJavaRunnable(() => {
            Egame.Call("Exit");
        }));
    }
}
