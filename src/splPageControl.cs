/*
 * Runs the startup scene: fetches the more-game list into ConstantSdk.listMoreApp, starts the SDK
 * and reward ads, and waits for a start-app interstitial. A 6-second timer shows a network popup
 * whose button loads scene 1; once the SDK finishes, a 7-second timer replaces it. Either ad
 * callback cancels that timer and loads scene 1, and any exception in Awake loads scene 1 at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SDK.Api;
using UnityEngine.UI;
using System;
using SDK.AdaptersSDK;
using UnityEngine.Networking;
using SimpleJSON;

/// <summary>
/// Holds one more-game entry; getMoregame fills icon, title, banner, package_name, type, value and
/// url, and leaves the other fields unset.
/// </summary>
public class MoreAppObject
{
    public MoreAppObject()
    {
    }

    public string icon { get; set; }
    public string info { get; set; }
    public string id { get; set; }
    public string name { get; set; }
    public string title { get; set; }
    public string type { get; set; }
    public string value { get; set; }
    public string package_name { get; set; }
    public string banner { get; set; }
    public string status { get; set; }
    public string url { get; set; }
}


public class splPageControl : MonoBehaviour
{
    public InterstitialAdControl interAdControl;
    public GameObject popupNetwork;
    public Button btnStartGame;
    public string api_moregame = "http://moregame.example/index.php?index=info";

    private void Awake()
    {
        try
        {
            popupNetwork.SetActive(false);
            // Started by name so HandleOnFinish can stop it with the same string.
            StartCoroutine("RunonNetWorkError1");
            StartCoroutine(getMoregame());
            ConstantSdk.sdkControl = new SDKControl();
            ConstantSdk.rewardAds = new RewaredAdControl();
            ConstantSdk.sdkControl.startSDK();
            ConstantSdk.sdkControl.onFinish += HandleOnFinish;
            interAdControl = new InterstitialAdControl();
            interAdControl.setAdListener();
            interAdControl.AdLoaded += onAdLoaded;
            interAdControl.AdError += onAdError;
        }
        catch (Exception)
        {
            SceneManager.LoadScene(1);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
    }

    IEnumerator getMoregame()
    {
        UnityWebRequest www = UnityWebRequest.Get(api_moregame);
        yield return www.Send();

        // A failed request leaves listMoreApp untouched, so the menu uses its package fallbacks
        // while the list is null or short.
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            string response = www.downloadHandler.text;
            ConstantSdk.listMoreApp = new List<MoreAppObject>();
            if (response != null)
            {
                JSONNode res = JSON.Parse(response);
                // country is only logged; each more_game element becomes a MoreAppObject appended
                // to the new list.
                string country = res["country"].Value;
                JSONArray listMoreApp = res["more_game"].AsArray;

                Debug.Log(country);
                foreach (JSONNode item in listMoreApp.Childs)
                {
                    MoreAppObject moreObj = new MoreAppObject();
                    moreObj.icon = item["icon"].Value;
                    moreObj.title = item["title"].Value;
                    moreObj.banner = item["banner"].Value;
                    moreObj.package_name = item["package_name"].Value;
                    moreObj.type = item["type"].Value;
                    moreObj.value = item["value"].Value;
                    moreObj.url = item["url"].Value;
                    ConstantSdk.listMoreApp.Add(moreObj);
                    Debug.Log(moreObj.title + "---------" + moreObj.icon + "---- " + moreObj.package_name);
                }
            }
        }
        else
        {
            Debug.Log(www.error);
        }
        www.Dispose();
    }

    IEnumerator RunonNetWorkError1()
    {
        // The button listener is added only once the popup appears.
        yield return new WaitForSeconds(6);
        popupNetwork.SetActive(true);
        btnStartGame.onClick.AddListener(TaskOnClickPopUp);
    }

    IEnumerator RunonNetWorkError2()
    {
        yield return new WaitForSeconds(7);
        popupNetwork.SetActive(true);
        btnStartGame.onClick.AddListener(TaskOnClickPopUp);
    }

    void TaskOnClickPopUp()
    {
        SceneManager.LoadScene(1);
    }

    public void HandleOnFinish(object sender, EventArgs args)
    {
        interAdControl.loadAds("start_app");
        // Swaps the 6-second timer for the 7-second one, counted from now.
        StopCoroutine("RunonNetWorkError1");
        StartCoroutine("RunonNetWorkError2");
        string rewardedAds = ConstantSdk.rewardAds.getRewardedAdsInfo();
        // Parsed only for a non-empty string, copying the two type and two id fields into
        // ConstantSdk.rewardAdsInforObject.
        if (rewardedAds != null && rewardedAds != string.Empty)
        {
            JSONNode tempJson = JSON.Parse(rewardedAds);
            ConstantSdk.rewardAdsInforObject = new RewardedInfor();
            ConstantSdk.rewardAdsInforObject.default_type = tempJson["default_type"].Value;
            ConstantSdk.rewardAdsInforObject.main_type = tempJson["main_type"].Value;
            ConstantSdk.rewardAdsInforObject.main_id = tempJson["main_id"].Value;
            ConstantSdk.rewardAdsInforObject.default_id = tempJson["default_id"].Value;
            Debug.Log(rewardedAds);
        }
    }

    public void onAdLoaded(object sender, AdListenerEventAgr arg)
    {
        StopCoroutine("RunonNetWorkError2");
        // LoadScene completes on a later frame, so the ad is still shown from this scene.
        SceneManager.LoadScene(1);
        interAdControl.showAds("start_app");
    }
    public void onAdError(object sender, AdListenerEventAgr arg)
    {
        // A failed interstitial still moves on to scene 1 without waiting for the popup.
        StopCoroutine("RunonNetWorkError2");
        SceneManager.LoadScene(1);
    }

}
