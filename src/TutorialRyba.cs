/*
 * Completes the fish tutorial step on purchase, granting one point with a popup, setting standby
 * text 2 and enabling the theme flag.
 */
using UnityEngine;

public class TutorialRyba : MonoBehaviour {

	public void OnShopEventBuy()
    {
        PlayerPrefs.SetInt("AkwariumSelected", 1);
        SaveGame.AddPoints(1);
        GameMenu.instance.ShowPointsPopup(1);

        SaveGame.StandbyText = 2;
        SaveGame.ThemeEnabled = 1;
        Tutorial.instance.setTutorialStageDone(TutorialStages.eTutorialRyba);
    }
}
