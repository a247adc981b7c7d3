/*
 * Forwards game analytics to Umeng and starts payments through Egame_sdk. Pay(string, Action)
 * keeps one shared static callback, starts the payment and logs a click event, and Result, given
 * the payment outcome as a string, runs that callback only when the outcome is "1".
 */
using Umeng;
using System;


public class TJSDK : MonoSingleton<TJSDK>{
	static Action callback=null;
	public void Init(){
		Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY","电信");
		Egame_sdk.Init();
	}
	public static void Pay(double cash, GA.PaySource source,double coin){
		Umeng.GA.Pay(cash,source,coin);
	}
	public static void Buy(string item,int amount,double price){
		Umeng.GA.Buy(item,amount,price);
	}
	public static void StartLevel(string level){
		Umeng.GA.StartLevel(level);
	}
	public static void FinishLevel(string level){
		Umeng.GA.FinishLevel(level);
	}
	public static void FailLevel(string level){
		Umeng.GA.FailLevel(level);
	}
	public static void Event(string eventId){
		Umeng.Analytics.Event(eventId);
	}
	public void Result(string result){

		UnityEngine.Debug.Log("result!!!");
		UnityEngine.Debug.Log(result);
		if(result=="1" && callback!=null){callback();}
	}
	public static void Pay(string index ,Action cb){
		// Clearing first keeps only the newest callback, so the callback of an earlier unanswered
		// purchase is dropped.
		callback=null;
		callback+=cb;
		Egame_sdk.Pay(index);
		Umeng.Analytics.Event("ClickToPay");
	}
	public static void MoveGame(){
		Egame_sdk.MoveGame();
	}
	public static void Exit(){
		Egame_sdk.Exit();
	}
}
