/*
 * Deactivates its GameObject once more than delay seconds have built up, then resets the count to
 * zero.
 */
using UnityEngine;


public class SGSDeactivateWithTime : MonoBehaviour {
	
	private float delayTime;
	public float delay = 1.0f; 
	
	void Update () 
	{
		delayTime += Time.deltaTime;

		if(delayTime > delay)
		{
			gameObject.SetActive(false);
			delayTime -= delayTime;
		}
	}
	
}
