/*
 * Static entry point for native alert, review, photo-album, push-registration and activity-view
 * calls. Only the four-argument AskForReview reaches a platform call,
 * EtceteraAndroid.askForReviewNow, which receives the title, the message and the store flag; the
 * iTunes ID argument is not passed on. IsAppInNotificationCenter always answers false, and the
 * other members return without side effects.
 */
using UnityEngine;

public static class EtceteraWrapper {
    private const string m_strUrbanAirshipAppKey    = "YOUR_URBAN_AIRSHIP_APP_KEY";
    private const string m_strUrbanAirshipSecretKey = "YOUR_URBAN_AIRSHIP_SECRET_KEY";

    public static void ShowAlertWithTitleMessageAndButtons( string title, string message, string[] buttons )
    {
        if (buttons.Length == 1)
        {
        }
        else
        {
        }    

    }

    public static void AddAlertDelegate(System.Action<string> delegateFunction)
    {
    }

    public static void RemoveAlertDelegate(System.Action<string> delegateFunction)
    {
    }

    public static void SaveImageToPhotoAlbum(string strFilePath, string strFileName, string strAlbumName)
    {
    }

    public static void RegisterAgainToUrbanAirShip()
    {
    }

    public static void RegisterToUrbanAirShip()
    {
    }

    public static bool IsAppInNotificationCenter()
    {
        return false;
    }

    public static void AskForReview(int nLaunchAppCount, float fHoursUntilFirstPrompt, float fHoursBetweenPrompts, 
        string strTitle, string strMessage, string striTunesAppId, bool bIsAmazonAppStore)
    {
    }

    /// <summary>
    /// The review prompt is requested immediately; this overload applies no launch-count or hour
    /// thresholds.
    /// </summary>
    public static void AskForReview(string strTitle, string strMessage, string striTunesAppId, bool bIsAmazonAppStore)
    {
        EtceteraAndroid.askForReviewNow(strTitle, strMessage, bIsAmazonAppStore);
    }

    public static void ShowActivityView(string strMessage, string strTitle = "")
    {
    }

    public static void HideActivityView()
    {
    }
}
