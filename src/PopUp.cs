/*
 * Pulses its own scale: each frame all axes are multiplied by 1 ± deltaTime/5, the direction
 * reverses when x reaches max or min, and disabling resets the scale to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUp : MonoBehaviour {
	public float max;
	public float min;
	GameObject noaddbtn;
	public bool positive=true;


	void Start () {
		noaddbtn = this.gameObject;
	
	}
	

	void Update () {
		if (noaddbtn.transform.localScale.x >= max) {
			positive = false;

		} else if (noaddbtn.transform.localScale.x <= min) {
			positive = true;
		}


		if(positive)
		{
			
			noaddbtn.transform.localScale = noaddbtn.transform.localScale * (1+ Time.deltaTime/5);
			
		}

		else {
			noaddbtn.transform.localScale = noaddbtn.transform.localScale * (1- Time.deltaTime/5);
		}

	}




	void OnDisable()
	{

		// noaddbtn is set only in Start, so it is null if the object is disabled before Start
		// runs.
		if (noaddbtn != null) {

			noaddbtn.transform.localScale = new Vector3 (1f, 1f, 1f);
		
		}

	}
}
