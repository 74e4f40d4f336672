/*
 * Empty Unity component: its Start and Update hooks do no work.
 */
using UnityEngine;
using tk2dRuntime.TileMap;

public class AddLastOpponent : MonoBehaviour 
{
	void Start () 
	{
	    
	}

	void Update () 
	{

	}

    
}
