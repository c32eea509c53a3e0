/*
 * Plays or stops this object's AudioSource to match SaveGame.BubblesSound, both at start and
 * whenever the options page raises its bubbles-sound event.
 */
using UnityEngine;
using System;


public class Bubbles : MonoBehaviour {

    private AudioSource audio_component;

	// Use this for initialization
	void Awake () {
        OptionsPage.EventBtnBubblesSoundPressed += new Action(UpdateSoundONOFF);
	}

    void OnDestroy()
    {
        // Removing a new delegate for the same method detaches the one added in Awake.
        OptionsPage.EventBtnBubblesSoundPressed -= new Action(UpdateSoundONOFF);
    }

	void Start () 
    {
        this.audio_component = this.gameObject.GetComponent<AudioSource>();
        this.UpdateSoundONOFF();
	}
	
    void UpdateSoundONOFF()
    {
        if (SaveGame.BubblesSound == 0)
        {
            audio_component.Stop();
        }
        else
        {
            audio_component.Play();
        }
        
    }
}
