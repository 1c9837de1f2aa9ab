/*
 * Flips a UI tile back and forth forever. A coroutine turns the tile edge-on about Y, swaps its
 * colours and its text or sprite tint while the tile is hidden, and turns it back. It then rests
 * and repeats. Start schedules the first flip after dely seconds. StartTurnn restarts the flip at
 * once on a player action and reports an achievement index to hm. The turning flag blocks
 * overlapping flips.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Turn : MonoBehaviour {

    public Image Foregr;
    public Image Shadow;
    public Image Sprt;
    public Text lttr;

    public string pri; public string sec;

    public float dely;

    public bool NonTxt;

    public int facn;
    public int sacn;

    public HomeMan hm;

    private bool turned;
    private bool turning;

    // Use this for initialization
    void Start() {
        Invoke("STurnin", dely);
        }

    public void STurnin()
    {
        if (!turning)
        {
            turning = true;
            StartCoroutine(Turnn());
        }
    }

    public void StartTurnn()
    {
        if (!turning)
        {
            turning = true;
            // Cancels the running automatic cycle so that only one flip coroutine runs.
            StopAllCoroutines();
            StartCoroutine(Turnn());
            // Turnn toggles turned before its first yield, so this already sees the new side:
            // flipping to sec reports facn, flipping to pri reports sacn.
            if(turned) { hm.TurnnAch(facn); }
            else { hm.TurnnAch(sacn); }
        }
    }

   IEnumerator Turnn()
    {
        turned = !turned;
        
        float t = 0;

        while (t < 90)
        {
            // At 400 degrees per second each half-turn takes about 0.225 s. The last step passes
            // 90, so the angle is snapped exactly after the loop.
            t += Time.deltaTime * 400;
            gameObject.transform.localRotation = Quaternion.Euler(0, t, -90);
            yield return null;
        }
        gameObject.transform.localRotation = Quaternion.Euler(0,90,-90);

        // The colours and content change while the tile is edge-on, so the swap is not visible.
        if (turned)
        {
            Foregr.color = new Color32(111,111,111,255);
            Shadow.color = new Color32(95,95,95,255);
            if (NonTxt) { Sprt.color = new Color32(200, 197, 193, 255); }
            else
            {
                lttr.color = new Color32(200, 197, 193, 255);
                lttr.text = sec;
            }
        }
        else
        {
            Foregr.color = new Color32(192,192,190,255);
            Shadow.color = new Color32(149,149,147,255);
            if (NonTxt) { Sprt.color = new Color32(100, 100, 100, 255); }
            else
            {
                lttr.color = new Color32(99, 99, 99, 255);
                lttr.text = pri;
            }


        }

        float d = 90;
        while (d > 0)
        {
            d -= Time.deltaTime * 400;
            gameObject.transform.localRotation = Quaternion.Euler(0, d, -90);
            yield return null;
        }
        gameObject.transform.localRotation = Quaternion.Euler(0, 0, -90);
        // A tap is accepted only during this 2.48 s rest. The flag is set again just before the
        // next automatic flip.
        turning = false;
        yield return new WaitForSeconds(2.48f);
        turning = true;
        yield return new WaitForSeconds(0.3f);
        StopAllCoroutines();
        StartCoroutine(Turnn());
    }

}
