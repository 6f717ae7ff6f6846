/*
 * Runs the main menu: shows a banner ad, wires up to six "more game" buttons in three pairs,
 * handles Escape and starts the next scene. With at least three entries in
 * ConstantSdk.listMoreApp, each pair downloads that entry's icon and opens its url. Otherwise each
 * pair opens a store page built from package1, package2 or package3 and keeps its existing image.
 * ConstantSdk.sdkControl must already exist for Escape and Rate, and bannerAd is created in Start,
 * so Play depends on Start having run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SDK.Api;

public class MenuDemoControl : MonoBehaviour
{
    public string NextScenes;
    public LoadingScenesControll _loading;
    BannerAdControl bannerAd;
    public GameObject MoreGameQuit;
    public Image btn_mg1;
    public Image btn_mg2;
    public Image btn_mg3;
    public Image btn_mg4;
    public Image btn_mg5;
    public Image btn_mg6;
    public string package1 = "";
    public string package2 = "";
    public string package3 = "";
    // Use this for initialization
    void Start()
    {
        // Restores normal time, since Play here and Pause elsewhere can leave it at 0.
        Time.timeScale = 1;
        bannerAd = new BannerAdControl();
        bannerAd.showBanner(0);

        // Count > 2 means at least three entries, matching indices 0 to 2 read below; with two or
        // fewer, the package fallbacks are used.
        if (ConstantSdk.listMoreApp != null && ConstantSdk.listMoreApp.Count > 2)
        {
            StartCoroutine(DisplayMoregame(ConstantSdk.listMoreApp[0].icon, btn_mg1, btn_mg4));
            StartCoroutine(DisplayMoregame(ConstantSdk.listMoreApp[1].icon, btn_mg2, btn_mg5));
            StartCoroutine(DisplayMoregame(ConstantSdk.listMoreApp[2].icon, btn_mg3, btn_mg6));

            // Buttons 1 and 4 share one listener, as do 2 and 5, and 3 and 6, so both images in a
            // pair open the same link; null images are skipped.
            UnityEngine.Events.UnityAction moreGameEvent1 = delegate {
                // The delegate reads listMoreApp at click time, not when it is built.
                OnClickMoregame(ConstantSdk.listMoreApp[0].url);
            };
            if (btn_mg1 != null)
            {
                btn_mg1.GetComponent<Button>().onClick.AddListener(moreGameEvent1);
            }
            if (btn_mg4 != null)
            {
                btn_mg4.GetComponent<Button>().onClick.AddListener(moreGameEvent1);
            }

            UnityEngine.Events.UnityAction moreGameEvent2 = delegate {
                OnClickMoregame(ConstantSdk.listMoreApp[1].url);
            };
            if (btn_mg2 != null)
            {
                btn_mg2.GetComponent<Button>().onClick.AddListener(moreGameEvent2);
            }
            if (btn_mg5 != null)
            {
                btn_mg5.GetComponent<Button>().onClick.AddListener(moreGameEvent2);
            }

             UnityEngine.Events.UnityAction moreGameEvent3 = delegate {
                OnClickMoregame(ConstantSdk.listMoreApp[2].url);
            };
            if (btn_mg3 != null)
            {
                btn_mg3.GetComponent<Button>().onClick.AddListener(moreGameEvent3);
            }
            if (btn_mg6 != null)
            {
                btn_mg6.GetComponent<Button>().onClick.AddListener(moreGameEvent3);
            }
        }
        else
        {
            UnityEngine.Events.UnityAction moreGameEvent1 = delegate {
                // The link is the fixed store prefix plus the package string set in the Inspector.
                OnClickMoregame("https://play.google.com/store/apps/details?id=" + package1);
            };
            if (btn_mg1 != null)
            {
                btn_mg1.GetComponent<Button>().onClick.AddListener(moreGameEvent1);
            }
            if (btn_mg4 != null)
            {
                btn_mg4.GetComponent<Button>().onClick.AddListener(moreGameEvent1);
            }

            UnityEngine.Events.UnityAction moreGameEvent2 = delegate {
                OnClickMoregame("https://play.google.com/store/apps/details?id=" + package2);
            };
            if (btn_mg2 != null)
            {
                btn_mg2.GetComponent<Button>().onClick.AddListener(moreGameEvent2);
            }
            if (btn_mg5 != null)
            {
                btn_mg5.GetComponent<Button>().onClick.AddListener(moreGameEvent2);
            }

            UnityEngine.Events.UnityAction moreGameEvent3 = delegate {
                OnClickMoregame("https://play.google.com/store/apps/details?id=" + package3);
            };
            if (btn_mg3 != null)
            {
                btn_mg3.GetComponent<Button>().onClick.AddListener(moreGameEvent3);
            }
            if (btn_mg6 != null)
            {
                btn_mg6.GetComponent<Button>().onClick.AddListener(moreGameEvent3);
            }
        }
    }

    /// <summary>
    /// Downloads the image at url and makes a sprite covering the whole texture, pivoted at its
    /// bottom-left corner. That sprite is then shared with the second Image of the pair; nothing is
    /// set when the first Image is null.
    /// </summary>
    IEnumerator DisplayMoregame(string url, Image img, Image img1)
    {
        WWW www = new WWW(url);
        yield return www;
        if(img != null)
        {
            img.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
            if(img1 != null)
            {
                img1.sprite = img.sprite;
            }
           
        }
        Debug.Log("Lay dc data anh");
        www.Dispose();
    }

    public void OnClickMoregame(string url)
    {
        Application.OpenURL(url);
    }

    // Update is called once per frame
    void Update()
    {
        // On Escape, which is also the Android back key, shows the exit ad if the SDK reports it
        // loaded. Otherwise it shows MoreGameQuit, or quits outright when no panel is assigned.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(ConstantSdk.sdkControl.isExitAdsLoad())
            {
                ConstantSdk.sdkControl.showExitAds();
            }
            else
            {
                ConstantSdk.sdkControl.showTest("Khong load dc exit ads");
                if(MoreGameQuit != null)
                {
                    MoreGameQuit.SetActive(true);
                }
                else
                {
                    Application.Quit();
                }
                
            }
        }
    }

    public void QQQQQ()
    {
        Application.Quit();
    }

    public void Rate()
    {
        ConstantSdk.sdkControl.RateGame();
    }

    public void Play()
    {
        bannerAd.hideBanner();
        // Without a loading controller, the scene loads directly; with one, it receives NextScenes
        // and is shown while time is set to 0.
        if (_loading == null)
        {
            Application.LoadLevel(NextScenes);
        }
        else
        {
            _loading.NextScenes = NextScenes;
            _loading.gameObject.SetActive(true);
            Time.timeScale = 0;
        }
    }
}
