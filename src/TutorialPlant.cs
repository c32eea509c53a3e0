/*
 * Completes the plant tutorial step on purchase, playing the animation and setting standby text 9,
 * without granting points.
 */
using UnityEngine;

public class TutorialPlant : MonoBehaviour {

    public void OnShopEventBuy() {
        PlayerPrefs.SetInt("AkwariumSelected", 1);
        animation.Play();

        SaveGame.StandbyText = 9;
        Tutorial.instance.setTutorialStageDone(TutorialStages.eTutorialPlant);
    }

    public void OnWodaWlana() {
        
    }

}
