/*
 * Holds game-wide static data: sprite names for each hex color and effect frame, money and item
 * counts persisted in PlayerPrefs, item prices, display colors and a level-dependent random draw.
 * Awake fills the sprite tables, publishes the instance and initialises TJSDK, so other components
 * can read HexTexture and HexEffect only after it runs. RequestURL is a coroutine that fetches a
 * JSON game list and sets payStyle and showStyle from the entry whose bundleID matches a fixed
 * value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Global : MonoBehaviour {

    public enum HexColor { None, Red, Blue, Pink, Green, Yellow, Violet, All }
    public enum ItemTpye { None, zhadan, chuizi, yaoshi, mobang, All }
    public enum AudioType { None, click, pickup, place, placewrong, row1, row2, row3, row4, row5, row6, row7, row8, row9, row10, gameover, highscore, bomb, good, great, unbelievable, afterrank }

    public static string[] HexTexture, HexEffect;
    public static string HexBG = "hex_back_4", HexBomb = "hex_bloom";
    public const float ScoreCountCD = 0.2f, FixedTime = 0.03f;
    /// <summary>
    /// Each property reads and writes PlayerPrefs directly under its own key, so values persist
    /// across sessions, and an unset key reads as 0.
    /// </summary>
    public static int Money { get { return PlayerPrefs.GetInt("Money"); } set { PlayerPrefs.SetInt("Money", value); } }
    public static int ZhaDan { get { return PlayerPrefs.GetInt("ZhaDan"); } set { PlayerPrefs.SetInt("ZhaDan", value); } }
    public static int ChuiZi { get { return PlayerPrefs.GetInt("ChuiZi"); } set { PlayerPrefs.SetInt("ChuiZi", value); } }
    public static int YaoShi { get { return PlayerPrefs.GetInt("YaoShi"); } set { PlayerPrefs.SetInt("YaoShi", value); } }
    public static int MoBang { get { return PlayerPrefs.GetInt("MoBang"); } set { PlayerPrefs.SetInt("MoBang", value); } }

    public static bool WaitBilling = true;
    public static bool isPay = false;

    public static bool payStyle;  //true:帐号计费  false:手机计费
    public static bool showStyle;    //false 不需要强弹  true 强制弹出

    public static Global instance = null;

    void Awake() {
        instance = this;

        // Indexed by HexColor value. Slot 0 (None) stays null, so only Red through Violet (1 to 6)
        // map to a sprite. Icon.SetColor and Grid.Fill(HexColor) index it by the enum value.
        HexTexture = new string[7];
        HexTexture[1] = "hex_3";
        HexTexture[2] = "hex_1";
        HexTexture[3] = "hex_6";
        HexTexture[4] = "hex_4";
        HexTexture[5] = "hex_2";
        HexTexture[6] = "hex_5";

        // Six frames that Grid.Shade plays in order, one every 0.05 s.
        HexEffect = new string[6];
        HexEffect[0] = "ps_tx_1";
        HexEffect[1] = "ps_tx_2";
        HexEffect[2] = "ps_tx_3";
        HexEffect[3] = "ps_tx_4";
        HexEffect[4] = "ps_tx_5";
        HexEffect[5] = "ps_tx_6";

        TJSDK.Instance.Init();
    }

    /// <summary>
    /// When offline it yields one frame and changes nothing. On success the response must be a JSON
    /// object with a games list whose entries carry bundleID, payStyle and showStyle. A flag is set
    /// to true only when its value is the string 1, and nothing here resets it to false.
    /// </summary>
    public IEnumerator RequestURL(string url) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            yield return null;
        } else {
            WWW www = new WWW(url);
            yield return www;
            if (www.error == null) {
                List<object> games = (MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>)["games"] as List<object>;
                foreach (object obj in games) {
                    Debug.Log((obj as Dictionary<string, object>)["bundleID"]);
                    if ((obj as Dictionary<string, object>)["bundleID"].ToString() == "com.belvinia.hexfrvr") {
                        Debug.Log((obj as Dictionary<string, object>)["payStyle"]);
                        if ((obj as Dictionary<string, object>)["payStyle"].ToString() == "1") {
                            payStyle = true;
                        }
                        if ((obj as Dictionary<string, object>)["showStyle"].ToString() == "1") {
                            showStyle = true;
                        }
                    }
                }
            } else {
                Debug.LogError("Request URL error : " + www.error);
            }
        }
    }

    /// <summary>
    /// Prices are in Money units for a single item; None, All or any other value give 999.
    /// </summary>
    public static int GetItemPrice(ItemTpye type) {
        switch (type) {
            case ItemTpye.zhadan: {
                    return 50;
                }
            case ItemTpye.chuizi: {
                    return 20;
                }
            case ItemTpye.yaoshi: {
                    return 10;
                }
            case ItemTpye.mobang: {
                    return 10;
                }
            default: {
                    return 999;
                }
        }
    }

    /// <summary>
    /// Opaque RGB colors written as 0 to 255 over 255. None and All fall back to white.
    /// </summary>
    public static Color GetColor(HexColor type) {
        switch (type) {
            case HexColor.Red: {
                    return new Color(192f / 255, 54f / 255, 54f / 255, 255f / 255);
                }
            case HexColor.Green: {
                    return new Color(61f / 255, 164f / 255, 29f / 255, 255f / 255);
                }
            case HexColor.Blue: {
                    return new Color(90f / 255, 99f / 255, 254f / 255, 255f / 255);
                }
            case HexColor.Pink: {
                    return new Color(254f / 255, 153f / 255, 209f / 255, 255f / 255);
                }
            case HexColor.Yellow: {
                    return new Color(208f / 255, 135f / 255, 23f / 255, 255f / 255);
                }
            case HexColor.Violet: {
                    return new Color(173f / 255, 34f / 255, 184f / 255, 255f / 255);
                }
            default: {
                    return Color.white;
                }
        }
    }
    
    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so level 1 gives 24 to 29, level 2
    /// gives 12 to 29, levels 3 and 4 give 0 to 29, levels 5 and 6 give 0 to 28, and any other
    /// level gives 0 to 23.
    /// </summary>
    public static int GetRandomInt() {
        switch (Control.level) {
            case 1: {
                    return Random.Range(24, 30);
                }
            case 2: {
                    return Random.Range(12, 30);
                }
            case 3: {
                    return Random.Range(0, 30);
                }
            case 4: {
                    return Random.Range(0, 30);
                }
            case 5: {
                    return Random.Range(0, 29);
                }
            case 6: {
                    return Random.Range(0, 29);
                }
            default: {
                    return Random.Range(0, 24);
                }
        }
    }
}
