/*
 * Opens the gameLinks entry at the index a UI button passes in.
 */
using UnityEngine;

public class InHouseAds : MonoBehaviour 
{
	public string[] gameLinks;

	public void OpenGame(int gameLink)
	{
		Application.OpenURL(gameLinks[gameLink]);
	}
}
