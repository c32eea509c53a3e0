/*
 * Scene singleton found lazily: Instance caches the Platform that FindObjectOfType returns and
 * throws NullReferenceException if the scene has none. Awake resets FullVersion to false, and both
 * iPad checks return false.
 */
using System;
using UnityEngine;


#region Platform
/// <summary>
/// Singleton platformy
/// </summary>
public class Platform : MonoBehaviour
{
	[HideInInspector]
    public bool FullVersion = false;
	private static Platform instance;

	private void Awake()
	{
		FullVersion = false;

		if( FullVersion )
		{
			PlayerPrefs.SetInt( "Reklamy", 1 );
		}		
	}

	public static Platform Instance
	{
		get
		{
			if( instance == null )
			{
				instance = (Platform)FindObjectOfType( typeof( Platform ) );
                
                if( instance == null )
                {
                    throw new System.NullReferenceException( "Brak singletonu platformy!" );
                }
			}

			return instance;
		}
	}

    public static bool isIPAD()
    {
        return false;
    }

    public static bool isIPad2AndAbove()
    {
        return false;    
    }
}
#endregion
