/*
 * Switches a two-state control: one path shows the on object and hides the off one, or the
 * reverse, swaps the two sprite tints, and sends a configured message to a target object.
 */
using UnityEngine;


public class OnOff : MonoBehaviour
{
    public GameObject b_On;
    public GameObject b_Off;
    public Color c_On;
    public Color c_Off;
    public tk2dSprite t_On;
    public tk2dSprite t_Off;
    public GameObject on_targetObject;
    public GameObject off_targetObject;
    public string on_messageName = string.Empty;
    public string off_messageName = string.Empty;

    private void ON()
    {
        b_On.SetActive(true);
        b_Off.SetActive(false);
        t_On.color = this.c_On;
        t_Off.color = this.c_Off;
        on_targetObject.SendMessage(this.on_messageName);
    }

    private void OFF()
    {
        b_On.SetActive(false);
        b_Off.SetActive(true);
        // The tints cross over, so while off t_Off takes c_On.
        t_On.color = this.c_Off;
        t_Off.color = this.c_On;
        off_targetObject.SendMessage(this.off_messageName);
    }

	// Use this for initialization
	void Start () {
	
	}


}
