/*
 * Draws a smoothed frame time and frame rate in the top-left corner with IMGUI, using a font sized
 * to two percent of the screen height.
 */
using UnityEngine;

public class fps : MonoBehaviour {

    float deltaTime = 0.0f;



    // Update is called once per frame
    void Update () {
        // An exponential moving average moves 10% toward each new delta. For example, 0.02 + (0.03
        // - 0.02) * 0.1 = 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
