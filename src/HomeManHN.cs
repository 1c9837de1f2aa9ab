/*
 * Drives the title screen. Start restores saved sound levels, language and sign-in state, then
 * either plays the title intro or reverses the fade-out when the player comes back. The UI methods
 * open and close the options and info panels with timed animations; the panels slide only when the
 * MainCam reference is not mid-slide. Music and sound effects are toggled through AudioMixer
 * parameters, and the results are saved in PlayerPrefs. Google Play Games sign-in keeps a "logged"
 * flag so that later launches sign in automatically until the user signs out.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.Audio;
using UnityEngine.SocialPlatforms;
using System.Collections;
using UnityEngine.UI;

public class HomeManHN : MonoBehaviour
{
	public MainCam mmc;
	public Animation TitleAnim,OptAnim,InfoAnim;
	public Tutos hTuto;
	public AudioMixer master;
	public Image sfxImage;
	public GameObject bgmPrefab;
	public Image MusicImage;
	public Text[] txts;
	public string[] strgsTr,strgsEng,strgsCn;
	public Text restxt;
	public Pathfinding pf;
	/// <summary>
	/// Opting is true while the options panel is open, and Infoing while the info panel has
	/// replaced it. Update and the open/close methods branch on both flags.
	/// </summary>
	bool Infoing, Opting, musicMuted;
	int lang,musicLevel;
	/// <summary>
	/// Static, so the value read from the device setting is shared by every instance of this
	/// component.
	/// </summary>
	static bool AutoRotationOn;
	int sfxLevel;
	AudioSource bgm;

	void Awake()
	{
		PlayGamesPlatform.Activate();
	}

	void Start ()
	{
		Application.targetFrameRate = 30;
		// Both prefs hold mixer levels in decibels. The code only ever writes 0 (on) or -80 (off),
		// and an unset key reads as 0, so a first launch starts with both turned on.
		musicLevel =  PlayerPrefs.GetInt("Music");
	 	sfxLevel = PlayerPrefs.GetInt("sfx");
		// From is 2 only after OnTriggerEnter has faded the title out. Playing FadeDownOut
		// backwards from its end brings the title back in, instead of waiting 1.4 s for the intro.
		if(PlayerPrefs.GetInt("From")==2)
		{
			TitleAnim["FadeDownOut"].speed = -1;
			TitleAnim["FadeDownOut"].time = TitleAnim["FadeDownOut"].length;
			TitleAnim.Play("FadeDownOut");
		}
		else Invoke("StartTitle",1.4f);
		PlayerPrefs.SetInt("From",0);
		
		// Any stored level below -3 dB, in practice -80, counts as muted, so no background music
		// object is created.
		musicMuted = musicLevel < -3;
		master.SetFloat("Music",musicLevel);
		master.SetFloat("sfxs",sfxLevel);

		if(!musicMuted)
		{
			// The prefab's instance is named "bgs(Clone)". An existing one is reused so that two
			// music tracks never play at once.
			if(!GameObject.Find("bgs(Clone)"))
			{
				GameObject mg = Instantiate(bgmPrefab, transform.position, transform.rotation);
				bgm = mg.GetComponent<AudioSource>();
			}
			else
			{
				GameObject mg = GameObject.Find("bgs(Clone)");
				bgm = mg.GetComponent<AudioSource>();
			}
		}
		// The dark grey colour marks a channel as on, and the light colour marks it as off. SfxOnf
		// and the fade coroutines use the same pair.
		sfxImage.color = sfxLevel==0 ? new Color32(105,105,105,255) : new Color32(219,218,215,255);
		MusicImage.color = !musicMuted ? new Color32(105,105,105,255) : new Color32(219,218,215,255);
		lang = PlayerPrefs.GetInt("LangState");
		// LangState 0 means no language has been chosen yet, so one is picked from the system
		// language. Turkish maps to 1, any Chinese variant to 3, and everything else to 2
		// (English).
		if(lang == 0)
		{
			if(Application.systemLanguage == SystemLanguage.Turkish)
			{
				lang = 1;
				PlayerPrefs.SetInt("LangState",1);
				CheckLang();
			}
			else if(Application.systemLanguage == SystemLanguage.Chinese)
			{
				lang = 3;
				PlayerPrefs.SetInt("LangState",3);
				CheckLang();
			}
			else if(Application.systemLanguage == SystemLanguage.ChineseTraditional)
			{
				lang = 3;
				PlayerPrefs.SetInt("LangState",3);
				CheckLang();
			}
			else if(Application.systemLanguage == SystemLanguage.ChineseSimplified)
			{
				lang = 3;
				PlayerPrefs.SetInt("LangState",3);
				CheckLang();
			}
			else
			{
				// English does not call CheckLang, so the texts keep the values set in the scene.
				lang = 2;
				PlayerPrefs.SetInt("LangState",2);
			}
		}
		else if(lang == 1)
		{
			CheckLang();
		}
		else if(lang == 3)
		{
			CheckLang();
		}
		
		// The user signed in on an earlier launch, so sign-in is retried without waiting for a
		// button press.
		if(PlayerPrefs.GetInt("logged")==1)GPlaygames();
	}

	public void GPlaygames()
	{
		if(!Social.localUser.authenticated) 
		{
			// The callback runs asynchronously. On success it saves the logged flag, reports the
			// achievement, opens the achievements UI, and shows a status message for 2 seconds.
			Social.localUser.Authenticate((bool success) => {
				if (success){
				if(PlayerPrefs.GetInt("logged")==0)PlayerPrefs.SetInt("logged",1);
				DistAchh();
				AchUI();
				restxt.text="logged in";
				Invoke("Cleartxt",2f);
				} else {restxt.text="connection failed";Invoke("Cleartxt",2f);}});
		} 
		else 
		{
			restxt.text="logged in";Invoke("Cleartxt",2f);
			StartCoroutine(CheckGPG());
		}
	}

	void Cleartxt()
	{
		restxt.text=string.Empty;
	}

	public void AchUI()
	{
		if(!Social.localUser.authenticated) 
		{
			Social.localUser.Authenticate((bool success) => {
				if (success){StartCoroutine(CheckGPG());Social.ShowAchievementsUI();
				} else {restxt.text="connection failed";Invoke("Cleartxt",2f);}});
		} 
		else 
		{
			StartCoroutine(CheckGPG());
			Social.ShowAchievementsUI();
		}
	}

	IEnumerator CheckGPG()
	{
		yield return new WaitForSeconds(0.3f);
		// Polls every 0.3 s while the user stays authenticated. Once the user signs out, it clears
		// "logged" so the next Start does not sign in automatically.
		while(Social.localUser.authenticated){yield return new WaitForSeconds(0.3f);yield return null;}
		PlayerPrefs.SetInt("logged",0);
	}

	public void DistAchh()
	{
		// The achievement is reported at 100 percent only when the "Disted" pref is 1 and the user
		// is authenticated; otherwise nothing is sent.
		if(Social.localUser.authenticated && PlayerPrefs.GetInt("Disted")==1)
		{
			Social.ReportProgress ("ACHIEVEMENT_ID_PLACEHOLDER",100,(bool result) => {
		        if (result)
		        {
		        	Debug.Log ("Reported achievement");
		        }
		        else
		        {
		        	Debug.Log ("Failed to report achievement");
		        }
			});
		}
	}

	void StartTitle()
	{
		TitleAnim.Play("TitleAnim");
	}
	// Update is called once per frame
	void Update ()
	{
		// Escape goes back one level. From the info panel it returns to options, from options it
		// returns to the title, and on the title it quits.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(Opting)
			if(Infoing)OpenCloseInfo();
			else OpenCloseOptions();
			else Application.Quit();
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			// Stores From = 2 so that the next Start reverses the fade instead of replaying the
			// intro.
			PlayerPrefs.SetInt("From",2);
			TitleAnim["FadeDownOut"].speed = 1;
			TitleAnim["FadeDownOut"].time = 0;
			TitleAnim.Play("FadeDownOut");
			hTuto.OutFade();
		}
	}

	//Options
	public void OpenCloseOptions()
	{
		// Presses are ignored while the camera is sliding, which keeps Opting in step with the
		// camera position.
		if(!mmc.sliding)
		{
			if(!Opting)
			{
				Opting = true;
				TitleAnim["FadeDownOut"].speed = 1;
				TitleAnim["FadeDownOut"].time = 0;
				TitleAnim.Play("FadeDownOut");
				mmc.OptSlide();
				// The Pathfinding component is disabled while the options panel is open and
				// re-enabled when it closes.
				pf.enabled = false;
				// The 0.7 s delay lets the title fade and the camera slide start before the panel
				// animates in.
				Invoke("OptAnims",0.7f);
			}
			else
			{
				Opting = false;
				OptAnim["LvlsInAnim"].speed = -1;
				OptAnim["LvlsInAnim"].time = OptAnim["LvlsInAnim"].length;
				OptAnim.Play("LvlsInAnim");
				mmc.OptSlide();
				pf.enabled = true;
				// When closing, OptAnims takes its else branch. It rewinds TitleAnim and replays
				// it after 0.7 s through StartTitle.
				OptAnims();
			}
		}
	}

	void OptAnims()
	{
		if(Opting)
		{
			OptAnim["LvlsInAnim"].speed = 1;
			OptAnim["LvlsInAnim"].time = 0;
			OptAnim.Play("LvlsInAnim");
		}
		else
		{
			TitleAnim["TitleAnim"].speed = 1;
			TitleAnim["TitleAnim"].time = 0;
			Invoke("StartTitle",0.7f);
		}
	}

	public void OpenCloseInfo()
	{
		if(!mmc.sliding)
		{
			if(!Infoing)
			{
				Infoing = true;
				// The options content plays LvlsOutAnim in reverse while the info content waits
				// 0.7 s to animate in. Closing does the same steps in the opposite order.
				OptAnim["LvlsOutAnim"].speed = -1;
				OptAnim["LvlsOutAnim"].time = OptAnim["LvlsOutAnim"].length;
				OptAnim.Play("LvlsOutAnim");
				Invoke("InfoAnims",0.7f);
			}
			else
			{
				Infoing = false;
				InfoAnim["LvlsInAnim"].speed = -1;
				InfoAnim["LvlsInAnim"].time = InfoAnim["LvlsInAnim"].length;
				InfoAnim.Play("LvlsInAnim");
				Invoke("InfoAnims",0.7f);
			}
		}
	}

	void InfoAnims()
	{
		if(Infoing)
		{
			InfoAnim["LvlsInAnim"].speed = 1;
			InfoAnim["LvlsInAnim"].time = 0;
			InfoAnim.Play("LvlsInAnim");
		}
		else
		{
			OptAnim.Play("LvlsOutAnim");
			OptAnim["LvlsOutAnim"].speed = 1;
			OptAnim["LvlsOutAnim"].time = 0;
		}
	}

	public void SfxOnf()
	{
		// Toggles between 0 dB and -80 dB. The level is applied to the "sfxs" mixer parameter and
		// saved under "sfx".
		sfxLevel = sfxLevel==0 ? -80:0;
		master.SetFloat("sfxs",sfxLevel);
		PlayerPrefs.SetInt("sfx",sfxLevel);
		if(sfxLevel==0)sfxImage.color = new Color32(105,105,105,255);
		else sfxImage.color = new Color32(219,218,215,255);
	}

	public void MusicOnf()
	{
		// The coroutines are started by name, so StopCoroutine with the same string can cancel a
		// fade still running in the other direction before the new one starts.
		if(musicMuted)
		{
			StopCoroutine("fadeOut");
			StartCoroutine("fadeIn");
		}
		else
		{
			StopCoroutine("fadeIn");
			StartCoroutine("fadeOut");
		}

	}

	IEnumerator fadeIn()
	{
		musicMuted = false;
		if(!GameObject.Find("bgs(Clone)"))
		{
			GameObject mg = Instantiate(bgmPrefab, transform.position, transform.rotation);
			bgm = mg.GetComponent<AudioSource>();
		}
		else
		{
			GameObject mg = GameObject.Find("bgs(Clone)");
			bgm = mg.GetComponent<AudioSource>();
		}
		MusicImage.color = new Color32(105,105,105,255);
		float currentVolume;
		master.GetFloat("Music" ,out currentVolume);
		// The volume is clamped to -35 dB and raised by 40 dB per second until it passes -2 dB,
		// then set to exactly 0. At 30 fps that is about 1.33 dB per frame, roughly 0.83 s from
		// -35 dB.
		if(currentVolume<=-35f)currentVolume = -35f;
		while(currentVolume<-2f)
		{
			currentVolume+= Time.deltaTime*40f;
			master.SetFloat("Music",currentVolume);
			yield return new WaitForSeconds(0);
		}
		master.SetFloat("Music",0f);
		PlayerPrefs.SetInt("Music",0);
	}

	IEnumerator fadeOut()
	{
		musicMuted = true;
		float currentVolume;
		master.GetFloat("Music" ,out currentVolume);
		// From 0 dB the volume drops 40 dB per second until it passes -40 dB, about one second.
		// Then -80 dB is applied and saved.
		if(currentVolume<=-35f)currentVolume = -35f;
		MusicImage.color = new Color32(219,218,215,255);
		while(currentVolume>-40f)
		{
			currentVolume-= Time.deltaTime*40f;
			master.SetFloat("Music",currentVolume);
			yield return new WaitForSeconds(0);
		}
		master.SetFloat("Music",-80f);
		PlayerPrefs.SetInt("Music",-80);
		bgm.Stop();
		// The music object is destroyed, so fadeIn must instantiate a new one when the music is
		// turned back on.
		Destroy(bgm.gameObject);
	}

	public void Lang()
	{
		// Cycles the language 1 → 2 → 3 → 1. Any other value, including 0, goes to 1.
		if(lang == 1)
		{
			lang = 2;
			PlayerPrefs.SetInt("LangState",2);
			CheckLang();
		}
		else if(lang == 2)
		{
			lang = 3;
			PlayerPrefs.SetInt("LangState",3);
			CheckLang();
		}
		else
		{
			lang = 1;
			PlayerPrefs.SetInt("LangState",1);
			CheckLang();
		}
	}
	
	void CheckLang()
	{
		int tlength = txts.Length;
		if(lang == 1)
		{
			// Each string array is indexed by the position in txts, so each array must have at
			// least txts.Length entries in the same order.
			for(int i = 0; i<tlength; i++)
			{
				txts[i].text = strgsTr[i];
			}
		}
		else if(lang == 2)
		{
			for(int i = 0; i<tlength; i++)
			{
				txts[i].text = strgsEng[i];
			}
		}
		else if(lang == 3)
		{
			for(int i = 0; i<tlength; i++)
			{
				txts[i].text = strgsCn[i];
			}
		}
	}

	public void Fb()
	{
		Application.OpenURL ("https://www.facebook.com/samplestudiogames/");
	}

	public void Tw()
	{
		Application.OpenURL ("https://twitter.com/samplestudiogames");
	}
	void OnApplicationFocus(bool haveFocus)
	{
		// Re-reading the setting whenever the app regains focus applies changes made in the device
		// settings while the app was in the background.
		if(haveFocus)ToggleAutoRotation();
	}
	
	static void               ToggleAutoRotation()
	{
		AutoRotationOn = DeviceAutoRotationIsOn();
		Screen.autorotateToPortrait = AutoRotationOn;
		Screen.autorotateToPortraitUpsideDown = AutoRotationOn;
		Screen.autorotateToLandscapeLeft = AutoRotationOn;
		Screen.autorotateToLandscapeRight = AutoRotationOn;
		
		// Setting AutoRotation makes the four autorotate flags above control the allowed
		// orientations.
		Screen.orientation = ScreenOrientation.AutoRotation;
	}
	
	static bool               DeviceAutoRotationIsOn()
	{
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			using (AndroidJavaClass settingSystem = new AndroidJavaClass("android.provider.Settings$System"))
			using (AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver"))
			{
			// The Android system setting "accelerometer_rotation" is 1 when the device's
			// auto-rotate option is enabled. It is read through JNI from the current Unity
			// activity's content resolver.
			int result = settingSystem.CallStatic<int>("getInt", contentResolver,"accelerometer_rotation");
			return result == 1;
			}
		}
	}

}
