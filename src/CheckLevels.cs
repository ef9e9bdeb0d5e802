/*
 * Unlocks level buttons from the saved UnlockedLevels count each time the scene starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckLevels : MonoBehaviour {

	public GameObject[] lockImage;
	public GameObject[] levelButtons;
	public static CheckLevels instance;
	void Start () {

		instance=this;

		CheckLevel();
	}
	
	// Update is called once per frame
	void Update () {
	
	}




	public void CheckLevel()
	{
		// A stored 3 unlocks indexes 0 to 2, so both arrays need at least that many entries.
		for(int i=0;i<(PlayerPrefs.GetInt("UnlockedLevels"));i++)
		{

			lockImage[i].SetActive(false);
			levelButtons[i].GetComponent<Button>().interactable=true;
		}
	}
}
