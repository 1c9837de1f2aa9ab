/*
 * Runs the camera's scene entry and exit. Start picks zoom sizes from the screen aspect and reads
 * the "From" value in PlayerPrefs, written by the scene before, to place the camera off-screen and
 * zoomed out. A coroutine then slides it back to CamY and zooms in while the button animation
 * plays. Exits reverse this: the camera zooms out, then slides vertically, and the sign of
 * smoothTime picks the direction. The sliding flag makes MainMenu ignore requests while a slide
 * runs. The class also shakes the camera, records each level's completion state and analytics
 * events, and reports count-based achievements when the player is signed in.
 */
using System.Collections;

using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

public class MainCam : MonoBehaviour
{

    Transform tra;
    Vector3 OriginalPos;
    Quaternion OriginalRot;
    bool isShakeRunning;
    bool shakeRotation;
    Camera cam;
    bool tomenu;
    /// <summary>
    /// Zoomed-in orthographic size that StartSlide shrinks toward, while targetSizeOut is the size
    /// OutSlide grows toward. Both are one unit larger on narrow screens.
    /// </summary>
    float targetSize;
    float targetSizeOut;
    public string nextLvlName;
    public float CamY;
    string sceneName;
    public bool lowAsp;
    bool goon;
    bool goof;
    public bool sliding;
    /// <summary>
    /// Number of Escape presses since ClearT last reset it.
    /// </summary>
    float count;
    Vector3 target;
    public GameObject lvlText;
    public bool HomeMC;
    public Animation buttons;
    public GameObject realRes;
    public GameObject dubRes;
    public GameObject backButton;
    /// <summary>
    /// A shake starts at 0.15 units and loses 0.015 each frame, so it lasts about 10 frames.
    /// </summary>
    float shakeIntensity = 0.15f;
    float shakeDecay = 0.015f;
    bool shakePosition = true;
    /// <summary>
    /// Used as the SmoothDamp time for entry slides, but the exit slides reuse it as a signed speed
    /// that is multiplied each frame. A negative value means the camera moves downward.
    /// </summary>
    float smoothTime = 0.24f;
    /// <summary>
    /// SmoothDamp state carried between frames. OptSlide zeroes it before starting a new slide.
    /// </summary>
    Vector3 velocity = Vector3.zero;
    AudioSource ShakeSound;

    void Start()
    {
        tra = GetComponent<Transform>();
        cam = GetComponent<Camera>();
        // Aspect is width divided by height, so a tall portrait screen such as 1080x2340 gives
        // about 0.46 and takes this branch. It gets one extra unit of zoom and moved UI anchors.
        if (cam.aspect <= 0.53f)
        {
            targetSize = 6.21f;
            targetSizeOut = 7.25f;
            lowAsp = true;
            lvlText.GetComponent<RectTransform>().anchoredPosition = new Vector2(-115, 92);
            backButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(54, -92);
            realRes.GetComponent<RectTransform>().anchoredPosition = new Vector2(157, -92);
        }
        else
        {
            targetSize = 5.21f;
            targetSizeOut = 6.25f;
        }
        lvlText.SetActive(true);
        // From 1 means a level was opened from the menu or from the level before it. The camera
        // stores its placed height in CamY, jumps 11 units away from it (upward when HomeMC) and
        // starts about one unit zoomed out. GoonOff starts the slide back after 0.3s.
        if (PlayerPrefs.GetInt("From") == 1)
        {
            CamY = tra.position.y;
            if (HomeMC)
            {
                tra.position = new Vector3(tra.position.x, 11f, -10);
            }
            else
            {
                tra.position = new Vector3(tra.position.x, -11f, -10);
            }
            Invoke("GoonOff", 0.3f);
            if (lowAsp)
            {
                cam.orthographicSize = 7.2f;
            }
            else
            {
                cam.orthographicSize = 6.2f;
            }
        }
        else if (HomeMC)
        {
            if (PlayerPrefs.GetInt("From") == 2)
            {
                tra.position = new Vector3(tra.position.x, 8f, -10);
            }
            else
            {
                tra.position = new Vector3(tra.position.x, -8f, -10);
            }
            Invoke("GoonOff", 0.1f);
            if (lowAsp)
            {
                cam.orthographicSize = 7.2f;
            }
            else
            {
                cam.orthographicSize = 6.2f;
            }
        }
        else if (lowAsp)
        {
            cam.orthographicSize = 6.2f;
            buttons.GetComponent<RectTransform>().offsetMax = new Vector2(0f, -10f);
            buttons.GetComponent<RectTransform>().offsetMin = new Vector2(0f, 10f);
        }
        else
        {
            cam.orthographicSize = 5.2f;
            buttons.GetComponent<RectTransform>().offsetMax = new Vector2(0f, -10f);
            buttons.GetComponent<RectTransform>().offsetMin = new Vector2(0f, 10f);
        }
        ShakeSound = GetComponent<AudioSource>();
    }
    void Update()
    {
        // Escape handling is disabled on the home camera.
        if (Input.GetKeyDown(KeyCode.Escape) && HomeMC == false)
        {
            count = count + 1;
            CheckExit();
        }
    }
    void ClearT()
    {
        count = 0;
    }
    /// <summary>
    /// The first press (count 1) goes to the level menu. A second press before the ClearT scheduled
    /// by the first press fires, 1.55s later, makes count 2 and quits. Every press schedules its
    /// own ClearT.
    /// </summary>
    void CheckExit()
    {
        Invoke("ClearT", 1.55f);
        if (count <= 1)
        {
            MainMenu();
        }
        else if (count >= 1.1)
        {
            Application.Quit();
        }
    }
    /// <summary>
    /// Unless goon is set, this aims at CamY at the current x and starts the slide. It also resets
    /// From to 0, so a later reload of this scene skips the entry offset.
    /// </summary>
    void GoonOff()
    {
        if (goon == true)
        {
            goon = false;
            buttons.Play();
        }
        else
        {
            target = new Vector3(tra.position.x, CamY, -10);
            PlayerPrefs.SetInt("From", 0);
            StartCoroutine(StartSlide());
        }
    }
    /// <summary>
    /// SmoothDamp moves the camera until it is within 0.01 units of the target, then the zoom
    /// shrinks. The zoom step starts at 0.095 and loses 6% each frame, so all steps together add up
    /// to at most about 1.58 (0.095/0.06). That covers the 0.99 gap from 7.2 to 6.21.
    /// </summary>
    IEnumerator StartSlide()
    {
        sliding = true;
        while (Vector3.Distance(tra.position, target) > 0.01f)
        {
            tra.position = Vector3.SmoothDamp(tra.position, target, ref velocity, smoothTime);
            yield return null;
        }
        buttons.Play();
        float s = 0.095f;
        while (cam.orthographicSize > targetSize)
        {
            cam.orthographicSize = cam.orthographicSize - s;
            s = s * 0.94f;
            yield return null;
        }
        sliding = false;
    }

    /// <summary>
    /// When goof is not set, the buttons animation plays backward from its end and OutSlide zooms
    /// out and slides the camera away.
    /// </summary>
    public void EndSlide()
    {
        if (goof == true)
        {
            goof = false;
            CancelInvoke();
            LoadingLvl();
        }
        else
        {
            buttons["ButtonsAnim"].speed = -1;
            buttons["ButtonsAnim"].time = buttons["ButtonsAnim"].length;
            buttons.Play();
            StartCoroutine(OutSlide());
        }
    }
    /// <summary>
    /// Zoom grows by 0.096, shrinking 4% each frame (at most 2.4 in total), until it reaches
    /// targetSizeOut. Then the sign of smoothTime picks the direction and its size is the speed,
    /// multiplied by 1.2 each frame. Starting at 0.024, the speed passes 1 unit/s after about 21
    /// frames and keeps rising until y passes 11 or -11.
    /// </summary>
    IEnumerator OutSlide()
    {
        sliding = true;
        float ss = 0.096f;
        while (cam.orthographicSize < targetSizeOut)
        {
            cam.orthographicSize = cam.orthographicSize + ss;
            ss = ss * 0.96f;
            yield return null;
        }
        if (smoothTime < 0)
        {
            while (tra.position.y > -11f)
            {
                tra.position += Vector3.up * Time.deltaTime * smoothTime;
                smoothTime *= 1.2f;
                yield return null;
            }
        }
        else
        {
            while (tra.position.y < 11f)
            {
                tra.position += Vector3.up * Time.deltaTime * smoothTime;
                smoothTime *= 1.2f;
                yield return null;
            }
        }
        sliding = false;
        // Only MainMenu sets tomenu, so only the menu exit loads a scene from here.
        if (tomenu == true)
        {
            LoadingLvl();
        }
    }

    /// <summary>
    /// The buttons animation's speed serves as the toggle state. At speed -1 the buttons are
    /// hidden, so this replays them forward, snaps the camera to y 8 and sets up a fresh SmoothDamp
    /// back to CamY. Otherwise it plays the buttons backward. OptMenuSlide reads the speed set
    /// here, so the speed must be changed before the coroutine starts.
    /// </summary>
    public void OptSlide()
    {
        if (buttons["ButtonsAnim"].speed == -1)
        {
            buttons["ButtonsAnim"].speed = 1;
            buttons["ButtonsAnim"].time = 0;
            buttons.Play();
            velocity = Vector3.zero;
            smoothTime = 0.27f;
            tra.position = new Vector3(tra.position.x, 8, -10);
            target = new Vector3(tra.position.x, CamY, -10);
        }
        else
        {
            buttons["ButtonsAnim"].speed = -1;
            buttons["ButtonsAnim"].time = buttons["ButtonsAnim"].length;
            buttons.Play();
        }
        StartCoroutine(OptMenuSlide());
    }

    IEnumerator OptMenuSlide()
    {
        sliding = true;
        if (buttons["ButtonsAnim"].speed == 1)
        {
            while (Vector3.Distance(tra.position, target) > 0.01f)
            {
                tra.position = Vector3.SmoothDamp(tra.position, target, ref velocity, smoothTime);
                yield return null;
            }
        }
        else
        {
            // Moves upward at smoothTime units per second, with the speed growing 16% each frame,
            // until y reaches 9.
            while (tra.position.y < 9f)
            {
                tra.position += Vector3.up * Time.deltaTime * smoothTime;
                smoothTime *= 1.16f;
                yield return null;
            }
        }
        sliding = false;
    }

    /// <summary>
    /// Reloads the active scene after 0.2s with From set to 0, so Start skips the entry offset.
    /// </summary>
    public void Rest()
    {
        PlayerPrefs.SetInt("From", 0);
        sceneName = SceneManager.GetActiveScene().name;
        Invoke("LoadingLvl", 0.2f);
    }

    /// <summary>
    /// Ignored while any slide runs. The negative smoothTime makes OutSlide leave downward, and
    /// tomenu makes it load the level menu at the end.
    /// </summary>
    public void MainMenu()
    {
        if (sliding == false)
        {
            sceneName = "Lvls";
            PlayerPrefs.SetInt("From", 0);
            smoothTime = -0.024f;
            tomenu = true;
            EndSlide();
        }
    }

    /// <summary>
    /// The level's PlayerPrefs value, keyed by scene name, is 0 for none, 1 for completed and 2 for
    /// completed with minMvd, and it only rises. A level already at 2 stays 2 after a plain finish.
    /// NonExtraAch and the analytics events fire only when a level first reaches state 2, and the
    /// analytics event also fires when it first reaches state 1.
    /// </summary>
    public void NextLvl(bool minMvd)
    {
        sceneName = SceneManager.GetActiveScene().name;
        if (minMvd == true)
        {
            int i = PlayerPrefs.GetInt(sceneName);
            if (i <= 1)
            {
                NonExtraAch();
                PlayerPrefs.SetInt(sceneName, 2);
                Analytics.CustomEvent(sceneName + "MinMvdN");
            }
        }
        else
        {
            int j = PlayerPrefs.GetInt(sceneName);
            if (j == 0)
            {
                PlayerPrefs.SetInt(sceneName, 1);
                Analytics.CustomEvent(sceneName + "NonN");
            }
        }
        // From tells the next scene's camera how to enter: 2 after the home camera, 3 for the
        // level menu (with a downward exit), and 1 for another level.
        sceneName = nextLvlName;
        if (HomeMC == true)
        {
            PlayerPrefs.SetInt("From", 2);
            smoothTime = 0.024f;
        }
        else if (sceneName == "Lvls")
        {
            PlayerPrefs.SetInt("From", 3);
            smoothTime = -0.024f;
        }
        else
        {
            PlayerPrefs.SetInt("From", 1);
            smoothTime = 0.024f;
        }
        // sliding is set before EndSlide so MainMenu can't interrupt. tomenu stays false, so
        // OutSlide loads nothing here; LoadingLvl is what loads sceneName.
        sliding = true;
        EndSlide();
    }
    public void LoadingLvl()
    {
        SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
    }

    public void CamCol()
    {
        cam.backgroundColor = new Color32(208, 205, 201, 255);
    }

    /// <summary>
    /// Same shake as DoShake, without playing the AudioSource's clip.
    /// </summary>
    public void DoSlientShake()
    {
        StartCoroutine("ProcessShake");
    }

    public void DoShake()
    {
        StartCoroutine("ProcessShake");
        ShakeSound.PlayOneShot(ShakeSound.clip);
    }

    /// <summary>
    /// A call made while a shake runs ends at once, so shakes never stack and the camera returns to
    /// the pose saved when the first shake began.
    /// </summary>
    IEnumerator ProcessShake()
    {

        if (!isShakeRunning)
        {
            OriginalPos = tra.position;
            OriginalRot = tra.rotation;
            isShakeRunning = true;
            float currentShakeIntensity = shakeIntensity;
            while (currentShakeIntensity > 0)
            {
                if (shakePosition)
                {
                    // The position jitters inside a sphere around the saved position, with the
                    // current intensity as its radius.
                    tra.position = OriginalPos + UnityEngine.Random.insideUnitSphere * currentShakeIntensity;
                }
                if (shakeRotation)
                {
                    tra.rotation = new Quaternion(
                        OriginalRot.x + UnityEngine.Random.Range(-currentShakeIntensity, currentShakeIntensity) * .2f,
                        OriginalRot.y + UnityEngine.Random.Range(-currentShakeIntensity, currentShakeIntensity) * .2f,
                        OriginalRot.z + UnityEngine.Random.Range(-currentShakeIntensity, currentShakeIntensity) * .2f,
                        OriginalRot.w + UnityEngine.Random.Range(-currentShakeIntensity, currentShakeIntensity) * .2f);
                }
                currentShakeIntensity -= shakeDecay;
                yield return null;
            }
            tra.position = OriginalPos;
            tra.rotation = OriginalRot;
            isShakeRunning = false;
        }
    }

    /// <summary>
    /// Increments the NoExtLvl counter. When signed in, it re-sends every threshold reached (5, 10,
    /// 25, 50, 76) at 100%; for example, the 12th call sends the first two. Counts earned while
    /// signed out are sent later by the level menu's full check, which reads the same key.
    /// </summary>
    public void NonExtraAch()
    {
        int ii = PlayerPrefs.GetInt("NoExtLvl");
        ii++;
        PlayerPrefs.SetInt("NoExtLvl", ii);
        if (Social.localUser.authenticated)
        {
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
}
