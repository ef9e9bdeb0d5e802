/*
 * Runs one level: Start applies the stored music and sound settings and resets shared state, and
 * Update watches the static ToKillEnemy and isplayerDead for the end of the level. Reaching
 * totalEnemy kills starts a coroutine that, after two seconds, saves progress, shows the complete
 * panel, freezes time and requests an ad. A player death shows the failed panel after one second.
 * The oncecomp and oncefail flags stop Update from starting a coroutine again each frame. The
 * button handlers play a click, restore timeScale and reload or switch scenes.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour {
	/// <summary>
	/// Shared static kill counter, compared with totalEnemy in Update and reset to 0 in Start, on
	/// completion, Restart and Next.
	/// </summary>
	public static int ToKillEnemy;
	public static bool isplayerDead;

	public int totalEnemy;
	public GameObject completePanel,failedPanel,pausePanel;
	/// <summary>
	/// Set when a panel coroutine starts, before its wait, so the frames during the wait do not
	/// start another one.
	/// </summary>
	bool oncecomp, oncefail;
	AudioSource[] audioSources;

	public GameObject BGMusic;
	RadarSystem  rSystem;
	public GameObject audSound;

	void Awake()
	{
	}
	void Start () {
		if (PlayerPrefs.GetInt("isMusic")==1) 
		{
			AudioListener.pause=false;
		}
		// Music is enabled unless isMusic is exactly 0; only the value 1 unpauses the listener.
		if (PlayerPrefs.GetInt("isMusic")==0) 
		{
			BGMusic.GetComponent<AudioSource>().enabled=false;
		}

		else
		{
			BGMusic.GetComponent<AudioSource>().enabled=true;
		}
		if (PlayerPrefs.GetInt("isSound") == 0)
		{
			
			audSound.GetComponent<AudioSource>().enabled=false;
		}
		else 
		{
			audSound.GetComponent<AudioSource>().enabled=true;
		}

		// With sound off, every AudioSource found in the scene is muted and BGMusic is disabled
		// too, so music is silent even when isMusic is 1.
		if (PlayerPrefs.GetInt("isSound") == 0) 
		{
			AudioSource[] audioSources = FindObjectsOfType<AudioSource>();
			
			for (int i = 0; i < audioSources.Length; i++) 
			{
				
				audioSources [i].mute = true;

			}
			
			BGMusic.GetComponent<AudioSource>().enabled=false;
			
		} 
		else 
		{
			AudioSource[] audioSources = FindObjectsOfType<AudioSource>();
			
			for (int i = 0; i < audioSources.Length; i++) 
			{
				
				audioSources [i].mute = false;
				
			}
			
		}
		rSystem = FindObjectOfType<RadarSystem>();
		// Static fields keep their values across scene loads, so they are reset here.
		Time.timeScale = 1;
		ToKillEnemy = 0;
		isplayerDead = false;
		oncecomp = oncefail= false;
	}
	
	// Update is called once per frame
	void Update () {
	
		// With totalEnemy at 0, the level counts as complete on the first frame.
		if (ToKillEnemy >= totalEnemy && !oncecomp) 
		{
			StartCoroutine(showCompletePanel());	
		}
		if (isplayerDead && !oncefail)
		{
			StartCoroutine( showFailedPanel ());
			
		}
		
	}


	public IEnumerator showCompletePanel()
	{
		rSystem.Show=false;
		oncecomp = true;
		// WaitForSeconds runs on scaled time, so a pause during the wait delays the panel.
		yield return new WaitForSeconds(2);
		CheckLevels ();
	if(PlayerPrefs.GetInt("isMusic")==1)
		{
			AudioListener.pause=true;
		}
		completePanel.SetActive (true);
		ToKillEnemy = 0;
		isplayerDead = false;
		Time.timeScale = 0;
		ShowAd ();
	}

	public IEnumerator showFailedPanel()
	{
		rSystem.Show=false;
		oncefail = true;
		yield return new WaitForSeconds(1);
		failedPanel.SetActive (true);
		Time.timeScale = 0;
		isplayerDead = false;
		// Cleared after isplayerDead is reset, so the failed panel shows again only on a new
		// death.
		oncefail = false;
		ShowAd ();
		
	}




	//Button handling

	public void Restart()
	{
		audSound.GetComponent<AudioSource>().Play();
		// Reloads the current build index, and the new scene's Start resets the static state
		// again.
		Application.LoadLevel(Application.loadedLevel);
		rSystem.Show=true;
		ToKillEnemy = 0;
		Time.timeScale = 1;
	}

	public void Menu()
	{
		audSound.GetComponent<AudioSource>().Play();
		Time.timeScale=1;
		AudioListener.pause=false;
		Application.LoadLevel ("Main");
	}

	public void Home()
	{
		audSound.GetComponent<AudioSource>().Play ();
		Time.timeScale=1;
		AudioListener.pause=false;
		Application.LoadLevel("Main");
	}

	public void Next()
	{

		audSound.GetComponent<AudioSource>().Play ();
		ToKillEnemy = 0;
		Time.timeScale=1;
		// Loads the next build index, so level scenes must sit in order in the build settings.
		Application.LoadLevel(Application.loadedLevel+1);
	}

	public void Pause()
	{
		// Only timeScale is frozen here; unlike completion, the AudioListener is not paused.
		Time.timeScale=0;
		audSound.GetComponent<AudioSource>().Play ();
		pausePanel.SetActive (true);
		rSystem.Show=false;
		ShowAd ();
	}

	public void Resume()
	{
		audSound.GetComponent<AudioSource>().Play ();
		rSystem.Show=true;
		pausePanel.SetActive (false);
		Time.timeScale = 1;
		if(PlayerPrefs.GetInt("isMusic")==1)
		{
		}
	}


	//Level Checker

	void CheckLevels()
	{
		// A scene named 01 to 19 writes its own number, then the larger of that and the earlier
		// value is kept. Finishing 05 with 7 stored leaves 7, and with 3 stored gives 5. Any other
		// scene name leaves the stored value unchanged.
		int unlocked = PlayerPrefs.GetInt("UnlockedLevels");
	
		
		if (Application.loadedLevelName == "01")
		{
			PlayerPrefs.SetInt("UnlockedLevels",1);
			

		}
		if (Application.loadedLevelName =="02") 
		{
			PlayerPrefs.SetInt("UnlockedLevels",2);

		}

		if (Application.loadedLevelName == "03") 
		{
			PlayerPrefs.SetInt("UnlockedLevels",3);

		}

		if (Application.loadedLevelName =="04") 
		{
			PlayerPrefs.SetInt("UnlockedLevels",4);

		}
		if (Application.loadedLevelName == "05") 
		{
			PlayerPrefs.SetInt("UnlockedLevels",5);

		}

		if (Application.loadedLevelName == "06") 
		{
			PlayerPrefs.SetInt("UnlockedLevels",6);

		}

		if (Application.loadedLevelName == "07") 
		{
			PlayerPrefs.SetInt("UnlockedLevels",7);

		}

		if (Application.loadedLevelName == "08") 
		{
			PlayerPrefs.SetInt("UnlockedLevels",8);

		}

		if (Application.loadedLevelName == "09") 
		{
			PlayerPrefs.SetInt("UnlockedLevels",9);

		}

		if (Application.loadedLevelName == "10") 
		{
			PlayerPrefs.SetInt("UnlockedLevels",10);

		}

		if (Application.loadedLevelName == "11") 
		{
			PlayerPrefs.SetInt("UnlockedLevels",11);

		}

		if (Application.loadedLevelName == "12") 
		{
			PlayerPrefs.SetInt("UnlockedLevels",12);

		}

		if (Application.loadedLevelName == "13") 
		{
			PlayerPrefs.SetInt("UnlockedLevels",13);

		}
	
		if (Application.loadedLevelName == "14") 
		{
			PlayerPrefs.SetInt("UnlockedLevels",14);

		}
		if (Application.loadedLevelName == "15") 
		{
			PlayerPrefs.SetInt("UnlockedLevels",15);

		}

		if (Application.loadedLevelName == "16") 
		{
			PlayerPrefs.SetInt("UnlockedLevels",16);

		}

		if (Application.loadedLevelName == "17") 
		{
			PlayerPrefs.SetInt("UnlockedLevels",17);

		}

		if (Application.loadedLevelName == "18") 
		{
			PlayerPrefs.SetInt("UnlockedLevels",18);

		}
		if (Application.loadedLevelName == "19") 
		{
			PlayerPrefs.SetInt("UnlockedLevels",19);

		}
		// Replaying an earlier level keeps the progress already earned.
		PlayerPrefs.SetInt("UnlockedLevels",Mathf.Max(unlocked,PlayerPrefs.GetInt("UnlockedLevels")));

	}


	#region AD's

	/// <summary>
	/// Both wrappers depend on ads_code.instance being non-null when they are called.
	/// </summary>
	public void showReward()
	{

		ads_code.instance.show_unity_rewarded ();
	}

	public void ShowAd()
	{

		ads_code.instance.ShowUnityFacebookAdmob ();
	}
		#endregion
	
}
