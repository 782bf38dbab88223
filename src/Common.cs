/*
 * Gathers static helpers that the scenes share: PlayerPrefs reads and writes, opening the store
 * page, and forwarding calls to the AudioPlay and Ads singletons, which must already exist.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class Common : MonoBehaviour
{
    public static string KEY_FIRSTTIME = "FIRST_TIME";
    public static string KEY_BEST     = "BEST";

    public static string androidUrl="https://play.google.com/store/apps/details?id=com.example.wordml";

    public static void SetInt(string keyStr, int val) {
        PlayerPrefs.SetInt(keyStr, val);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns 0 for a key that was never saved, such as the best score before any game has ended.
    /// </summary>
    public static int GetInt(string keyStr)
    {
        int retVal = 0;
        if (PlayerPrefs.HasKey(keyStr))
        {
            retVal = PlayerPrefs.GetInt(keyStr);
        }
        return retVal;
    }

    public static void Rate()
    {
        Application.OpenURL(androidUrl);
    }

    public static void RightSound() {
        AudioPlay.Inst.PlayRight();
    }

    public static void WrongSound() {
        AudioPlay.Inst.PlayWrong();
    }

    public static void ClickSound() {
        AudioPlay.Inst.PlayClick();
    }

    public static void AdsInterRequest()
    {
        Ads.Inst.RequestInterstitial();
    }

    public static void ShowAds() {
        // Range with int bounds excludes 10, so 0 to 7 (8 of 10 draws) pick the interstitial; 8 or
        // 9 try Unity Ads and fall back to the interstitial when it is not ready.
        int rndAds = UnityEngine.Random.Range(0, 10);
        if (rndAds < 8)
        {
            Ads.Inst.ShowInterstitial();
        }
        else {
            if(Ads.Inst.IsUnityAdsAvailable())
                Ads.Inst.ShowUnityAds();
            else
            {
                Ads.Inst.ShowInterstitial();
            }
        }
    }
}
