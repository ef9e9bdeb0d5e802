/*
 * Sets the object's active state from isshow on the first Update, then never again.
 */
using UnityEngine;

public class Activebutton : MonoBehaviour {

	public bool isshow=false;
	public bool once=false;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if(!once)
		{
			if(isshow)
			{
				gameObject.SetActive(true);
			}

			else
			{
				gameObject.SetActive(false);
			}

			once=true;
		}
	}
}
