/*
 * Empty component; its Start and Update methods do nothing.
 */
using UnityEngine;

public class NewsGenerator : MonoBehaviour 
{
	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}
}
