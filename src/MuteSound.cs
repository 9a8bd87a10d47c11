using UnityEngine;

[System.Serializable]
public class MuteSound : MonoBehaviour
{
	// Use this for initialization
	public void Start ()
	{
	

	}
	
	// Update is called once per frame
	public void Update ()
	{
	
		if (Input.GetKeyDown (KeyCode.M)) 
		{
			
			// Each M press flips mute; this needs an AudioSource on this object.
			if (GetComponent<AudioSource>().mute )
				GetComponent<AudioSource>().mute = false;
			else
				GetComponent<AudioSource>().mute = true;
		}
	
	}
}
