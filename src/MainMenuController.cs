/*
 * Drives the main menu: panel switching, sound and music toggles stored in PlayerPrefs as 0 or 1,
 * and two timed progress bars. Play shows the levels-loading panel, and while it is active Update
 * calls LevelsLoading each frame until the bar fills and level selection appears. A level button
 * stores a build index in sceneToLoad and invokes LoadScene after one second. That call activates
 * the loading panel, so Update keeps calling LoadScene until its bar fills and the scene loads
 * once. Update also reapplies the stored audio settings every frame and handles keyboard
 * shortcuts.
 */
using UnityEngine;
using UnityEngine.UI;


public class MainMenuController : MonoBehaviour {

	public GameObject levelSelectionPanel;
	public GameObject hudpanel, quitPanel, OptionsPanel;
	
	public bool isSound, isMusic;
	public GameObject audMusic,audSound;
	public GameObject Soundon,Soundoff;
	public GameObject musicOn, musicOff;
	public string gameName, gameLink;
	public string Gjlink;

	public Slider loadbar;
	public Text loadText;
	public GameObject loadingPanel;

	/// <summary>
	/// Static flag set to true when the quit panel opens through Quit or back; nothing in this
	/// class sets it back to false.
	/// </summary>
	public static bool isOnExit;
	public GameObject levelsLoadingPanel;

	public static MainMenuController instance;
	void Awake()
	{
		instance=this;

	}
	void Start () 
	{
		// On a first run with no Once key, any stored UnlockedLevels is removed, so progress
		// starts from the default written further down.
		if(!PlayerPrefs.HasKey("Once"))
		{
			PlayerPrefs.DeleteKey("UnlockedLevels");
			PlayerPrefs.SetInt("Once",1);
			PlayerPrefs.Save();
			Debug.Log("Deleted from once");
		}
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Missing audio settings default to on (1) before musicBtnSet reads them.
		if (!PlayerPrefs.HasKey ("isMusic")) {
		
			PlayerPrefs.SetInt("isMusic",1);
		
		}


		if (!PlayerPrefs.HasKey ("isSound")) {
			PlayerPrefs.SetInt("isSound",1);
		}

		if (PlayerPrefs.GetInt ("isMusic") == 1) {
			AudioListener.volume=1f;
		} 


		// Both bars advance by Time.deltaTime, which is 0 while timeScale is 0, so a frozen
		// timeScale would stop them from filling.
		if (Time.timeScale < 1) {
			Time.timeScale=1;
		}
		// With 0 unlocked, CheckLevels leaves every lock in place.
		if (!PlayerPrefs.HasKey ("UnlockedLevels"))
			PlayerPrefs.SetInt ("UnlockedLevels",0);

		musicBtnSet ();
	}


	void Update () 
	{
		// The bars advance only through these per-frame calls, so they stop if their panels are
		// deactivated.
		if(levelsLoadingPanel.activeSelf)
		{

			LevelsLoading();
		}
        
        if(loadingPanel.activeSelf)
        {
            LoadScene();
        }

		// Reapplied every frame, so the AudioSources follow PlayerPrefs whichever code changed it.
		if (PlayerPrefs.GetInt ("isSound") == 1)
		{
			audSound.GetComponent<AudioSource>().enabled=true;
		}
		else 
		{
			audSound.GetComponent<AudioSource>().enabled=false;
		}

		if (PlayerPrefs.GetInt ("isMusic") == 1)
		{
			audMusic.GetComponent<AudioSource>().enabled=true;
		}
		else 
		{
			audMusic.GetComponent<AudioSource>().enabled=false;
		}

		if (Input.GetKeyUp(KeyCode.Escape))
		{
			back();
		}

		// GetKey repeats the wipe every frame while Delete is held; it also removes Once, so the
		// next Start treats the game as a first run.
		if (Input.GetKey(KeyCode.Delete))
		{
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
			Debug.Log("Playerprefs Deleted");
		}
		// A opens level selection; 1 and 2 start the first two levels.
		if (Input.GetKeyUp(KeyCode.A))
		{
			hudpanel.SetActive(false);	
			levelSelectionPanel.SetActive(true);	
		}

		if (Input.GetKeyUp(KeyCode.Alpha1))
		{
			Level01();
		}
		if (Input.GetKeyUp(KeyCode.Alpha2))
		{
			Level02();
		}

	}

	public void Quit()
	{
		audSound.GetComponent<AudioSource> ().Play ();
		
		quitPanel.SetActive (true);
		hudpanel.SetActive (false);
		isOnExit = true;

		ads_code.instance.ShowUnityFacebookAdmob ();

	}
	
	
	public void Yes()
	{
		
		Application.Quit();	
	}
	
	
	public void No()
	{
		audSound.GetComponent<AudioSource> ().Play ();
		hudpanel.SetActive (true);
		quitPanel.SetActive (false);
		
		
	}
	
	
	public void Sound()
	{
		audSound.GetComponent<AudioSource> ().Play ();
		
		// Only stored values 0 and 1 toggle; any other value leaves the setting and the icons
		// unchanged.
		if (PlayerPrefs.GetInt("isSound") ==0)
		{
			PlayerPrefs.SetInt("isSound", 1);
			Soundon.SetActive(true);
			Soundoff.SetActive(false);
			audSound.GetComponent<AudioSource>().enabled=true;
		}
		else if(PlayerPrefs.GetInt("isSound") ==1)
		{
			PlayerPrefs.SetInt("isSound", 0);
			Soundon.SetActive(false);
			Soundoff.SetActive(true);
			audSound.GetComponent<AudioSource>().enabled=false;
		}
	}
	
	public void Music() 
	{
		audSound.GetComponent<AudioSource> ().Play ();
		// isMusic flips on every call, independent of the stored value that drives the icons and
		// the source.
		isMusic = !isMusic;
		
		if (PlayerPrefs.GetInt ("isMusic") == 0) 
		{
			PlayerPrefs.SetInt ("isMusic", 1);
			musicOn.SetActive(true);
			musicOff.SetActive(false);
			audMusic.GetComponent<AudioSource>().enabled=true;
		} 
		else if ( PlayerPrefs.GetInt ("isMusic") == 1) 
		{
			PlayerPrefs.SetInt ("isMusic", 0);
			musicOn.SetActive(false);
			musicOff.SetActive(true);
			audMusic.GetComponent<AudioSource>().enabled=false;
		}
	}
	
	public bool once = false;
	public void Play()
	{
		audSound.GetComponent<AudioSource> ().Play ();
	levelsLoadingPanel.SetActive(true);
		hudpanel.SetActive (false);

	}

	/// <summary>
	/// Each LevelNN stores build index NN+1 (Level01 loads 2, Level20 loads 21), starts LoadScene
	/// after one second and requests an ad at once.
	/// </summary>
	public void Level01()
	{
		
		audSound.GetComponent<AudioSource> ().Play ();
		sceneToLoad = 2;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	/// <summary>
	/// Panels are checked in a fixed order (level selection, then HUD, then options), and only the
	/// first active one is handled; if none is active, only the click plays.
	/// </summary>
	public void back()
	{
		audSound.GetComponent<AudioSource> ().Play ();
		if (levelSelectionPanel.activeSelf) 
		{
			hudpanel.SetActive (true);
			levelSelectionPanel.SetActive (false);	
		}
		
		else if (hudpanel.activeSelf) 
		{
			quitPanel.SetActive(true);
			hudpanel.SetActive(false);
			isOnExit = true;
		}
		
		else if(OptionsPanel.activeSelf) 
		{
			hudpanel.SetActive(true);
			OptionsPanel.SetActive(false);
		}
		
	}
	
	public void Options()
	{
		audSound.GetComponent<AudioSource> ().Play ();
		OptionsPanel.SetActive (true);
		hudpanel.SetActive (false);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	public void Level02()
	{
		
		audSound.GetComponent<AudioSource> ().Play ();
		sceneToLoad = 3;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	public void Level03()
	{
		
		audSound.GetComponent<AudioSource> ().Play ();
		sceneToLoad = 4;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	public void Level04()
	{
		
		audSound.GetComponent<AudioSource> ().Play ();
		sceneToLoad = 5;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	public void Level05()
	{
		
		audSound.GetComponent<AudioSource> ().Play ();
		sceneToLoad = 6;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	public void Level06()
	{
		
		audSound.GetComponent<AudioSource> ().Play ();
		sceneToLoad = 7;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	public void Level07()
	{
		
		audSound.GetComponent<AudioSource> ().Play ();
		sceneToLoad = 8;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	public void Level08()
	{
		
		audSound.GetComponent<AudioSource> ().Play ();
		sceneToLoad = 9;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	public void Level09()
	{
		
		audSound.GetComponent<AudioSource> ().Play ();
		sceneToLoad = 10;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	public void Level10()
	{
		
		audSound.GetComponent<AudioSource> ().Play ();
		sceneToLoad = 11;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	public void Level11()
	{
		
		audSound.GetComponent<AudioSource> ().Play ();
		
		sceneToLoad = 12;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	public void Level12()
	{
		audSound.GetComponent<AudioSource> ().Play ();
		
		sceneToLoad = 13;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	
	public void Level13()
	{
		
		audSound.GetComponent<AudioSource> ().Play ();
		sceneToLoad = 14;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	
	
	public void Level14()
	{
		
		audSound.GetComponent<AudioSource> ().Play ();
		sceneToLoad = 15;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	public void Level15()
	{
		
		audSound.GetComponent<AudioSource> ().Play ();
		sceneToLoad = 16;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	public void Level16()
	{
		
		audSound.GetComponent<AudioSource> ().Play ();
		sceneToLoad = 17;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	
	public void Level17()
	{
		audSound.GetComponent<AudioSource> ().Play ();
		sceneToLoad = 18;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	public void Level18()
	{
		audSound.GetComponent<AudioSource> ().Play ();
		sceneToLoad = 19;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	public void Level19()
	{
		audSound.GetComponent<AudioSource> ().Play ();
		sceneToLoad = 20;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	public void Level20()
	{
		audSound.GetComponent<AudioSource> ().Play ();
		sceneToLoad = 21;
		Invoke ("LoadScene", 1f);
		ads_code.instance.ShowUnityFacebookAdmob ();
	}
	
	/// <summary>
	/// Start writes both keys before calling this, so on that path the icon branches run; a missing
	/// key would be written while the icons stay as they are in the scene.
	/// </summary>
	void musicBtnSet()
	{
		
		if (!PlayerPrefs.HasKey ("isSound")) 
		{
			PlayerPrefs.SetInt("isSound",1);
		} 
		
		else if (PlayerPrefs.GetInt ("isSound") == 1) 
		{
			Soundon.SetActive(true);
			Soundoff.SetActive(false);
		}
		
		else if (PlayerPrefs.GetInt ("isSound") == 0) 
		{
			Soundon.SetActive(false);
			Soundoff.SetActive(true);
		}
		
		
		if (!PlayerPrefs.HasKey ("isMusic")) 
		{
			
			PlayerPrefs.SetInt("isMusic",1);
		
		} 
		
		else if (PlayerPrefs.GetInt ("isMusic") == 1) 
		{
			musicOn.SetActive(true);
			musicOff.SetActive(false);
		} 
		
		else if (PlayerPrefs.GetInt ("isMusic") == 0)
		{
			musicOn.SetActive(false);
			musicOff.SetActive(true);
		}
		
	}
	public void Share()
	{
		SocialNetworks.ShareURL (gameName, gameLink);
	}

	public void MoreGames()
	{
		Application.OpenURL (Gjlink);
	}

	/// <summary>
	/// A build index, not a scene name, passed to Application.LoadLevel.
	/// </summary>
	public int sceneToLoad;
	void LoadScene()
    {
		loadingPanel.SetActive (true);
        if (loadingImage1.fillAmount < 1)
        {
			
			
            // At deltaTime/10 per frame the bar fills in about ten seconds; a 0.016 s frame adds
            // 0.0016.
            loadingImage1.fillAmount += Time.deltaTime / 10;
			// Later checks overwrite earlier text, so at 0.6 the second message shows and above
			// 0.7 the last one does.
			if(loadingImage1.fillAmount>0.3f)
			{
				loadingText1.text =  "Downloading Level & Environment";
			}
			if(loadingImage1.fillAmount>0.5f)
			{
				loadingText1.text =  "Downloading Weapons & Props";
			}
			if(loadingImage1.fillAmount>0.7f)
			{
				loadingText1.text =  "Almost done";
			}
        }
        else
        {
			// twice limits LoadLevel to one call, because Update can call this again in later
			// frames.
			if(!twice)
			{
            Debug.Log("Abcdefg");
            Application.LoadLevel(sceneToLoad);
			twice=true;
			}
        }

    }

	public Text loadingText;
	public Image loadingImage;

	public Text loadingText1;
	public Image loadingImage1;
	public bool twice;
	/// <summary>
	/// Fills in about one second, then swaps to the level selection panel.
	/// </summary>
	public void LevelsLoading()
	{
		
		
		if (loadingImage.fillAmount < 1) 
		{

			loadingImage.fillAmount +=Time.deltaTime;
			if(loadingImage.fillAmount>0.5f)
			{
				loadingText.text =  "Downloading new levels";
			}

		} else
		{
			// Deactivating levelsLoadingPanel stops Update from calling this again.
			levelsLoadingPanel.SetActive(false);
			levelSelectionPanel.SetActive(true);
			once=true;
		}
		
		
	}
}
