/*
 * Completes the gravel tutorial step on purchase, granting one point and setting standby text 5.
 */
using UnityEngine;

public class TutorialGravel : MonoBehaviour {

    public void OnShopEventBuy()
    {
        SaveGame.StandbyText = 5;
        SaveGame.AddPoints(1);

        Tutorial.instance.setTutorialStageDone(TutorialStages.eTutorialGravel);
    }

    public void OnWodaWlana() {
        
    }
}
