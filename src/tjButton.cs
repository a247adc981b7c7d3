/*
 * When Global.payStyle is set, Awake enlarges the BoxCollider to 9999 by 9999 with zero depth.
 */
using UnityEngine;

public class tjButton : MonoBehaviour {
	private void Awake(){
		BoxCollider collider = GetComponent<BoxCollider>();
		if( collider!=null && Global.payStyle ){
			collider.size = new Vector3( 9999f , 9999f , 0f );
		}
	}
}
