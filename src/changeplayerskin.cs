using UnityEngine;

[System.Serializable]
public class changeplayerskin : MonoBehaviour
{
	public Material mat1;
	public Material mat2;
    public int once;
	// Update is called once per frame
	public void Update ()
	{
		// Checked every frame until the root name contains a team tag, then never again.
		if (once == 0)
		{
            //If the root game object is named _team1, change the skin on the character to mat1
			if (gameObject.transform.root.name.IndexOf("_team1") > -1)
			{
				gameObject.GetComponent<Renderer>().material = mat1;
				once = 1;
			}
	
            //If the root game object is named _team2, change the skin on the character to mat2
			if (gameObject.transform.root.name.IndexOf("_team2") > -1)
			{
				// A root name containing both tags ends with mat2.
				gameObject.GetComponent<Renderer>().material = mat2;
				once = 1;
			}

		}

	}
}
