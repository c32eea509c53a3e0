/*
 * Caches the object's AudioSource in Awake and plays it whenever EvButtonDown is called; RekcjaNa
 * and ButtonID are stored for other code to read.
 */
using UnityEngine;

public class Button : MonoBehaviour
{
    public enum eReakcja
    {
        OnKeyUp,
        OnKeyDown
    }

    public eReakcja RekcjaNa;
    public Buttons ButtonID;

    AudioSource m_COAudio;

    void Awake()
    {
        m_COAudio = audio;
    }


    public void EvButtonDown()
    {
        if (m_COAudio)
            m_COAudio.Play();
    }

}
