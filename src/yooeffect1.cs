/*
 * Pulses noaddbtn, or this GameObject when none is assigned: all axes scale by 1 ± deltaTime/2 per
 * frame, the direction reverses when x reaches max or min, and disabling resets the scale to 1.
 */
using UnityEngine;

public class yooeffect1 : MonoBehaviour {
	public float max;
	public float min;
	public GameObject noaddbtn;
	public bool positive=true;





	void Start () 
	{

		if (!noaddbtn)
		{
			noaddbtn = gameObject;
		}
		
	}
	


	void Update () 
	{

		

		if (noaddbtn.transform.localScale.x >= max)
		{
			positive = false;
			
		} 
		
		else if (noaddbtn.transform.localScale.x <= min) 
		{
			positive = true;
		}
		
		if(positive)
		{
			
			noaddbtn.transform.localScale = noaddbtn.transform.localScale * (1+ Time.deltaTime/2);
			
		}
		
		else 
		{
			noaddbtn.transform.localScale = noaddbtn.transform.localScale * (1- Time.deltaTime/2);
		}
	}



	void OnDisable()
	{

		noaddbtn.transform.localScale = new Vector3 (1f, 1f, 1f);

	}
}
