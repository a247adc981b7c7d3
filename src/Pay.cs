/*
 * Handles an in-app purchase button: Buy maps the item index to a payment code and passes buy to
 * TJSDK.Pay as its callback, and buy credits tomatoB game currency, shows a success tag and
 * reports the cash amount to GA.
 */
using System.Collections.Generic;
using UnityEngine;
using Umeng;
#pragma warning disable 618,612

public class Pay : MonoBehaviour
{
    public string index;
    public int tomatoB;

    static Dictionary<string, int> cm;
    static Dictionary<string, int> cn;

    // Use this for initialization
    void Start()
    {

    }

    private void buy()
    {
        Control.MoneyAdd(tomatoB);
        Control.DuangTag("购买成功,游戏币+" + tomatoB, Vector3.up * 200 + Vector3.back * 11f, 1.5f);
        // The reported amount comes from index, so "005" reports 12, while the currency granted
        // comes from the separate tomatoB field.
        GA.Pay(GetCash(index), GA.PaySource.移动, tomatoB);
    }

    /// <summary>
    /// 购买按钮回调   
    /// </summary>
    public void Buy()
    {
        TJSDK.Pay(GetEgameIndex(index), buy);
    }

   
    static double GetCash(string index)
    {
        switch (index)
        {
            case "001":
                return 2;
            case "002":
                return 4;
            case "003":
                return 6;
            case "004":
                return 8;
            case "005":
                return 12;
            case "006":
                return 20;
            case "007":
                return 18;
            case "008":
                return 8;
            case "009":
                return 2;
            // Unknown indexes report 0 cash.
            default:
                return 0;
        }
    }
   static string GetEgameIndex(string index)
    {
        switch (index)
        {
            case "001":
                return "TOOL1";
            case "002":
                return "TOOL2";
            case "003":
                return "TOOL3";
            case "004":
                return "TOOL4";
            case "005":
                return "TOOL5";
            case "006":
                return "TOOL6";
            case "007":
                return "TOOL7";
            case "008":
                return "TOOL8";
            case "009":
                return "TOOL9";
            // An unknown index yields an empty code, so "010" passes string.Empty to TJSDK.Pay,
            // while "003" gives "TOOL3".
            default:
                return string.Empty;
        }
    }
}
