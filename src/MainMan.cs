/*
 * Runs the level-select screen. Start plays the entry animation chosen by the "From" value the
 * previous scene wrote. It reads each level's state from PlayerPrefs into comstates, then unlocks
 * every completed level plus the level after it. The screen signs returning players into Play
 * Games, re-sends achievements derived from saved progress, and gates packages 3 and 4 behind the
 * "rmvd" flag; unpaid taps go to the purchase manager. One confirmation panel serves both the
 * play-anyway warnings and the full-game offer, and buyOffer decides what its confirm button does.
 */
using System.Collections;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class MainMan : MonoBehaviour
{

    /// <summary>
    /// PlayerPrefs keys for the levels, indexed alongside comstates, LvlDots and Buttons. For a
    /// completed level i, Start also touches index i+1 of the dots and buttons.
    /// </summary>
    public string[] comst;
    public Image[] LvlDots;
    public Animation lvlsAnim;
    public Button[] Buttons;
    /// <summary>
    /// Holds 0 for none, 1 for completed and 2 for completed with minMvd, as written by the
    /// camera's NextLvl. CompPCheck treats indices 0 to 75 as four blocks of 19.
    /// </summary>
    public int[] comstates;
    public Text[] txts;
    /// <summary>
    /// Parallel to txts. strgsTr is used when lang is 1 and strgsCn when it is 3.
    /// </summary>
    public string[] strgsTr;
    public string[] strgsCn;
    public Text LvlComTxt;
    public Sprite Lvlcircle;
    public Animation butons;
    public Tutos checkPanel;
    public Text checkTxt;
    public ScrollSnapRect ssr;
    /// <summary>
    /// Number of Escape presses since ClearT last reset it.
    /// </summary>
    float count;
    public IAPManager IAPMan;
    /// <summary>
    /// True while the panel shows the full-game offer rather than a play-anyway warning.
    /// </summary>
    bool buyOffer;
    int lang;
    string lvlToLoad;

    /// <summary>
    /// Activated in Awake so that Social calls made in Start and later go through the Play Games
    /// platform.
    /// </summary>
    void Awake()
    {
        GooglePlayGames.PlayGamesPlatform.Activate();
    }
    void Start()
    {
        // From 2 comes from home and plays LvlsInAnim. From 3 comes from a level exiting to the
        // menu, and 1.4s later it runs PCompT. From is then cleared so a reload plays the default
        // animation.
        if (PlayerPrefs.GetInt("From") == 2)
        {
            lvlsAnim.Play("LvlsInAnim");
        }
        else if (PlayerPrefs.GetInt("From") == 3)
        {
            lvlsAnim.Play("LvlsOutAnim");
            Invoke("PCompT", 1.4f);
        }
        else
        {
            lvlsAnim.Play("LvlsOutAnim");
        }
        PlayerPrefs.SetInt("From", 0);
        int sz = comstates.Length;
        for (int i = 0; i < sz; i++)
        {
            comstates[i] = PlayerPrefs.GetInt(comst[i]);
        }
        // A completed level and the level after it both get the circle sprite, a light colour and
        // an enlarged, interactable button. State 2 then darkens only that level's own dot. For
        // example, states 1,0,... unlock buttons 0 and 1.
        for (int i = 0; i < sz; i++)
        {
            if (comstates[i] >= 1)
            {
                LvlDots[i].rectTransform.localScale = new Vector3(-0.266f, 0.266f, -0.6f);
                LvlDots[i].rectTransform.anchoredPosition = new Vector3(-26f, 0, 0f);
                LvlDots[i].sprite = Lvlcircle;
                LvlDots[i].color = new Color32(231, 232, 232, 255);
                Buttons[i].interactable = true;
                Buttons[i].gameObject.transform.localScale = new Vector3(1.12f, 1.12f, 1f);
                Buttons[i + 1].interactable = true;
                Buttons[i + 1].gameObject.transform.localScale = new Vector3(1.12f, 1.12f, 1f);
                LvlDots[i + 1].rectTransform.localScale = new Vector3(-0.266f, 0.266f, -0.6f);
                LvlDots[i + 1].rectTransform.anchoredPosition = new Vector3(-26f, 0, 0f);
                LvlDots[i + 1].sprite = Lvlcircle;
                LvlDots[i + 1].color = new Color32(231, 232, 232, 255);
                if (comstates[i] == 2)
                {
                    LvlDots[i].color = new Color32(100, 101, 101, 255);
                }
            }
        }
        lang = PlayerPrefs.GetInt("LangState");
        // CheckLang changes text only for lang 1 or 3, so other values keep the texts set on the
        // objects.
        if (lang != 2)
        {
            CheckLang();
        }
        int t = PlayerPrefs.GetInt("NoExtLvl");
        // NoExtLvl, the count of levels that reached state 2, is shown out of 76 levels.
        LvlComTxt.text = t + " / 76";
        Invoke("Butns", 0.7f);
        // Auto sign-in runs only if an earlier sign-in succeeded and CheckGPG has not since seen a
        // sign-out.
        if (PlayerPrefs.GetInt("logged") == 1)
        {
            GPlaygames();
        }
    }
    void Butns()
    {
        butons.gameObject.SetActive(true);
        butons.Play();
    }

    /// <summary>
    /// Runs after a level exits to the menu. If "rmvd" is 1, it runs the scroll rect's
    /// PackCompLerp. Otherwise it shows the full-game offer with buyOffer set, so the confirm
    /// button buys instead of loading.
    /// </summary>
    void PCompT()
    {
        if (PlayerPrefs.GetInt("rmvd") == 1)
        {
            ssr.PackCompLerp();
        }
        else
        {
            buyOffer = true;
            CheckBuyFull();
        }
    }

    void CheckLang()
    {
        int sz = txts.Length;
        if (lang == 1)
        {
            for (int i = 0; i < sz; i++)
            {
                txts[i].text = strgsTr[i];
            }
        }
        if (lang == 3)
        {
            for (int i = 0; i < sz; i++)
            {
                txts[i].text = strgsCn[i];
            }
        }
    }

    /// <summary>
    /// Signs in only when not already signed in. Success marks "logged" so later Starts sign in
    /// automatically, then re-sends the progress achievements.
    /// </summary>
    public void GPlaygames()
    {
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success == true)
                {
                    if (PlayerPrefs.GetInt("logged") == 0)
                    {
                        PlayerPrefs.SetInt("logged", 1);
                    }
                    CompPCheck();
                }
            });
        }
    }

    /// <summary>
    /// Signs in first if needed. Either path starts CheckGPG so a sign-out made from the
    /// achievements screen is noticed.
    /// </summary>
    public void AchUI()
    {
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success == true)
                {
                    StartCoroutine(CheckGPG());
                    CompPCheck();
                    Social.ShowAchievementsUI();
                }
            });
        }
        else
        {
            StartCoroutine(CheckGPG());
            Social.ShowAchievementsUI();
        }
    }
    /// <summary>
    /// Polls every 0.3s plus one frame while the player is signed in, and finishes only after a
    /// sign-out. It then clears "logged" so Start stops auto sign-in.
    /// </summary>
    IEnumerator CheckGPG()
    {
        yield return new WaitForSeconds(0.3f);
        while (Social.localUser.authenticated)
        {
            yield return new WaitForSeconds(0.3f);
            yield return null;
        }
        PlayerPrefs.SetInt("logged", 0);
    }
    /// <summary>
    /// Re-sends every achievement that saved progress supports, which covers progress made while
    /// signed out. It reads comstates up to index 75, so at least 76 entries are required. Indices
    /// 18, 37, 56 and 75 are the last levels of the four 19-level blocks.
    /// </summary>
    void CompPCheck()
    {
        if (Social.localUser.authenticated)
        {
            if (comstates[18] >= 1)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_06", 100.0f, (bool result) =>
                {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }
            if (comstates[37] >= 1)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_07", 100.0f, (bool result) =>
                {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }
            if (comstates[56] >= 1)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_08", 100.0f, (bool result) =>
                {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }
            if (comstates[75] >= 1)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_09", 100.0f, (bool result) =>
                {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }

            // The loop breaks at the first level below state 2, so reaching i == 18 means levels 0
            // to 18 are all at 2. For example, a state 1 at index 5 stops the loop at i = 5 and
            // nothing is sent. The three loops below repeat this for the other blocks.
            for (int i = 0; i < 19; i++)
            {
                if (comstates[i] <= 1)
                {
                    break;
                }
                if (i == 18)
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_10", 100.0f, (bool result) =>
                    {
                        Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                    });
                }
            }
            for (int i = 19; i < 38; i++)
            {
                if (comstates[i] <= 1)
                {
                    break;
                }
                if (i == 37)
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_11", 100.0f, (bool result) =>
                    {
                        Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                    });
                }
            }
            for (int i = 38; i < 57; i++)
            {
                if (comstates[i] <= 1)
                {
                    break;
                }
                if (i == 56)
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_12", 100.0f, (bool result) =>
                    {
                        Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                    });
                }
            }
            for (int i = 57; i < 76; i++)
            {
                if (comstates[i] <= 1)
                {
                    break;
                }
                if (i == 75)
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_13", 100.0f, (bool result) =>
                    {
                        Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                    });
                }
            }
            if (PlayerPrefs.GetInt("Disted") == 1)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_14", 100.0f, (bool result) =>
                {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }
            // Uses the same thresholds as the camera's NonExtraAch.
            int ii = PlayerPrefs.GetInt("NoExtLvl");
            if (ii >= 5)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_01", 100.0f, (bool result) =>
                {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }
            if (ii >= 10)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_02", 100.0f, (bool result) =>
                {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }
            if (ii >= 25)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_03", 100.0f, (bool result) =>
                {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }
            if (ii >= 50)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_04", 100.0f, (bool result) =>
                {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }
            if (ii >= 76)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_05", 100.0f, (bool result) =>
                {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }

        }
    }

    /// <summary>
    /// Fills the shared panel with the offer text for the current lang and fades it in. Default
    /// text covers every lang other than 1 and 3.
    /// </summary>
    public void CheckBuyFull()
    {
        if (lang == 1)
        {
            checkTxt.text = "Tam versiyonu etkinleştirmek ister misin? Tam versiyon Paket 3 ve Paket 4'ü kapsar.\n\n Tam versiyonu etkinleştirmek oyundaki reklamları kaldırır.";
        }
        else if (lang == 3)
        {
            checkTxt.text = "你想解锁完整游戏吗？ 完整游戏包含套餐3和套餐4。\n\n 解锁完整游戏也会删除广告。";
        }
        else
        {
            checkTxt.text = "Would you like to unlock full game? Full game contains Package 3 and Package 4.\n\n Unlocking full game also removes ads.";
        }
        checkPanel.gameObject.SetActive(true);
        checkPanel.OnFade();
    }
    /// <summary>
    /// Index 9 is the tenth level of the first block. Below state 1, a warning is shown and "2.1"
    /// is stored for the confirm button; otherwise the scene loads directly.
    /// </summary>
    public void CheckScene2()
    {
        if (comstates[9] < 1)
        {
            if (lang == 1)
            {
                checkTxt.text = "Öncelikle paket 1'deki ilk 10 bölümü tamamlanı öneriyoruz.\n\n Paket 2'yi yinede başlat?";
            }
            else if (lang == 3)
            {
                checkTxt.text = "我们建议您先完成第1章的前10个关卡。\n\n 还是要玩第2章？";
            }
            else
            {
                checkTxt.text = "We recommend you to complete first 10 levels of package 1.\n\n Play package 2 anyway?";
            }
            lvlToLoad = "2.1";
            checkPanel.gameObject.SetActive(true);
            checkPanel.OnFade();
        }
        else
        {
            LoadScene("2.1");
        }

    }
    /// <summary>
    /// Requires "rmvd" to be 1, otherwise it starts the purchase. Index 28 (19 + 9) is the tenth
    /// level of the second block.
    /// </summary>
    public void CheckScene3()
    {
        if (PlayerPrefs.GetInt("rmvd") == 1)
        {
            if (comstates[28] < 1)
            {
                if (lang == 1)
                {
                    checkTxt.text = "Öncelikle paket 2'deki ilk 10 bölümü tamamlanı öneriyoruz.\n\n Paket 3'ü yinede başlat?";
                }
                else if (lang == 3)
                {
                    checkTxt.text = "我们建议您先完成第2章的前10个关卡。\n\n 还是要玩第3章？";
                }
                else
                {
                    checkTxt.text = "We recommend you to complete first 10 levels of package 2.\n\n Play package 3 anyway?";
                }
                lvlToLoad = "3.1";
                checkPanel.gameObject.SetActive(true);
                checkPanel.OnFade();
            }
            else
            {
                LoadScene("3.1");
            }
        }
        else
        {
            IAPMan.BuyRAds();
        }
    }
    /// <summary>
    /// Same as CheckScene3, but index 47 (38 + 9) is the tenth level of the third block.
    /// </summary>
    public void CheckScene4()
    {
        if (PlayerPrefs.GetInt("rmvd") == 1)
        {
            if (comstates[47] < 1)
            {
                if (lang == 1)
                {
                    checkTxt.text = "Öncelikle paket 3'deki ilk 10 bölümü tamamlanı öneriyoruz.\n\n Paket 4'ü yinede başlat?";
                }
                else if (lang == 3)
                {
                    checkTxt.text = "我们建议您先完成第3章的前10个关卡。\n\n 还是要玩第4章？";
                }
                else
                {
                    checkTxt.text = "We recommend you to complete first 10 levels of package 3.\n\n Play package 4 anyway?";
                }
                lvlToLoad = "4.1";
                checkPanel.gameObject.SetActive(true);
                checkPanel.OnFade();
            }
            else
            {
                LoadScene("4.1");
            }
        }
        else
        {
            IAPMan.BuyRAds();
        }
    }

    /// <summary>
    /// The confirm button either starts the purchase, when the panel showed the offer, or loads the
    /// stored lvlToLoad.
    /// </summary>
    public void LoadCheckedScene()
    {
        if (buyOffer == true)
        {
            buyOffer = false;
            IAPMan.BuyRAds();
            checkPanel.OutFade();
            CloseCheck();
        }
        else
        {
            checkPanel.OutFade();
            CloseCheck();
            LoadScene(lvlToLoad);
        }
    }
    /// <summary>
    /// The 0.5s delay lets OutFade play before the panel is deactivated. Clearing buyOffer means a
    /// cancelled offer does not turn the next confirmation into a purchase.
    /// </summary>
    public void CloseCheck()
    {
        buyOffer = false;
        Invoke("CloseRCheck", 0.5f);
    }

    void CloseRCheck()
    {
        checkPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// From 1 makes the level's camera start 11 units below CamY and slide up. LvlsOutAnim plays
    /// backward from its end during the one-second delay before loading.
    /// </summary>
    public void LoadScene(string lvl)
    {
        PlayerPrefs.SetInt("From", 1);
        lvlToLoad = lvl;
        Invoke("LoadLvl", 1f);
        lvlsAnim["LvlsOutAnim"].speed = -1;
        lvlsAnim["LvlsOutAnim"].time = lvlsAnim["LvlsOutAnim"].length;
        lvlsAnim.Play("LvlsOutAnim");
    }

    void LoadLvl()
    {
        SceneManager.LoadScene(lvlToLoad, LoadSceneMode.Single);
    }

    /// <summary>
    /// From 2 makes the home camera start 8 units up. LvlsInAnim plays backward during the
    /// one-second delay before "HomeHN" loads.
    /// </summary>
    public void LoadHome()
    {
        PlayerPrefs.SetInt("From", 2);
        lvlToLoad = "HomeHN";
        Invoke("LoadLvl", 1f);
        lvlsAnim["LvlsInAnim"].speed = -1;
        lvlsAnim["LvlsInAnim"].time = lvlsAnim["LvlsInAnim"].length;
        lvlsAnim.Play("LvlsInAnim");
    }

    // Update is called once per frame
    void Update()
    {
        // The first press goes home. A second press before the ClearT scheduled 1.55s after the
        // first press quits.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            count = count + 1;
            CheckExit();
        }
    }
    void ClearT()
    {
        count = 0;
    }
    void CheckExit()
    {
        Invoke("ClearT", 1.55f);
        if (count <= 1)
        {
            LoadHome();
        }
        else if (count >= 1.1)
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Each of the four handlers below opens a fixed external page through the operating system.
    /// </summary>
    public void Fb()
    {
        Application.OpenURL("https://www.facebook.com/pelvolin/");
    }
    public void Tw()
    {
        Application.OpenURL("https://twitter.com/belrizo");
    }
    public void Rate()
    {
        Application.OpenURL("market://details?id=com.pelvolin.hexamove");
    }
    public void HT()
    {
        Application.OpenURL("market://details?id=com.pelvolin.hexaturn");
    }
}
