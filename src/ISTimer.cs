/*
 * Runs an action once after a delay. Each call creates a temporary GameObject whose component
 * waits, destroys its own object and then invokes the action.
 */
using UnityEngine;
using System.Collections;
using System;

public class ISDelayTimer {

	public static void DoAfter(float timeUp, Action todo){
		GameObject delayTimerObj = new GameObject("ISDelayTimer");
		ISDelayTimerCaller caller = delayTimerObj.AddComponent<ISDelayTimerCaller>();
		caller.StartTimer(todo, timeUp);
	}

}

class ISDelayTimerCaller:MonoBehaviour{
	public void StartTimer(Action todo, float timeUp){
		StartCoroutine(TimerCallBack(todo, timeUp));
	}

	IEnumerator TimerCallBack(Action todo, float timeUp){
		yield return new WaitForSeconds(timeUp);
		GameObject.Destroy(this.gameObject);
		todo();
	}
}
