/*
 * Turns a string into a row of tk2d sprites, one per character: Set instantiates the static PREFAB
 * for each character and picks its sprite through GetPicName, and Create makes a bare GameObject
 * carrying this component. PREFAB must be assigned before Set is called.
 */
using System.Collections.Generic;
using UnityEngine;


public class PicStr
    : MonoBehaviour
{
    public static GameObject PREFAB;

    public string mContent;

    public float mAnchorX = 0.5f;

    public float mAnchorY = 0.5f;

    private GameObject mRoot;

    private List<tk2dSprite> mPics = new List<tk2dSprite>();

    public static float PicW = 18;
    public static float PicY = 35;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
     
    }

    /// <summary>
    /// Digits, + - / . ￥ $ and the letters X, K and M each map to a fixed frame; any other
    /// character, including lowercase k or m, falls back to the '0' frame.
    /// </summary>
    string GetPicName(char c)
    {
        switch (c)
        {
            case '0':
                return "numFnt18x35_001";
            case '1':
                return "numFnt18x35_002";
            case '2':
                return "numFnt18x35_003";
            case '3':
                return "numFnt18x35_004";
            case '4':
                return "numFnt18x35_005";
            case '5':
                return "numFnt18x35_006";
            case '6':
                return "numFnt18x35_007";
            case '7':
                return "numFnt18x35_008";
            case '8':
                return "numFnt18x35_009";
            case '9':
                return "numFnt18x35_010";
            case '+':
                return "numFnt18x35_011";
            case '-':
                return "numFnt18x35_012";
            case '/':
                return "numFnt18x35_013";
            case '.':
                return "numFnt18x35_014";
            case '￥':
                return "numFnt18x35_015";
            case '$':
                return "numFnt18x35_016";

            case 'X':
                return "numFnt18x35_017";
            case 'K':
                return "numFnt18x35_018";
            case 'M':
                return "numFnt18x35_019";
            default:
                return "numFnt18x35_001";   

        }
    }

	/// <summary>
	/// Each call appends to mPics without clearing it, so calling Set twice keeps the sprites of
	/// both strings.
	/// </summary>
	public void Set(string str){
        char c;
        for (int j = 0; j < str.Length; j++)
        {
            c = str[j];
            // For example, "1.5K" creates four sprites named numFnt18x35_002, numFnt18x35_014,
            // numFnt18x35_006 and numFnt18x35_018.
            tk2dSprite pic = (Instantiate(PREFAB) as GameObject).GetComponent<tk2dSprite>();
            pic.SetSprite(GetPicName(c));
            mPics.Add(pic);
        }	        
    }

    public static PicStr Create()
    {
        return new GameObject().AddComponent<PicStr>();
    }
	

} 
