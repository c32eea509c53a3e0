/*
 * Wraps Unity PlayerPrefs with plain, Cloud and Secure accessors. The plain accessors call
 * PlayerPrefs directly, and each Cloud variant does exactly what its non-Cloud counterpart does.
 * The Secure accessors go through the nested SecurePrefs, which XORs both the key name and the
 * value with m_tByteKey and stores the result as a dash-separated hex string. SecurePrefs can also
 * move a value between its encrypted form and its plain form. The Range component at the end only
 * stores a minimum and a maximum float.
 */
using UnityEngine;
using System;
using System.Text;


#region SecurePrefs

/// <summary>
/// PlayerPrefsWrapper
/// </summary>
public static class PlayerPrefsWrapper
{
	#region Secure prefs
	/// <summary>
	/// Every secure value is stored as an encrypted string under an encrypted key, whatever its
	/// KeyType; the typed getters parse the decrypted text and fall back to the default when
	/// parsing fails.
	/// </summary>
	public static class SecurePrefs
	{
		/// <summary>
		/// The values 0, 1 and 2 index s_GetPrefs and s_SetPrefs, so reordering the members changes
		/// which delegate a type uses.
		/// </summary>
		public enum KeyType
		{
			Float,
			Int,
			String
		}

		private delegate object GetKeyDelegate( string name, string defaultValue );
		private delegate object SetKeyDelegate( string name, string value );
		/// <summary>
		/// Accessors for plain, unencrypted prefs, one per KeyType; only the two conversion methods
		/// below use them.
		/// </summary>
		static PlayerPrefsWrapper.SecurePrefs.GetKeyDelegate[] s_GetPrefs;
		static PlayerPrefsWrapper.SecurePrefs.SetKeyDelegate[] s_SetPrefs;
		static SecurePrefs()
		{
			s_GetPrefs = new PlayerPrefsWrapper.SecurePrefs.GetKeyDelegate[3];
			s_GetPrefs[ 2 ] = new PlayerPrefsWrapper.SecurePrefs.GetKeyDelegate( ( string name, string defaultValue ) =>
			{
				return PlayerPrefsWrapper.GetString( name, defaultValue );
			} );
			s_GetPrefs[ 1 ] = new PlayerPrefsWrapper.SecurePrefs.GetKeyDelegate( ( string name, string defaultValue ) =>
			{
				// An empty default selects the overload without one, because int.Parse on an empty
				// string would throw; that overload defaults to 0.
				return ( defaultValue != string.Empty ) ? PlayerPrefsWrapper.GetInt( name, int.Parse( defaultValue ) ) : PlayerPrefsWrapper.GetInt( name );
			} );
			s_GetPrefs[ 0 ] = new PlayerPrefsWrapper.SecurePrefs.GetKeyDelegate( ( string name, string defaultValue ) =>
			{
				return ( defaultValue != string.Empty ) ? PlayerPrefsWrapper.GetFloat( name, float.Parse( defaultValue ) ) : PlayerPrefsWrapper.GetFloat( name );
			} );
			// Each setter takes the value as text, parses it for numeric types, writes it
			// unencrypted and returns the typed value.
			s_SetPrefs = new PlayerPrefsWrapper.SecurePrefs.SetKeyDelegate[3];
			s_SetPrefs[ 2 ] = new PlayerPrefsWrapper.SecurePrefs.SetKeyDelegate( ( string name, string value ) =>
			{
				PlayerPrefsWrapper.SetString( name, value );
				return value;
			} );
			s_SetPrefs[ 1 ] = new PlayerPrefsWrapper.SecurePrefs.SetKeyDelegate( ( string name, string value ) =>
			{
				int intValue = int.Parse( value );
				PlayerPrefsWrapper.SetInt( name, intValue );
				return intValue;
			} );
			s_SetPrefs[ 0 ] = new PlayerPrefsWrapper.SecurePrefs.SetKeyDelegate( ( string name, string value ) =>
			{
				float floatValue = float.Parse( value );
				PlayerPrefsWrapper.SetFloat( name, float.Parse( value ) );
				return floatValue;
			} );
		}
		public static bool HasKey( string name )
		{
			// Checks only the encrypted key name; a plain key with the same name is not counted.
			return PlayerPrefsWrapper.HasKey( PlayerPrefsWrapper.Encrypt( name ) );
		}
		public static bool HasKey( string name, bool allowUncrypted )
		{
			string encryptedName = PlayerPrefsWrapper.Encrypt( name );
			if( PlayerPrefsWrapper.HasKey( encryptedName ) )
			{
				return true;
			}
			// With allowUncrypted, a plain key of the same name also counts.
			return allowUncrypted && PlayerPrefsWrapper.HasKey( name );
		}
		public static void DeleteKey( string name )
		{
			// Deletes both the encrypted entry and any plain entry of the same name.
			PlayerPrefsWrapper.SecurePrefs.DeleteKey( name, true );
		}
		public static void DeleteKey( string name, bool allowUncrypted )
		{
			string encryptedName = PlayerPrefsWrapper.Encrypt( name );
			if( PlayerPrefsWrapper.HasKey( encryptedName ) )
			{
				PlayerPrefsWrapper.DeleteKey( encryptedName );
			}
			// The plain entry is removed only when allowUncrypted is true;
			// FromEncryptedToUnencrypted passes false so that the plain copy it has just written
			// survives.
			if( allowUncrypted && PlayerPrefsWrapper.HasKey( name ) )
			{
				PlayerPrefsWrapper.DeleteKey( name );
			}
		}
		public static void SetInt( string name, int value )
		{
			PlayerPrefsWrapper.SecurePrefs.SetString( name, value.ToString(), PlayerPrefsWrapper.SecurePrefs.KeyType.Int );
		}
		public static int GetInt( string name, int defaultValue )
		{
			int result;
			try
			{
				// The try also covers decryption, so a value that cannot be decoded or decrypts to
				// non-numeric text logs an error and returns defaultValue. Example: a missing key
				// with default 5 reads back "5", which parses to 5.
				result = int.Parse( PlayerPrefsWrapper.SecurePrefs.GetString( name, defaultValue.ToString(), PlayerPrefsWrapper.SecurePrefs.KeyType.Int ) );
			}
			catch( System.Exception ex )
			{
				Debug.LogError( "PlayerPrefsWrapper -> nie udalo sie sparsowac klucza = " + name + "\n" + ex.Message );
				result = defaultValue;
			}
			return result;
		}
		public static void SetFloat( string name, float value )
		{
			PlayerPrefsWrapper.SecurePrefs.SetString( name, value.ToString(), PlayerPrefsWrapper.SecurePrefs.KeyType.Float );
		}
		public static float GetFloat( string name, float defaultValue )
		{
			float result;
			try
			{
				// Same fallback as GetInt; the float is stored and read as text.
				result = float.Parse( PlayerPrefsWrapper.SecurePrefs.GetString( name, defaultValue.ToString(), PlayerPrefsWrapper.SecurePrefs.KeyType.Float ) );
			}
			catch( System.Exception ex )
			{
				Debug.LogError( "PlayerPrefsWrapper -> nie udalo sie sparsowac klucza = " + name + "\n" + ex.Message );
				result = defaultValue;
			}
			return result;
		}
		public static void SetString( string name, string value )
		{
			PlayerPrefsWrapper.SecurePrefs.SetString( name, value, PlayerPrefsWrapper.SecurePrefs.KeyType.String );
		}
		public static string GetString( string name, string defaultValue )
		{
			return PlayerPrefsWrapper.SecurePrefs.GetString( name, defaultValue, PlayerPrefsWrapper.SecurePrefs.KeyType.String );
		}
		public static object FromEncryptedToUnencrypted( string name, PlayerPrefsWrapper.SecurePrefs.KeyType type )
		{
			object result = null;
			if( PlayerPrefsWrapper.SecurePrefs.HasKey( name ) )
			{
				// Reads the decrypted text and writes it back as a plain typed pref through
				// s_SetPrefs, then removes only the encrypted entry; returns the typed value, or
				// null if no encrypted key exists.
				string strEncrypted = PlayerPrefsWrapper.SecurePrefs.GetString( name, string.Empty, type );
				result = PlayerPrefsWrapper.SecurePrefs.s_SetPrefs[ ( int )type ]( name, strEncrypted );
				PlayerPrefsWrapper.SecurePrefs.DeleteKey( name, false );
			}
			return result;
		}
		public static object FromUnencrypredToEncrypted( string name, PlayerPrefsWrapper.SecurePrefs.KeyType type )
		{
			object result = null;
			if( PlayerPrefsWrapper.HasKey( name ) )
			{
				// An empty default makes the getter use the wrapper's zero or empty default; the
				// plain entry is deleted before the value is stored encrypted under the same name.
				result = PlayerPrefsWrapper.SecurePrefs.s_GetPrefs[ ( int )type ]( name, string.Empty );
				PlayerPrefsWrapper.DeleteKey( name );
				PlayerPrefsWrapper.SecurePrefs.SetString( name, result.ToString(), type );
			}
			return result;
		}
		private static void SetString( string name, string value, PlayerPrefsWrapper.SecurePrefs.KeyType type )
		{
			// Both the name and the value are encrypted, so the stored key differs from name, and
			// every lookup must encrypt name the same way.
			string encryptedName = PlayerPrefsWrapper.Encrypt( name );
			string encryptedValue = PlayerPrefsWrapper.Encrypt( value );
			PlayerPrefsWrapper.SetString( encryptedName, encryptedValue );
		}
		private static string GetString( string name, string defaultValue, PlayerPrefsWrapper.SecurePrefs.KeyType type )
		{
			string encryptedName = PlayerPrefsWrapper.Encrypt( name );
			string result;
			// A missing encrypted key returns defaultValue as it is, without decrypting it.
			if( PlayerPrefsWrapper.HasKey( encryptedName ) )
			{
				string strEncrypted = PlayerPrefsWrapper.GetString( encryptedName, string.Empty );
				result = PlayerPrefsWrapper.Decrypt( strEncrypted );
			}
			else
			{
				result = defaultValue;
			}
			return result;
		}
	}
    #endregion

    /// <summary>
    /// Repeating XOR key that Encrypt and Decrypt both use; secure entries saved with a different
    /// key no longer match on lookup.
    /// </summary>
    private static byte[] m_tByteKey = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06 };

	/// <summary>
	/// Returns nDefaultValue instead of throwing when strValue is null or is not an integer.
	/// </summary>
	public static int ParseInt(string strValue, int nDefaultValue)
	{
		int nValueChecked = 0;
		if( int.TryParse( strValue, out nValueChecked ) )
		{
			return nValueChecked;
		}
		return nDefaultValue;
	}

	public static float ParseFloat( string strValue, float fDefaultValue )
	{
		float fValueChecked = 0f;
		if( float.TryParse( strValue, out fValueChecked ) )
		{
			return fValueChecked;
		}
		return fDefaultValue;
	}

	public static bool HasKey( string strKey )
	{
		return PlayerPrefs.HasKey( strKey );
	}

	public static bool HasKeySecure( string strKey )
	{
		return SecurePrefs.HasKey( strKey );
	}

	public static void DeleteKey( string strKey )
	{		
		PlayerPrefs.DeleteKey( strKey );
	}

	public static void DeleteKeySecure( string strKey )
	{
		SecurePrefs.DeleteKey( strKey );
	}

    public static void DeleteKeySecureCloud( string strKey )
    {
		SecurePrefs.DeleteKey( strKey );
    }

	public static void LoadRepository( string repository_name )
	{
	}

	public static void SaveRepository( string repository_name )
	{	
	}

	public static void SaveRepositoryCloud( string repository_name )
	{
	}

	public static void DeleteRepository( string repository_name )
	{
		// Removes a single plain PlayerPrefs entry named after the repository, if that entry is
		// present.
		if( PlayerPrefs.HasKey( repository_name ) )
		{
			PlayerPrefs.DeleteKey( repository_name );
		}
	}


	public static void SetInt( string strKey, int nValue )
	{	
		PlayerPrefs.SetInt( strKey, nValue );
	}

	/// <summary>
	/// Same as SetInt: the Cloud methods in this class write to local PlayerPrefs.
	/// </summary>
	public static void SetIntCloud(string strKey, int nValue)
	{
		PlayerPrefs.SetInt( strKey, nValue );
	}		

    public static void SetIntSecure(string strKey, int nValue)
    {
        SecurePrefs.SetInt( strKey, nValue );
    }

    public static void SetIntSecureCloud(string strKey, int nValue)
    {        
		SecurePrefs.SetInt( strKey, nValue );
	}

	public static int GetInt( string strKey, int nDefaultValue = 0 )
	{
		return PlayerPrefs.GetInt( strKey, nDefaultValue );
	}

	public static int GetIntCloud(string strKey, int nDefaultValue = 0)
	{
		return PlayerPrefs.GetInt( strKey, nDefaultValue );
	}

	public static int GetIntSecure(string strKey, int nDefaultValue = 0)
	{
		return SecurePrefs.GetInt( strKey, nDefaultValue );
	}

    public static int GetIntSecureCloud(string strKey, int nDefaultValue = 0)
    {
		return SecurePrefs.GetInt( strKey, nDefaultValue );
	}

	public static void SetFloat( string strKey, float fValue )
	{	
		PlayerPrefs.SetFloat( strKey, fValue );
	}

	public static void SetFloatCloud( string strKey, float fValue )
	{
		PlayerPrefs.SetFloat( strKey, fValue );
	}

    public static void SetFloatSecure( string strKey, float fValue )
    {
        SecurePrefs.SetFloat( strKey, fValue );
    }

    public static void SetFloatSecureCloud( string strKey, float fValue )
    {
		SecurePrefs.SetFloat( strKey, fValue );
	}

	public static float GetFloat( string strKey, float fDefaultValue = 0.0f )
	{
		return PlayerPrefs.GetFloat( strKey, fDefaultValue );
	}

	public static float GetFloatCloud( string strKey, float fDefaultValue = 0.0f )
	{
		return PlayerPrefs.GetFloat( strKey, fDefaultValue );
	}

	public static float GetFloatSecure( string strKey, float fDefaultValue = 0.0f )
	{
		return SecurePrefs.GetFloat( strKey, fDefaultValue );
	}

    public static float GetFloatSecureCloud( string strKey, float fDefaultValue = 0.0f )
    {
		return SecurePrefs.GetFloat( strKey, fDefaultValue );
    }

	public static void SetString( string strKey, string strValue )
	{	
		PlayerPrefs.SetString( strKey, strValue );
	}

    public static void SetStringSecure( string strKey, string strValue )
    {
        SecurePrefs.SetString( strKey, strValue );
    }

    public static void SetStringSecureCloud( string strKey, string strValue )
    {
		SecurePrefs.SetString( strKey, strValue );
	}

	public static string GetString( string strKey, string strDefaultValue = "" )
	{
		return PlayerPrefs.GetString( strKey, strDefaultValue );
	}

	public static string GetStringCloud( string strKey, string strDefaultValue = "" )
	{
		return PlayerPrefs.GetString( strKey, strDefaultValue );
	}

	public static string GetStringSecure( string strKey, string strDefaultValue = "" )
	{
		return SecurePrefs.GetString( strKey, strDefaultValue );
	}

    public static string GetStringSecureCloud( string strKey, string strDefaultValue = "" )
    {
		return SecurePrefs.GetString( strKey, strDefaultValue );
    }

    #region Encryption

    public static string Encrypt( string strDecrypted )
    {
        // Empty input gives empty output; otherwise the UTF-16 bytes are XORed and written as hex
        // pairs joined by dashes. Example: a one-character string gives 2 bytes and a 5-character
        // result of the form hh-hh.
        if( strDecrypted != string.Empty )
        {
            byte[] byData = Encoding.Unicode.GetBytes( strDecrypted );            
            EncryptDecrypt( byData, m_tByteKey );
            return BitConverter.ToString( byData );               
        }
        
        return string.Empty;
    }

    public static string Decrypt( string strEncrypted )
    {
        if( strEncrypted != string.Empty )
        {
            // Each byte takes two hex digits plus a dash, except the last byte, so a string of
            // length L holds (L + 1) / 3 bytes: for hh-hh, (5 + 1) / 3 = 2, read at offsets 0 and
            // 3.
            int numOfBytes = ( strEncrypted.Length + 1 ) / 3;
            byte[] encryptedData = new byte[numOfBytes];

            for( int i = 0; i < numOfBytes; i++ )
            {
                encryptedData[i] = Convert.ToByte( strEncrypted.Substring( 3 * i, 2 ), 16 );
            }            
            
            EncryptDecrypt( encryptedData, m_tByteKey );
            // XOR with the same key restores the original bytes, which are decoded as UTF-16 to
            // match Encrypt.
            return Encoding.Unicode.GetString( encryptedData );            
        }
        
        return string.Empty;
    }

    /// <summary>
    /// Works in place on data: byte i is XORed with key[i % key.Length]. Running it twice with the
    /// same key gives back the input, which is why one method serves both directions.
    /// </summary>
    public static void EncryptDecrypt( byte[] data, byte[] key )
    {
        //prevent nulls
        if( data == null )
        {
            throw new System.ArgumentNullException( "data" );
        }
        if( key == null )
        {
            throw new System.ArgumentNullException( "key" );
        }
        if( key.Length == 0 )
        {
            throw new System.ArgumentOutOfRangeException( "key cannot be empty" );
        }

        //tmp klucz obliczeniowy
        int nKeyIndex = 0;
        for( int i = 0; i < data.Length; i++ )
        {
            data[ i ] = ( byte )( data[ i ] ^ key[ nKeyIndex ] );
            ++nKeyIndex;

            if ( nKeyIndex >= key.Length )            
            {
                nKeyIndex = 0;
            }
        }
    }
    #endregion
}
#endregion

/// <summary>
/// Component that only stores MinValue and MaxValue; its Start and Update are empty.
/// </summary>
[Serializable]
public class Range : MonoBehaviour
{
    public float MinValue = 0.0f;
    public float MaxValue = 0.0f;
	
	void Start()
	{
	}

    void Update()
    {		
    }
}
