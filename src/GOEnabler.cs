/*
 * Draws an IMGUI button for each assigned GameObject that toggles whether it is active, labelled
 * with its array index.
 */
using UnityEngine;

public class GOEnabler : MonoBehaviour 
{

	public GameObject[] GO;

	void OnGUI()
	{
		if ( GO == null )
			return;

		int i = 0;
		
		GUILayout.Label(" ");
		foreach( GameObject go in GO )
		{
			if ( go != null )
			{
				if ( go.activeSelf == false )
				{
					if ( GUILayout.Button("Enable "+i+" ----------------------") )
					{
						go.SetActive(true);	
					}
				} else {
					if ( GUILayout.Button("Disable "+i+" ----------------------") )
					{
						go.SetActive(false);
					}
				}
			}
			// Counts null slots too, so each button's number matches the object's index in GO.
			i ++;
		}
	}	
}
