using UnityEngine;
using System.Collections;
using System;

public class TIMER{

	/// <summary>
	/// After " timeUp", Invoke the "todo".
	/// Usage：
	///TIMER.DoAfter(0,todo=>{*AfterAction* });
	/// </summary>
	/// <param name="timeUp"></param>
	/// <param name="todo"></param>
	public static void DoAfter(float timeUp,Action todo){
		// Each call spawns its own GameObject, so many pending delays mean many objects; the
		// object removes itself once the delay ends.
		GameObject go=new GameObject();

		DelayTimerCaller dtc=go.AddComponent<DelayTimerCaller>();
		dtc.StartTimer(todo,timeUp);
	}
	/// <summary>
	/// Use the "DoAfter()" is enough!!
	/// Usage：
	/// TIMER.Do(Z());あafter action;
	/// 
	/// IEnumerator   Z(){
	/// 	 //ACTION...
	/// 	actionT()
	/// 	yield break;//ATTENTION!!!For other Script To get action;
	/// }
	/// </summary>
	/// <param name="action"></param>
	public static void Do(IEnumerator action){
		GameObject go=new GameObject();
		TimerCaller tc=go.AddComponent<TimerCaller>();
		tc.StartTimer(action);
	}
	public static void Do(IEnumerator action,float t){
		GameObject go=new GameObject();
		TimerCaller tc=go.AddComponent<TimerCaller>();
		tc.StartTimer(action,t);
	}

	public static Coroutine Wait(IEnumerator action,GameObject obj){
		// The coroutine is tied to obj and stops if obj is destroyed or deactivated.
		return obj.AddComponent<TimerCaller>().StartCoroutine(action);
	}

}

class DelayTimerCaller:MonoBehaviour{
	public void StartTimer(Action todo,float timeUp){
		StartCoroutine(TimerCallBack(todo,timeUp));
	}
	IEnumerator TimerCallBack(Action todo,float timeUp){
		yield return new WaitForSeconds(timeUp);
		Destroy( gameObject);
		todo();
	}
}
class TimerCaller:MonoBehaviour{
	public void StartTimer(IEnumerator action){
		StartCoroutine(DelayRemove(action));
	}
	public void StartTimer(IEnumerator action,float t){
		StartCoroutine(DelayDo(action,t));
	}
	IEnumerator DelayDo(IEnumerator action,float t){
		yield return new WaitForSeconds(t);
		// Hands off to DelayRemove on this same object, so cleanup happens only after the delayed
		// coroutine completes.
		StartTimer(action);
	}
	IEnumerator DelayRemove(IEnumerator action){
		// Waits for the whole nested coroutine to finish before removing the holder object; a
		// coroutine that never ends keeps the object alive.
		yield return StartCoroutine(action);
		Destroy(gameObject);
	}
}
