/*
 * Reacts to the player entering this trigger according to rDist: at 3 it stores the "Disted" pref,
 * notifies HHN and swaps distr for partcl; at 2, 1 and 0 it tints srr grey with alpha 255, 55 and
 * 10.
 */
using UnityEngine;

public class DstAch : MonoBehaviour {

	public int rDist;
	public SpriteRenderer srr;

	public GameObject partcl;
	public GameObject distr;

	public HomeManHN HHN;


	void OnTriggerEnter(Collider other){



		if (other.gameObject.tag == "Player") {



			if (rDist == 3) {





				PlayerPrefs.SetInt ("Disted", 1);
				HHN.DistAchh ();
				distr.SetActive(false);
				partcl.SetActive(true);


			} else if (rDist == 2) {


				srr.color = new Color32 (90, 90, 90, 255);


			} else if (rDist == 1) {


				srr.color = new Color32 (90, 90, 90, 55);


			} else if (rDist == 0) {



				srr.color = new Color32 (90, 90, 90, 10);


			}





		}


	}


}
