/*
 * Runs a home menu scene. On start it restores music and sound levels from PlayerPrefs into an
 * AudioMixer, finds or spawns a background music object, picks a UI language, and loads stored
 * completion states. It then signs in to the social platform so CompPCheck can report achievements
 * from those states. Buttons call the public methods to fade music in or out, toggle sfx, cycle
 * the language, slide the option and info panels, open external links and leave for the level
 * scene. The music, sfx and language fields are shared state between these calls, and the moving,
 * Opting and Infoing flags keep panel transitions from overlapping.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.Networking;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms;
using System;

public class HomeMan : MonoBehaviour
{
    /// <summary>
    /// Each Animation is driven by clip name ("LvlsInAnim" or "LvlsOutAnim"). A clip is played
    /// backward by setting its speed to -1 and its time to its length.
    /// </summary>
    public Animation SlideAnim, OptAnim, InfoAnim;//Animation setter
    public GameObject bgmPrefab;//Prefab of backgound music load in
    /// <summary>
    /// Exposes the "Music" and "sfxs" parameters in decibels, where -80 is used as off and 0 as
    /// full level.
    /// </summary>
    public AudioMixer master;//Setting volume and pitch data of the game
    public Image sfxImage, MusicImage;//image setter
    /// <summary>
    /// txts[i] receives the i-th string of the chosen language array, so each language array must
    /// be at least as long as txts.
    /// </summary>
    public Text[] txts;//Language setter
    public string[] strgsTr, strgsEng, strgsCn;//Language setter
    /// <summary>
    /// comst holds PlayerPrefs keys, and comstates[i] is read from key comst[i]. CompPCheck indexes
    /// comstates up to 95, so it needs at least 96 entries.
    /// </summary>
    public string[] comst;
    public int[] comstates;
    /// <summary>
    /// Counts how many correct steps in a row TurnnAch has received.
    /// </summary>
    public int tAch;
    AudioSource bgm;//background music setter
    int musicLevel, sfxLevel, lang;//settin vars for music and sfx and language at start of the game
    /// <summary>
    /// moving stays true from a panel button press until the matching OptAnims or InfoAnims call,
    /// so clicks during a transition are ignored.
    /// </summary>
    bool Infoing, Opting, musicMuted, moving;//controlling the moving menu

    void Start()
    {
        Application.targetFrameRate = 30;//setting frame rate to save cpu
        musicLevel = PlayerPrefs.GetInt("Music");//setting music prefs
        sfxLevel = PlayerPrefs.GetInt("sfx");//setting sfx prefs
        if (PlayerPrefs.GetInt("From") == 2)//this was setting where to start to animation
        {
            SlideAnim.Play("LvlsOutAnim");
        }
        else
        {
            SlideAnim.Play("LvlsInAnim");
        }
        // An unset key reads as 0, so music starts on; fadeOut stores -80, which mutes it here.
        if (musicLevel < -3)//turn off music if music less than -3
        {
            musicMuted = true;
        }
        else
        {
            musicMuted = false;
        }
        // The stored level is applied even when muted, so the mixer stays at -80 until fadeIn
        // raises it.
        master.SetFloat("Music", musicLevel);//setting music volume
        if (musicMuted == false)//if music is on, find or create it
        {
            // The music object is looked up by its instance name, which only matches a copy made
            // from a prefab named bgs. Searching first avoids a second copy when one already
            // exists.
            if (!GameObject.Find("bgs(Clone)"))//check for if bg music is loaded
            {
                GameObject bgmr = Instantiate(bgmPrefab, transform.position, transform.rotation);//create bg music
                bgm = bgmr.GetComponent<AudioSource>();
            }
            else
            {
                GameObject bgmr = GameObject.Find("bgs(Clone)");//load instance of bg
                bgm = bgmr.GetComponent<AudioSource>();
            }
        }
        // sfxLevel 0 means on; any other value, such as the -80 written by SfxOnf, shows the
        // lighter off tint.
        if (sfxLevel == 0)//if sound is on
        {
            sfxImage.color = new Color32(105, 105, 105, 255);//on icon
        }
        else
        {
            sfxImage.color = new Color32(168, 167, 165, 255);//off icon
        }
        if (musicMuted == false)//if music is on
        {
            MusicImage.color = new Color32(105, 105, 105, 255);//on icon
        }
        else
        {
            MusicImage.color = new Color32(168, 167, 165, 255);//off icon
        }
        lang = PlayerPrefs.GetInt("LangState");//language choice
        // With code 0 (nothing saved), the system language chooses 1 or 3, otherwise 2, and the
        // result is saved so later starts skip this step. Code 2 never calls CheckLang here, so
        // English uses the texts already set in the UI.
        if (lang == 0)//0 is sysdefault , 1 is TR , 2 ENG , 3 CN
        {
            if (Application.systemLanguage == SystemLanguage.Turkish)
            {
                lang = 1;
                PlayerPrefs.SetInt("LangState", 1);
                CheckLang();
            }
            else if (Application.systemLanguage == SystemLanguage.Chinese)
            {
                lang = 3;
                PlayerPrefs.SetInt("LangState", 3);
                CheckLang();
            }
            else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
            {
                lang = 3;
                PlayerPrefs.SetInt("LangState", 3);
                CheckLang();
            }
            else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
            {
                lang = 3;
                PlayerPrefs.SetInt("LangState", 3);
                CheckLang();
            }
            else
            {
                lang = 2;
                PlayerPrefs.SetInt("LangState", 2);
            }
        }
        else if (lang == 1)
        {
            CheckLang();
        }
        else if (lang == 3)
        {
            CheckLang();
        }
        PlayerPrefs.SetInt("From", 0);
        // Reads one stored state per comstates entry; a missing key reads as 0.
        int yx = 0;
        int yy = comstates.Length;
        while (yx < yy) //load complete states
        {
            comstates[yx] = PlayerPrefs.GetInt(comst[yx]);
            yx ++;
        }
        #region game center usage device check
        // Both sign-in outcomes call CompPCheck, which reports nothing unless the user is signed
        // in. comstates is already filled by this point.
        if (!Social.localUser.authenticated) 
        {
            Social.localUser.Authenticate(success => {
                if (success)
                {
                    GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
                    Social.LoadAchievements(ProcessLoadedAchievements);
                    CompPCheck();
                }
                else
                {
                    CompPCheck();
                    
                }
        });
        }
#endregion
    }

    /// <summary>
    /// Only logs how many achievements were loaded; the array is not used otherwise.
    /// </summary>
    void ProcessLoadedAchievements(IAchievement[] achievements)//achievements load process
    {
        if (achievements.Length == 0)
            Debug.Log("Error: no achievements found");
        else
            Debug.Log("Got" + achievements.Length + " achievements");
    }
    /// <summary>
    /// If not signed in, this starts sign-in, which reports progress on success. It then calls
    /// CompPCheck at once, which does nothing unless already signed in, and opens the achievement
    /// screen.
    /// </summary>
    public void AchUI()//external achievement and score counter
    {
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(success => {
                if (success)
                {
                    GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
                    Social.LoadAchievements(ProcessLoadedAchievements);
                    CompPCheck();
                }
            });
        }
        CompPCheck();
        Social.ShowAchievementsUI();
    }
    /// <summary>
    /// Every report sets full progress (100). A Patience achievement fires when the last entry of a
    /// 24-entry block (23, 47, 71, 95) is at least 1. A ComPac achievement needs every entry of its
    /// block to be above 1.
    /// </summary>
    void CompPCheck()
    {
        if (Social.localUser.authenticated)
        {
            #region achievments add loop

            #region Patience

            if (comstates[23] >= 1)
            {
                Social.ReportProgress("UPac1", 100.0f, result =>
                {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }
            if (comstates[47] >= 1)
            {
                Social.ReportProgress("UPac2", 100.0f, result =>
                {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }
            if (comstates[71] >= 1)
            {
                Social.ReportProgress("UPac3", 100.0f, result =>
                {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }
            if (comstates[95] >= 1)
            {
                Social.ReportProgress("UPac4", 100.0f, result =>
                {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }
            #endregion

            // Stops at the first entry of 1 or less, so the report is only reached at i == 23. For
            // example, if all of 0..23 are 2 it reports ComPac1, but if comstates[5] is 1 the loop
            // breaks at 5.
            for (int i = 0; i < 24; i++)
            {
                if (comstates[i] <=1)
                {
                    break;
                }
                if (i == 23)
                {
                    #region report
                    Social.ReportProgress("ComPac1", 100.0f, result =>
                    {
                        Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                    });
                    #endregion
                }
            }
            for (int i = 24; i < 48; i++)
            {
                if (comstates[i] <= 1)
                {
                    break;
                }
                if (i == 47)
                {
                    #region report
                    Social.ReportProgress("ComPac2", 100.0f, result =>
                    {
                        Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                    });
                    #endregion
                }
            }
            for (int i = 48; i < 72; i++)
            {
                if (comstates[i] <= 1)
                {
                    break;
                }
                if (i == 71)
                {
                    #region report
                    Social.ReportProgress("ComPac3", 100.0f, result =>
                    {
                        Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                    });
                    #endregion
                }
            }
            for (int i = 72; i < 96; i++)
            {
                if (comstates[i] <= 1)
                {
                    break;
                }
                if (i == 95)
                {
                    #region report
                    Social.ReportProgress("ComPac4", 100.0f, result =>
                    {
                        Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                    });
                    #endregion
                }
            }
            // TurnnAch saves this flag when the sequence is finished while signed out, so the
            // achievement is reported on a later signed-in check.
            if (PlayerPrefs.GetInt("HexaTurner") == 1)
            {
                #region report
                Social.ReportProgress("YOUR_HEXATURNER_ACHIEVEMENT_ID", 100.0f, result =>
                {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
                #endregion
            }
            #endregion
        }
    }

    /// <summary>
    /// Saves "From" as 2, plays the slide clip backward, and loads the scene one second later
    /// through Invoke so the animation can run first.
    /// </summary>
    public void LoadLvls()//open level selecting page and stop the menu
    {
        PlayerPrefs.SetInt("From", 2);
        Invoke("LoadingLvl", 1f);
        // Starting at the clip's end with speed -1 plays it in reverse.
        SlideAnim["LvlsOutAnim"].speed = -1;//reversing the animation
        SlideAnim["LvlsOutAnim"].time = SlideAnim["LvlsOutAnim"].length;
        SlideAnim.Play("LvlsOutAnim");
    }
    void LoadingLvl()//menu to level select
    {
        SceneManager.LoadScene("Lvls");
    }
    /// <summary>
    /// Cycles 1 to 2 to 3 and back to 1. Any other value also goes to 1, but Start has already
    /// replaced 0 with 1, 2 or 3.
    /// </summary>
    public void Lang()//changing language with button hardcoded status at the ui
    {
        if (lang == 1)//swapping between languages
        {
            lang = 2;
            PlayerPrefs.SetInt("LangState", 2);
            CheckLang();
        }
        else if (lang == 2)
        {
            lang = 3;
            PlayerPrefs.SetInt("LangState", 3);
            CheckLang();
        }
        else//lang==3
        {
            lang = 1;
            PlayerPrefs.SetInt("LangState", 1);
            CheckLang();
        }
    }
    /// <summary>
    /// Copies strings by index for codes 1 to 3; any other code leaves the texts unchanged. A
    /// language array shorter than txts makes the loop throw.
    /// </summary>
    void CheckLang()//actual changing language
    {
        int a = txts.Length;
        if (lang == 1)
        {
            for (int i = 0; i < a; i++)
            {
                txts[i].text = strgsTr[i];
            }

        }
        else if (lang == 2)
        {
            for (int i = 0; i < a; i++)
            {
                txts[i].text = strgsEng[i];
            }
        }
        else if (lang == 3)
        {
            for (int i = 0; i < a; i++)
            {
                txts[i].text = strgsCn[i];
            }
        }
    }
    /// <summary>
    /// StopAllCoroutines cancels a fade still in progress, so two fades never write the "Music"
    /// level at the same time.
    /// </summary>
    public void MusicOnf()//music on off switch
    {
        if (musicMuted == true)
        {
            StopAllCoroutines();
            StartCoroutine(fadeIn());
        }
        else
        {
            StopAllCoroutines();
            StartCoroutine(fadeOut());
        }
    }
    /// <summary>
    /// Makes sure the music object exists, then raises "Music" from no lower than -35 dB at 40 dB
    /// per second until it passes -2. It then sets and saves 0. Starting from -80, the level is
    /// clamped to -35, and the 33 dB climb takes about 0.8 s.
    /// </summary>
    IEnumerator fadeIn()
    {
        musicMuted = false;
        if (!GameObject.Find("bgs(Clone)"))//find if current music is playing
        {
            GameObject bgmr = Instantiate(bgmPrefab, transform.position, transform.rotation);
            bgm = bgmr.GetComponent<AudioSource>();
        }
        else
        {
            GameObject bgmr = GameObject.Find("bgs(Clone)");
            bgm = bgmr.GetComponent<AudioSource>();
        }
        MusicImage.color = new Color32(105, 105, 105, 255);
        float vo;
        master.GetFloat("Music", out vo);
        if (vo <= -35)
        {
            vo = -35;
        }
        while (vo < -2)
        {
            vo += 40 * Time.deltaTime;
            master.SetFloat("Music", vo);
            // Resumes on a later frame, so each step adds 40 times that frame's deltaTime.
            yield return new WaitForSeconds(0.0f);
        }
        master.SetFloat("Music", 0f);
        PlayerPrefs.SetInt("Music", 0);
    }
    /// <summary>
    /// Lowers "Music" from its current level at 40 dB per second until it passes -40, then sets and
    /// saves -80 and removes the music object. From 0 this takes about one second.
    /// </summary>
    IEnumerator fadeOut()//music fadeout
    {
        musicMuted = true;
        float vo;
        master.GetFloat("Music", out vo);
        if (vo <= -35)
        {
            vo = -35;
        }
        MusicImage.color = new Color32(168, 167, 165, 255);
        while (vo > -40)
        {
            vo -= 40 * Time.deltaTime;
            master.SetFloat("Music", vo);
            yield return new WaitForSeconds(0f);
        }
        master.SetFloat("Music", -80f);
        PlayerPrefs.SetInt("Music", -80);
        // bgm was set by Start or fadeIn, the only paths that leave music unmuted. Destroying the
        // object makes the next fadeIn's lookup fail and create a fresh copy.
        bgm.Stop();
        Destroy(bgm.gameObject);
    }
    /// <summary>
    /// Toggles between 0 and -80; any stored value other than 0 flips to 0. The mixer parameter is
    /// "sfxs", but the saved key is "sfx".
    /// </summary>
    public void SfxOnf()//sfx on off
    {
        if (sfxLevel == 0)
        {
            sfxLevel = -80;
        }
        else
        {
            sfxLevel = 0;
        }
        master.SetFloat("sfxs", sfxLevel);
        PlayerPrefs.SetInt("sfx", sfxLevel);
        if (sfxLevel == 0)
        {
            sfxImage.color = new Color32(105, 105, 105, 255);
        }
        else
        {
            sfxImage.color = new Color32(168, 167, 165, 255);
        }
    }
    /// <summary>
    /// Opens a mail draft whose body carries the device model and OS, so feedback arrives with that
    /// information.
    /// </summary>
    public void EmailUs()//feedback section
    {
        string email = "feedback@studio.example";
        string subject = MyEscapeURL("FEEDBACK/QUESTION");
        string body = MyEscapeURL("Please Enter your message here\n\n\n\n________\n\nModel: " + SystemInfo.deviceModel + "\n\nOS: " + SystemInfo.operatingSystem + "\n\n________");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }
    /// <summary>
    /// EscapeURL encodes spaces as '+', which a mailto link shows literally, so each '+' is turned
    /// into %20.
    /// </summary>
    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
    public void Eric()//music credit url
    {
        Application.OpenURL("http://www.music.example");
    }
    public void Fb()//facebook link
    {
        Application.OpenURL("https://www.facebook.com/examplestudio/");
    }
    public void Tw()//twitter link
    {
        Application.OpenURL("https://twitter.com/examplestudio");
    }
    public void Rate()//store link
    {
        Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_ID");
    }
    /// <summary>
    /// Opening plays the slide panel backward, and after 0.7 s OptAnims plays the options panel
    /// forward. Closing plays the options panel backward, then OptAnims plays the slide panel
    /// forward again.
    /// </summary>
    public void OpenCloseOptions()
    {
        if (moving == false)
        {
            if (Opting == false)
            {
                Opting = true;
                moving = true;
                SlideAnim["LvlsOutAnim"].speed = -1;
                SlideAnim["LvlsOutAnim"].time = SlideAnim["LvlsOutAnim"].length;
                SlideAnim.Play("LvlsOutAnim");
                Invoke("OptAnims", 0.7f);
            }
            else
            {
                Opting = false;
                moving = true;
                OptAnim["LvlsInAnim"].speed = -1;
                OptAnim["LvlsInAnim"].time = OptAnim["LvlsInAnim"].length;
                OptAnim.Play("LvlsInAnim");
                Invoke("OptAnims", 0.7f);
            }
        }
    }
    /// <summary>
    /// Runs 0.7 s after OpenCloseOptions. It clears moving and plays the second half of the
    /// transition that matches the new Opting value.
    /// </summary>
    void OptAnims()
    {
        if (Opting == true)
        {
            moving = false;
            OptAnim["LvlsInAnim"].speed = 1;
            OptAnim["LvlsInAnim"].time = 0;
            OptAnim.Play("LvlsInAnim");
        }
        else
        {
            moving = false;
            SlideAnim.Play("LvlsOutAnim");
            SlideAnim["LvlsOutAnim"].speed = 1;
            SlideAnim["LvlsOutAnim"].time = 0;
            
        }
    }
    /// <summary>
    /// Mirrors OpenCloseOptions with the options and info panels. It shares the moving flag, so
    /// only one transition runs at a time across both buttons.
    /// </summary>
    public void OpenCloseInfo()
    {
        if (moving == false)
        {
            if (Infoing == false)
            {
                Infoing = true;
                moving = true;
                OptAnim["LvlsOutAnim"].speed = -1;
                OptAnim["LvlsOutAnim"].time = OptAnim["LvlsOutAnim"].length;
                OptAnim.Play("LvlsOutAnim");
                Invoke("InfoAnims", 0.7f);
            }
            else
            {
                Infoing = false;
                moving = true;
                InfoAnim["LvlsInAnim"].speed = -1;
                InfoAnim["LvlsInAnim"].time = InfoAnim["LvlsInAnim"].length;
                InfoAnim.Play("LvlsInAnim");
                Invoke("InfoAnims", 0.7f);
            }
        }
    }
    /// <summary>
    /// Runs 0.7 s after OpenCloseInfo. It clears moving and either shows the info panel or brings
    /// the options panel back forward.
    /// </summary>
    void InfoAnims()
    {
        if (Infoing == true)
        {
            moving = false;
            InfoAnim["LvlsInAnim"].speed = 1;
            InfoAnim["LvlsInAnim"].time = 0;
            InfoAnim.Play("LvlsInAnim");
        }
        else
        {
            moving = false;
            OptAnim.Play("LvlsOutAnim");
            OptAnim["LvlsOutAnim"].speed = 1;
            OptAnim["LvlsOutAnim"].time = 0;
        }
    }
    /// <summary>
    /// Each call must pass the next expected number, starting at 0, and eight correct calls in a
    /// row (0 through 7) bring tAch to 8 and earn the achievement. When signed out, the flag is
    /// saved so CompPCheck can report it later.
    /// </summary>
    public void TurnnAch(int achNumber)
    {
        if( achNumber == tAch)
        {
            tAch++;
            if(tAch == 8)
            {
                if (Social.localUser.authenticated)
                {
                    #region report
                    Social.ReportProgress("YOUR_HEXATURNER_ACHIEVEMENT_ID", 100.0f, result =>
                    {
                        Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                    });
                    #endregion
                    Analytics.CustomEvent("HexaTurner");
                }
                else
                {
                    PlayerPrefs.SetInt("HexaTurner", 1);
                }
                
            }
        }
        else
        {
            // The wrong call is not counted as a new start, even if it passes 0. For example, with
            // tAch at 2, a call with 0 resets it, and the sequence must begin again with another
            // 0.
            tAch = 0;
        }

    }
}
