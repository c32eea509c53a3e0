/*
 * Static helpers fall into a few groups. Some do signed angles and easing math. Some look up scene
 * objects and throw when nothing is found. Some store and read dates in PlayerPrefs as en-US
 * strings. Others capture a camera to a texture and share it as a PNG through the native Android
 * intent, format scores, and compare MD5 digests. The date helpers are used as a set: SaveTime
 * writes the string that LoadTime, GetDate and GetPassedTimeSinceLastTime parse back. The image
 * path passes from ShareScreenshot to GetScreenShot, then to the texture overload of ShareImage,
 * which writes the file, then to the path overload, which records the path so EvShareCompleted can
 * delete it.
 */
using UnityEngine;
using System;
using System.IO;

public static class Util 
{
	public static float Angle(Vector3 from, Vector3 to)
	{
	    // The sign comes from the Y part of the cross product. For example, from (1,0,0) to
	    // (0,0,1) the cross product is (0,-1,0), so the result is -90.
	    return Vector3.Angle(to, from) * (Vector3.Cross(from, to).y < 0 ? -1 : 1);
	}

	public static bool Approximately(float a, float b, float epsilon)
	{
		// The test is strict, so a difference exactly equal to epsilon returns false.
		return Mathf.Abs(a - b) < epsilon;
	}

	public static float Lerp(float a, float b, float t)
	{
		// t is not clamped. With a=0, b=10 and t=2 the result is 20.
		return (1.0f - t) * a + b * t;
	}

	public static float Slerp(float a, float b, float t)
	{
		// Sine ease-out: t=0.5 gives t2≈0.707, so with a=0 and b=10 the result is about 7.07.
		// Mathf.Lerp clamps t2 to 0..1.
		float t2 = Mathf.Sin(t * Mathf.PI * 0.5f);
		
		return Mathf.Lerp(a, b, t2);
	}
	
	
	
	public static GameObject Find(string name)
	{
		GameObject obj = GameObject.Find(name);
		// Throws rather than returning null, so callers never need a null check.
		if(obj == null)
		{
			throw new Exception("Brakuje obiektu: " + name);
		}
		return obj;
	}
	
	public static Component FindObjectOfType(Type type)
	{
		UnityEngine.Object obj = GameObject.FindObjectOfType(type);
		if(obj == null)
		{
			throw new MissingComponentException("Brakuje obiektu o typie " + type.Name);
		}
		return (Component)obj;
	}
	
	public static GameObject FindGameObjectWithTag(string tag)
	{
		GameObject obj = GameObject.FindWithTag(tag);
		if(obj == null)
		{
			throw new MissingComponentException("Brakuje obiektu o tagu " + tag);
		}
		return obj;
	}
	
	/// <summary>
	/// GameObject.Find returns only active objects. If no object is found, the call does nothing.
	/// </summary>
	public static void EnableGameObject(string name, bool enable = true)
	{
		GameObject obj = GameObject.Find(name);
		if(obj)
			obj.SetActive(enable);
	}
	
	
	
	public static TimeSpan GetPassedTimeSinceLastTime(string strTimeID)
	{
		System.Globalization.CultureInfo cultures = new System.Globalization.CultureInfo("en-US");

		// A missing key defaults to the current time, which gives a span of about zero. A string
		// that fails to parse is logged, and the method returns zero.
		string strTime = PlayerPrefs.GetString(strTimeID, System.DateTime.Now.ToString(cultures.DateTimeFormat));
                DateTime cPrevDate;
		DateTime cCurrentDate;
                try
                {
                    cPrevDate = DateTime.Parse(strTime, cultures);
                    cCurrentDate = System.DateTime.Now;
                    return cCurrentDate.Subtract(cPrevDate);
                }
                catch (Exception exception)
                {
                    UnityEngine.Debug.LogWarning("Nie uda³o sie wczytywanie date wyjscia = " + exception.Message);
                }
		
		return new System.TimeSpan(0, 0, 0);
	}
	
	public static TimeSpan GetPassedTime(DateTime prevDate, DateTime nextDate)
	{
		return nextDate.Subtract(prevDate);
	}
	
	public static DateTime GetDate(string strTimeID)
	{
        System.Globalization.CultureInfo cultures = new System.Globalization.CultureInfo("en-US");
        try
        {
            // A missing key yields an empty string, which DateTime.Parse rejects. That case is
            // logged, and the current time is returned.
            return DateTime.Parse(PlayerPrefs.GetString(strTimeID, string.Empty), cultures);
        }
        catch (Exception exception)
        {
            UnityEngine.Debug.LogWarning("Nie uda³o sie wczytywanie daty = " + strTimeID + " -> " + exception.Message);
        }
        return System.DateTime.Now;
    }

	
	public static void SaveTime(string strTimeID, DateTime cDate)
	{
		System.Globalization.CultureInfo cultures = new System.Globalization.CultureInfo("en-US");

		// Writes the en-US format that the date readers in this class parse back.
		PlayerPrefs.SetString(strTimeID, cDate.ToString(cultures.DateTimeFormat));
	}
	
	public static DateTime LoadTime(string strTimeID)
	{
		System.Globalization.CultureInfo cultures = new System.Globalization.CultureInfo("en-US");

		// A missing key yields the current time. A string that fails to parse is logged, and the
		// current time is returned.
		string strTime = PlayerPrefs.GetString(strTimeID, System.DateTime.Now.ToString(cultures.DateTimeFormat));
        try
        {
            return DateTime.Parse(strTime, cultures);
        }
        catch (Exception exception)
        {
            UnityEngine.Debug.LogWarning("Nie uda³o sie wczytywanie date wyjscia = " + exception.Message);
        }
        return System.DateTime.Now;
    }



	public static Texture2D GetScreenShot(Camera coCamera, int nWidth, int nHeight, int nDepthBuffer)
	{
		RenderTexture rtTexture2D = RenderTexture.GetTemporary(nWidth, nHeight, nDepthBuffer);

		// ReadPixels copies from RenderTexture.active, so the target has to be active before the
		// read.
		RenderTexture.active = rtTexture2D;
		coCamera.targetTexture = rtTexture2D; 

		if(nWidth != Screen.width || nHeight != Screen.height)
		{
			// Recomputes the camera's aspect from the target's size when it differs from the
			// screen.
			coCamera.ResetAspect();
		}

		coCamera.Render();
		
		
		Texture2D coTexture2D = new Texture2D(rtTexture2D.width, rtTexture2D.height, TextureFormat.ARGB32, false);
		coTexture2D.ReadPixels(new Rect(0, 0, rtTexture2D.width, rtTexture2D.height), 0, 0);
		
		// Restores screen rendering and returns the temporary texture to its pool. The copied
		// Texture2D is independent of it.
		coCamera.targetTexture = null;
		RenderTexture.active = null;
		RenderTexture.ReleaseTemporary(rtTexture2D);
		

		return coTexture2D;
	}
	
	public static void OpenFacebookPage(string strFacebookHttp, string strFacebookLink)
	{
		float time = Time.timeSinceLevelLoad;
		Application.OpenURL(strFacebookLink);
		
		if(Time.timeSinceLevelLoad - time <= 1)
		{
			Application.OpenURL(strFacebookHttp);
		}
	}
	
	
    public static bool IsMinOSVersion(float fMinOSVersion)
    {
        // Returns false for every input.
        return false;
    }

	public static void ShareImage(string strFileName, Texture2D coTexture2D, string strAlbumName, string strTitle, string strSubject, string strText, Action actionCanceled, Action<string> actionCompleted)
	{
	    try
	    {
	        // The PNG is written to persistentDataPath, replacing any file with the same name, and
	        // then shared by path. Any failure is logged and shown in an alert.
	        byte[] tImgEncoded = coTexture2D.EncodeToPNG();
	        string strPath = Application.persistentDataPath + "/" + strFileName;
            FileStream cFile = new FileStream(strPath, FileMode.Create, FileAccess.Write);
	        cFile.Write(tImgEncoded, 0, tImgEncoded.Length);
	        cFile.Close();

            ShareImage(strPath, strAlbumName,strTitle, strSubject, strText, actionCanceled, actionCompleted);
	    }
	    catch (Exception exception)
	    {
            Debug.LogError(exception);
            EtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new string[] { "OK" });
        }
	}

    public static void ShareScreenshot(string strFileName, string strAlbumName,string strTitle, string strSubject, string strText, Action actionCanceled = null, Action<string> actionCompleted = null)
	{
	    try
	    {
            // The screen is rendered and written now, under persistentDataPath, so the share finds
            // the file.
            ShareImage(strFileName, GetScreenShot(Camera.main, Screen.width, Screen.height, 24), strAlbumName, strTitle, strSubject, strText, actionCanceled, actionCompleted);
        }
        catch (Exception exception)
        {
            Debug.LogError(exception);
            EtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new string[] { "OK" });
        }
    }

	public static void ShareImage(string strPath, string strAlbumName,string strTitle, string strSubject, string strText, Action actionCanceled = null, Action<string> actionCompleted = null)
	{
        try
        {
            // The path is stored so that EvShareCompleted can delete the file after sharing.
            PlayerPrefs.SetString("ShareImgPath", strPath);
            EtceteraAndroid.shareWithNativeShareIntent(strText, strSubject, strTitle, strPath);
        }
        catch (Exception exception)
        {
            Debug.LogError(exception);
            EtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new string[] { "OK" });
        }
    }

    private static void EvShareCanceled()
    {
        // Cancelling takes the completion path, so the shared file is deleted in both cases.
        EvShareCompleted("Canceled");
    }

    private static void EvShareCompleted(string strType)
    {
        string strPath = PlayerPrefs.GetString("ShareImgPath", string.Empty);
        // An empty string means no path was stored, so there is nothing to delete.
        if (strPath != string.Empty)
        {
            try
            {
                File.Delete(strPath);
            }
            catch(Exception exception)
            {
                UnityEngine.Debug.LogError("EvShareCompleted: Nie udalo sie usunac pliku " + strPath + "\n" + exception.Message);
            }
        }
    }

	public static string FormatScore(int nScore)
	{
		// Pads to nine digits, then inserts dots: 1234567 gives "001234567", then "001.234567",
		// then "001.234.567". Longer numbers keep the dots after the third and sixth characters.
		string strScore = nScore.ToString("D9");
		strScore = strScore.Insert(3, ".");
		strScore = strScore.Insert(7, ".");
		
		return strScore;
	}

    public static byte[] GetCRC(byte[] tData)
    {
        // Returns the 16-byte MD5 digest of the data.
        using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
        {
            return md5.ComputeHash(tData);
        }
    }

    public static bool CompareCRC(byte[] tData1, byte[] tData2)
    {
        // A null array on either side gives false, even when both are null. Otherwise the arrays
        // must have equal length and match byte by byte.
        if (tData1 == null || tData2 == null || tData1.Length != tData2.Length)
            return false;

        for(int i=0;i<tData1.Length;++i)
        {
            if (tData1[i] != tData2[i])
                return false;
        }

        return true;
    }
}
