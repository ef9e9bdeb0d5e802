/*
 * Draws a splash logo with OnGUI and fades its alpha through a small state machine. Update raises
 * alpha in FadeIn, waits in FadeWaiting and lowers alpha at double speed in FadeOut, while OnGUI
 * watches alpha cross 1 or 0 to change state and load levelToLoad. In LoadNextLevelThenFadeOut
 * mode this object and the main camera survive the load: the level loads as the fade-in ends, then
 * the logo fades out over it before both are destroyed. In FadeOutThenLoadNextLevel mode the level
 * loads after the fade-out.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour
{
	public enum SplashType {
		LoadNextLevelThenFadeOut,
		FadeOutThenLoadNextLevel
	}

	public enum LogoPositioning {
		Centered,
		Stretched
	}

	public int guiDepth = 0;
	public Texture2D splashLogo;
	public string levelToLoad = "MainMenuScene";
	public float fadeSpeed = 0.3f;
	public float waitTime = 0.5f;
	public bool waitForInput;
	public bool startAutomatically = true;
	private bool ready = false;

	public float timeFadingInFinished = 1;
	public float alpha = 0.5f;
	private FadeStatus status = FadeStatus.FadeIn;

	private enum FadeStatus {
		Paused,
		FadeIn,
		FadeWaiting,
		FadeOut
	}

	public SplashType splashType;
	private Camera oldCam;
	private GameObject oldCamGO;
	public LogoPositioning logoPositioning;
	private Rect splashLogoPos = new Rect();

	private bool loadingNextLevel = false;
	void Start()
	{
		if(startAutomatically)
			status = FadeStatus.FadeIn;
		else
			status = FadeStatus.Paused;
		
		oldCam = Camera.main;
		oldCamGO = Camera.main.gameObject;
		
		if (logoPositioning == LogoPositioning.Centered)
		{
			// A 512x256 logo on a 1920x1080 screen is drawn at x 704, y 412.
			splashLogoPos.x = (Screen.width * 0.5f) - (splashLogo.width * 0.5f);
			splashLogoPos.y = (Screen.height * 0.5f) - (splashLogo.height * 0.5f);
			splashLogoPos.width = splashLogo.width;
			splashLogoPos.height = splashLogo.height;
		}
		else
		{
			splashLogoPos.x = 0;
			splashLogoPos.y = 0;
			splashLogoPos.width = Screen.width;
			splashLogoPos.height = Screen.height;
		}

		if (splashType == SplashType.LoadNextLevelThenFadeOut) {
			DontDestroyOnLoad(this);
			DontDestroyOnLoad(Camera.main);
		}

		if (Application.levelCount <= 1 || levelToLoad == string.Empty) {
			Debug.LogWarning("Invalid levelToLoad value.");
		}
	}

	public void StartSplash()
	{
		status = FadeStatus.FadeIn;
	}

	/// <summary>
	/// With the defaults, alpha climbs from 0.5 at 0.3 per second and passes 1 after about 1.7 s;
	/// the fade-out at 0.6 per second takes about 1.7 s more. Paused changes nothing until
	/// StartSplash is called.
	/// </summary>
	void Update()
	{
		switch (status) {
		case FadeStatus.FadeIn:
			alpha += fadeSpeed * Time.deltaTime;
			break;
		case FadeStatus.FadeWaiting:
			if((!waitForInput && Time.time >= timeFadingInFinished + waitTime) || 
				(waitForInput && Input.anyKey)) {
				status = FadeStatus.FadeOut;
				ready = true;
			}
			break;
		case FadeStatus.FadeOut:

			alpha += -fadeSpeed * Time.deltaTime * 2;
			break;
		}
	}

	void OnGUI()
	{
		GUI.depth = guiDepth;


		if(splashLogo != null)
		{
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, Mathf.Clamp01(alpha));
			GUI.DrawTexture(splashLogoPos, splashLogo);

			if (alpha > 1) {
				status = FadeStatus.FadeWaiting;
				timeFadingInFinished = Time.time;
				alpha = 1;

				if (splashType == SplashType.LoadNextLevelThenFadeOut) {
					// Depth -1000 puts the old camera below the new scene's cameras, and the GUI
					// logo is still drawn on top.
					oldCam.depth = -1000;
					loadingNextLevel = true;
					if (Application.levelCount >= 1) {
						Application.LoadLevel(levelToLoad);
					}
				}
			}

			// Loads once when the fade-out ends; load-first mode has already loaded.
			if (ready && alpha < 0 && splashType == SplashType.FadeOutThenLoadNextLevel) {
				
				Application.LoadLevel(levelToLoad);
				ready = false;
			}


			if (alpha < 0)
			{
				if(splashType ==SplashType.FadeOutThenLoadNextLevel)
				{
					if (Application.levelCount >= 1) {
						Application.LoadLevel(levelToLoad);
					}
				}

				else
				{

					Destroy(oldCamGO);
					Destroy(this);
				}

			}
		}
	}
	/// <summary>
	/// In load-first mode, removes the kept camera's AudioListener and GUILayer so they do not
	/// duplicate the new scene's own.
	/// </summary>
	void OnLevelWasLoaded(int lvlIdx)
	{
		if (loadingNextLevel) {
			Destroy(oldCam.GetComponent<AudioListener>());
			Destroy(oldCam.GetComponent<GUILayer>());
		}
	}

	void OnDrawGizmos() {
		Gizmos.color = new Color(1f, 0.0f, 0.0f, 0.5F);
		Gizmos.DrawCube(transform.position, new Vector3(1f, 1f, 1f));
	}

}
