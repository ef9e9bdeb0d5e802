/*
 * Shows and enables btn only while Unity Ads reports it is both initialized and ready; otherwise
 * it hides the button and calls Initialize again, every frame until then.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Advertisements;
public class checkFail : MonoBehaviour {

	public Button btn;
	void Start () {
		Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID");


	}

	// Update is called once per frame
	void Update () {

		if (Advertisement.IsReady () && Advertisement.isInitialized) {
			btn.interactable = true;
			btn.gameObject.SetActive (true);
		} else {
			btn.interactable = false;
			btn.gameObject.SetActive (false);
			Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID");
		}
}
}
