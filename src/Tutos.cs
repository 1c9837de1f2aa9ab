/*
 * Fades a panel's CanvasGroup in and out and picks its text by the saved language. Start chooses a
 * fade-in delay from the From key and the inspector flags. FadeIn chains into FadeOut after five
 * seconds when starttofadeout is set. The done and goin flags stop OnFade from starting a second
 * fade-in while one runs. Button handlers fade out and load the level scene, or open store and
 * social pages.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Tutos : MonoBehaviour
{

    public bool startfade;
    public bool starttofadeout;
    public bool end;
    public bool home;

    public Text txt;
    public string strgTr;
    public string strgCn;
    int lang;
    float delay;
    bool goin;
    bool done;
    CanvasGroup cg;

    // Use this for initialization
    void Start()
    {
        // A CanvasGroup must be on the same object; both fades change its alpha.
        cg = this.gameObject.GetComponent<CanvasGroup>();

        // When From is 1, end panels wait 0.3 s and other panels wait 2 s. Any other value gives 5
        // s for home panels and 0.2 s otherwise. Nothing fades in unless startfade is set.
        if (PlayerPrefs.GetInt("From") ==1)
        {
            if (startfade)
            {
                if (end)
                {
                    delay = 0.3f;
                    StartCoroutine(FadeIn());
                }
                else
                {
                    delay = 2;
                    StartCoroutine(FadeIn());
                }
            }
        }
        else
        {
            if (startfade)
            {
                if (home)
                {
                    delay = 5;
                }
                else { delay = 0.2f; }
                StartCoroutine(FadeIn());

            }
        }

        // Only 1 and 3 replace the text. Any other value, including 0 for a missing key, keeps the
        // text set in the scene.
        lang = PlayerPrefs.GetInt("LangState");

        if (lang == 1)
        {
            if (txt != null)
            {
                txt.text = strgTr;
            }
        }
        else if (lang == 3)
        {
            if (txt != null)
            {
                txt.text = strgCn;
            }
        }
    }

    public void OnFade()
    {
        // done stays set until a fade finishes and clears it, so repeat calls are ignored.
        if (!done)
        {
            done = true;
            if (!goin)
            {
                goin = true;
                delay = 0.3f;
                StartCoroutine(FadeIn());
            }
        }
    }

    IEnumerator FadeIn()
    {
        yield return new WaitForSeconds(delay);

        while (cg.alpha < 1)
        {
            // At 3 per second a full fade from 0 takes about a third of a second.
            cg.alpha += Time.deltaTime * 3;
            yield return new WaitForSeconds(0);
        }

        if (starttofadeout)
        {
            delay = 5;
            yield return new WaitForSeconds(delay);
            StartCoroutine(FadeOut());
        }

        done = false;
        goin = false;
    }

    public void OutFade()
    {
        // Stops any fade-in, along with its pending chained FadeOut, so two coroutines never
        // change alpha at once.
        StopAllCoroutines();
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        while (cg.alpha > 0)
        {
            cg.alpha -= Time.deltaTime * 3;
            yield return new WaitForSeconds(0);
        }

        done = false;
        goin = false;

    }

    public void MainM()
    {
        // Resetting From to 0 makes the next Start use the 5 s and 0.2 s delays.
        PlayerPrefs.SetInt("From", 0);
        // Invoke is not cancelled by StopAllCoroutines inside OutFade. The half-second covers the
        // roughly 1/3 s fade-out.
        Invoke("LoadtoMain", 0.5f);
        OutFade();
    }

    void LoadtoMain()
    {
        SceneManager.LoadScene("Lvls", LoadSceneMode.Single);
    }

    public void Rate()
    {
        Application.OpenURL("market://details?id=com.example.hexamove");
    }

    public void HT()
    {
        Application.OpenURL("market://details?id=com.example.hexaturn");
    }

    public void Fb()
    {
        Application.OpenURL("https://www.facebook.com/examplestudio/");
    }

    public void Tw()
    {
        Application.OpenURL("https://twitter.com/examplestudio");
    }
}
