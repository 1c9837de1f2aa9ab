using UnityEngine;

public class DontDest : MonoBehaviour {

	// Use this for initialization
	void Start () {


		DontDestroyOnLoad (gameObject);
	
	}

}
