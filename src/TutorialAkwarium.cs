/*
 * Completes the aquarium tutorial step on purchase: marks the selection, grants one point, plays
 * the animation, sets standby text 4 and records the stage.
 */
using UnityEngine;

public class TutorialAkwarium : MonoBehaviour {

    public void OnShopEventBuy() {
        PlayerPrefs.SetInt("AkwariumSelected", 1);
        SaveGame.AddPoints(1);
        animation.Play();

        SaveGame.StandbyText = 4;        
        Tutorial.instance.setTutorialStageDone(TutorialStages.eTutorialAkwarium);
    }

    public void OnWodaWlana() {
        
    }
}
