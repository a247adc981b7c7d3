/*
 * Pops up a text label, waits, then flies it toward a fixed point while it fades and shrinks,
 * destroying it after 20 steps. Create clones the static TAG prefab, which must be assigned first.
 */
using UnityEngine;

public class TagText : MonoBehaviour {

	public static GameObject TAG=null;//预制体
	private static Vector3 whither=new Vector3(-294,425,0);
	private TextMesh tagMesh;

	private Vector3 speed;
	private int flyCount;
	private int delayCount;



	//Init
	void Awake () {
		tagMesh=GetComponent<TextMesh>();

		speed=(whither-transform.position)/20;
	}
	void Start(){
		ISDelayTimer.DoAfter(0.2f,Expired);
		GetComponent<Anim>().Duang(1.5f,0.8f,0.1f,0.1f);
	}

	void TextFly(){

		tagMesh.color=tagMesh.color - Color.black/29;

		transform.Translate(speed);
		transform.localScale=transform.localScale*0.9f;
		if( (flyCount+=1) <20){
			ISDelayTimer.DoAfter(0.02f,TextFly);
		}else{
			Destroy(gameObject);
		}
	}
	void Expired(){
		// Each SetText adds one 0.3 s wait: after one call, Expired at 0.2 s leaves 0, then at 0.5
		// s reaches -1 and the flight starts.
		if( (delayCount-=1)<0){
			TextFly();
			return;
		}else{
			ISDelayTimer.DoAfter(0.3f,Expired);
		}
	}
	public void SetText(string s){
		delayCount++;
		tagMesh.text=s;
		gameObject.AddComponent<Anim>().Duang(1.5f,0.7f,0.1f,0.1f);
	}

	public static TagText Create(Vector3 position){
		return (Instantiate(TAG,position,Quaternion.identity) as GameObject).GetComponent<TagText>();
	}
}
