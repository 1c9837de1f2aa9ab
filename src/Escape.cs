using UnityEngine;

public class Escape : MonoBehaviour {

	public Tutos tts;

	// Update is called once per frame
	void Update () {
	
		if (Input.GetKeyDown (KeyCode.Escape)){


			tts.MainM ();




		}
	}
}
