using UnityEngine;

public class DontDoDest : MonoBehaviour {

	// Use this for initialization
	void Start () {


		DontDestroyOnLoad (gameObject);

        Destroy(gameObject, 2);
	
	}

}
