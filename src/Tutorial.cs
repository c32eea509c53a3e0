/*
 * Runs a 20-step first-run tutorial whose step number is SaveGame.CurrentStage, so progress
 * survives restarts. Update calls one stage handler per frame, and each handler is a small state
 * machine over ministage that sets the localized text, shows or fades UI elements and, for some
 * stages, calls NextStage itself. Stages ending on a menu button wait for setTutorialStageDone to
 * advance them. Stage 20 calls EndTutorial, which sets stage 21, shows the exit buttons and raises
 * EventEndTutorial, after which isTutorial returns false.
 */
using UnityEngine;
using System;

/// <summary>
/// Steps reported to setTutorialStageDone; each matches exactly one stage number there.
/// </summary>
public enum TutorialStages
{
    eTutorialAkwarium,
    eTutorialGravel,
    eTutorialRyba,
    eTutorialJedzenie,
    eTutorialPlant
}

/// <summary>
/// Sub-steps a stage handler walks through, at most one per frame; NextStage resets to start.
/// </summary>
public enum MiniStage
{
    start,
    task1,
    task2,
    end
}

public class Tutorial : MonoBehaviour
{
    public static event Action EventFishInAquarium;
    public static event Action EventEndTutorial;
    public static event Action EventEnterFishName;

    public static Tutorial instance;

    public TextMesh standbyText;								// text on start of game and "pl".
    public GameObjectAPI tekst;
    public GameObjectAPI button;
    public GameObjectAPI exclamation;
    public GameObjectAPI foodButton;
    public GameObject foodButtonSelected;
    public GameObjectAPI moveButton;
    public GameObject moveButtonSelected;
    public GameObject exitButtonShop;
    public bool exitButton;
    public GameObject ExitButton;

    public GameObjectAPI Logo;

    /// <summary>
    /// Localization keys indexed by the text ids passed in Update, 0 through 9, so at least ten
    /// entries are needed.
    /// </summary>
    public string[] TutorialTexts;

    public bool plantMoved;

    private FastGUITextureC exclamationAlpha;

    /// <summary>
    /// Not saved, so after a restart the saved stage replays from its start case.
    /// </summary>
    private MiniStage ministage;

    public int selectedButton;     // -1 jak żadna nie jest zaznaczona
// rozne
    private bool TutorialAkwarium;
    private bool TutorialGravel;
    private bool TutorialJedzenie;
    private bool TutorialPlant;
    private bool TutorialRyba;

    /// <summary>
    /// Finds the exclamation's FastGUITextureC by type name for the pulsing alpha in Update and
    /// subscribes to Shop.EventFoodBought, which OnDestroy removes.
    /// </summary>
    void Awake()
    {
        instance = this;
        exclamationAlpha = (FastGUITextureC)exclamation.gameObject.GetComponent("FastGUITextureC");
        ministage = MiniStage.start;
        selectedButton = -1;

        HideAll();

        Shop.EventFoodBought += EvFoodBought;
    }

    void OnDestroy()
    {
        Shop.EventFoodBought -= EvFoodBought;
    }

    void Update()
    {
        // In the full version, once the tutorial is over with 2 to 5 points, DropBox(1000) is
        // called on every frame the condition holds.
        if (Platform.Instance.FullVersion)
        {
            if (SaveGame.Points >= 2 && SaveGame.Points <= 5 && SaveGame.CurrentStage == 21)
            {
                Bonus.instance.DropBox(1000);
            }
        }

        // While the tutorial runs the exit buttons stay hidden, and the logo shows only for stages
        // 1 and 2.
        if (isTutorial())
        {
            exitButtonShop.SetActive(false);
            ExitButton.SetActive(false);

            if (SaveGame.CurrentStage <= 2)
                Logo.gameObject.SetActive(true);
            else
                Logo.gameObject.SetActive(false);

            // The stage number picks the handler and text id; the second argument is a fade delay
            // in seconds, or the wait time for stage 14. Stages 2, 4, 6, 10 and 16 advance only
            // through setTutorialStageDone.
            switch (SaveGame.CurrentStage)
            {
                case 1: Stage_TextFadeIn(0, 1f); break;
                case 2: Stage_MenuButtonFadeIn(0); break;
                case 3: Stage_TextFadeIn(1, 2.5f); break;
                case 4: Stage_MenuButtonFadeIn(1); break;
                case 5: Stage_TextFadeIn(2, 4f); break;
                case 6: Stage_MenuButtonFadeIn(2); break;
                case 7: Stage_TextFadeIn(3, 2.5f); break;
                case 8: Stage_WaitForClick(3); break;
                case 9: Stage_TextFadeIn(4, 4f); break;
                case 10: Stage_MenuButtonFadeIn(4); break;
                case 11: Stage_FoodButtonFadeIn(5, 1f); break;
                case 12: Stage_FoodButtonFadeOut(5); break;
                case 13: Stage_TextFadeIn(6, 0.5f); break;
                case 14: Stage_Wait(6, 2f); break;
                case 15: Stage_TextFadeIn(7, 1.5f); break;
                case 16: Stage_MenuButtonFadeIn(7); break;
                case 17: Stage_MoveButtonFadeIn(8, 1f); break;
                case 18: Stage_TextFadeIn(9, 2f); break;
                case 19: Stage_WaitForClick(9); break;
                case 20: EndTutorial(); break;
            }
        }

        // sin(t*3)/2+0.5 keeps the alpha between 0 and 1, pulsing once every 2π/3 ≈ 2.1 seconds.
        exclamationAlpha.UpdateColors(Mathf.Sin(Time.time * 3) / 2 + 0.5f);
    }

    /// <summary>
    /// Saves the incremented stage and restarts the sub-steps, so the next Update runs the new
    /// stage's start case.
    /// </summary>
    public void NextStage()
    {
        SaveGame.CurrentStage++;
        ministage = MiniStage.start;
    }

    /// <summary>
    /// Shows the text at once, then on the next frame fades in the button and exclamation. It
    /// selects button 0 for stages 2, 6 and 10, 1 for 4 and 2 for 16, and with no end case it stays
    /// put until setTutorialStageDone moves on.
    /// </summary>
    void Stage_MenuButtonFadeIn(int aTextId)
    {
        switch (ministage)
        {
            case MiniStage.start:
                standbyText.text = LocalizationManager.singleton.GetText(TutorialTexts[aTextId]);

                tekst.setAlpha(1f);
                button.hide();
                exclamation.hide();
                ministage = MiniStage.task1;
                if (SaveGame.CurrentStage == 2 || SaveGame.CurrentStage == 6 || SaveGame.CurrentStage == 10)
                    selectedButton = 0;
                if (SaveGame.CurrentStage == 4)
                    selectedButton = 1;
                if (SaveGame.CurrentStage == 16)
                    selectedButton = 2;

                break;
            case MiniStage.task1:
                ShowButton();
                ministage = MiniStage.end;
                break;
        }
    }

    /// <summary>
    /// Sets and hides the text, starts its fade-in after aTime seconds, waits until its alpha is
    /// exactly 1, then advances on the following frame; stage 1 shows text 0 after one second.
    /// </summary>
    void Stage_TextFadeIn(int aTextId, float aTime)
    {
        switch (ministage)
        {
            case MiniStage.start:
                standbyText.text = LocalizationManager.singleton.GetText(TutorialTexts[aTextId]);

                HideAll();
                moveButton.gameObject.SetActive(false);
                ministage = MiniStage.task1;
                break;
            case MiniStage.task1:
                tekst.startFadeInAfter(aTime);
                ministage = MiniStage.task2;
                break;
            case MiniStage.task2:
                if (tekst.alpha == 1f)
                    ministage = MiniStage.end;
                break;
            case MiniStage.end:
                NextStage();
                break;
        }
    }

    /// <summary>
    /// Advances after the left mouse button is released, and at text 3 (stage 8) raises
    /// EventEnterFishName; NextStage runs on the next frame without waiting for the fade-out.
    /// </summary>
    void Stage_WaitForClick(int aTextId)
    {
        switch (ministage)
        {
            case MiniStage.start:
                standbyText.text = LocalizationManager.singleton.GetText(TutorialTexts[aTextId]);

                tekst.setAlpha(1f);
                button.hide();
                exclamation.hide();
                moveButton.gameObject.SetActive(false);
                ministage = MiniStage.task1;
                break;
            case MiniStage.task1:
                if (Input.GetMouseButtonUp(0))
                {
                    tekst.startFadeOut();
                    ministage = MiniStage.end;
                    if (aTextId == 3 && EventEnterFishName != null)
                    {
                        EventEnterFishName();
                    }
                }
                break;
            case MiniStage.end:
                NextStage();
                break;
        }
    }

    /// <summary>
    /// Stage 11 hides everything, then fades in the food button and, after aTime, the text; it has
    /// no end case and does not call NextStage.
    /// </summary>
    void Stage_FoodButtonFadeIn(int aTextId, float aTime)
    {
        switch (ministage)
        {
            case MiniStage.start:
                standbyText.text = LocalizationManager.singleton.GetText(TutorialTexts[aTextId]);

                moveButton.gameObject.SetActive(false);
                foodButton.hide();
                tekst.hide();
                button.hide();
                exclamation.hide();
                ministage = MiniStage.task1;
                break;
            case MiniStage.task1:
                tekst.startFadeInAfter(aTime);
                ShowFoodButton();
                ministage = MiniStage.end;
                break;
        }
    }

    /// <summary>
    /// Starts fully visible, fades out the text and food button, and moves on once the text alpha
    /// reaches exactly 0.
    /// </summary>
    void Stage_FoodButtonFadeOut(int aTextId)
    {
        switch (ministage)
        {
            case MiniStage.start:
                standbyText.text = LocalizationManager.singleton.GetText(TutorialTexts[aTextId]);

                tekst.setAlpha(1f);
                foodButton.setAlpha(1f);
                foodButtonSelected.SetActive(false);
                button.hide();
                exclamation.hide();
                ministage = MiniStage.task1;
                break;
            case MiniStage.task1:
                FadeOutTextAndFoodButton();
                ministage = MiniStage.task2;
                break;
            case MiniStage.task2:
                if (tekst.alpha == 0f)
                    ministage = MiniStage.end;
                break;
            case MiniStage.end:
                NextStage();
                break;
        }
    }

    /// <summary>
    /// Schedules WaitOver by name after aTime seconds and sets end, which this switch ignores, so
    /// frames pass idle until the Invoke calls NextStage.
    /// </summary>
    void Stage_Wait(int aTextId, float aTime)
    {
        switch (ministage)
        {
            case MiniStage.start:
                standbyText.text = LocalizationManager.singleton.GetText(TutorialTexts[aTextId]);

                tekst.setAlpha(1f);
                button.hide();
                exclamation.hide();
                foodButton.gameObject.SetActive(false);
                foodButtonSelected.SetActive(false);
                ministage = MiniStage.task1;
                break;
            case MiniStage.task1:
                Wait(aTime);
                ministage = MiniStage.end;
                break;
        }
    }

    /// <summary>
    /// Stage 17 shows the move button at zero alpha and fades it and the text in after aTime;
    /// nothing here advances the stage.
    /// </summary>
    void Stage_MoveButtonFadeIn(int aTextId, float aTime)
    {
        switch (ministage)
        {
            case MiniStage.start:
                standbyText.text = LocalizationManager.singleton.GetText(TutorialTexts[aTextId]);

                HideAll();
                foodButton.gameObject.SetActive(false);
                foodButtonSelected.SetActive(false);
                moveButton.gameObject.SetActive(true);
                moveButton.setAlpha(0f);
                ministage = MiniStage.task1;
                break;
            case MiniStage.task1:
                tekst.startFadeInAfter(aTime);
                moveButton.startFadeInAfter(aTime);
                ministage = MiniStage.end;
                break;
        }
    }

    void ShowButton()
    {
        button.gameObject.SetActive(true);
        button.startFadeIn();
        exclamation.startFadeIn();
    }

    void ShowFoodButton()
    {
        foodButton.gameObject.SetActive(true);
        foodButton.startFadeIn();
    }

    /// <summary>
    /// Unlike the other Show methods, this also increments the saved stage directly, without
    /// resetting ministage.
    /// </summary>
    void ShowMoveButton()
    {
        moveButton.gameObject.SetActive(true);
        moveButton.startFadeIn();
        SaveGame.CurrentStage++;
    }

    void FadeOutTextAndFoodButton()
    {
        tekst.startFadeOut();
        foodButton.startFadeOut();
        foodButtonSelected.SetActive(false);
    }

    void Wait(float aTime)
    {
        Invoke("WaitOver", aTime);
    }

    void WaitOver()
    {
        NextStage();
    }

    /// <summary>
    /// Setting stage 21 makes isTutorial return false from then on; this is reached from stage 20,
    /// or from isTutorial when points already exist at stage 1.
    /// </summary>
    void EndTutorial()
    {
        exitButton = true;

        exitButtonShop.SetActive(true);
        ExitButton.SetActive(true);

        NewItemQueue.instance.clearItems();
        SaveGame.CurrentStage = 21;

        if (EventEndTutorial != null)
        {
            EventEndTutorial();
        }
    }

    void HideAll()
    {
        tekst.hide();
        button.hide();
        exclamation.hide();
    }

    /// <summary>
    /// A step advances the stage only at the stage that waits for it, and each flag lets it do so
    /// once per session; the flags are not saved.
    /// </summary>
    public void setTutorialStageDone(TutorialStages ts)
    {
        switch (ts)
        {
            case TutorialStages.eTutorialAkwarium:
                if (!TutorialAkwarium && SaveGame.CurrentStage == 2)
                {
                    TutorialAkwarium = true;
                    NextStage();
				}
                break;

            case TutorialStages.eTutorialGravel:
                if (!TutorialGravel && SaveGame.CurrentStage == 4)
                {
                    TutorialGravel = true;
                    NextStage();
                }
                break;

            // The food and plant steps each award one point, shown in a popup before it is added.
            case TutorialStages.eTutorialJedzenie:
                if(!TutorialJedzenie && SaveGame.CurrentStage == 10)
                {          
                 	TutorialJedzenie = true;
	                GameMenu.instance.ShowPointsPopup(1);
					SaveGame.AddPoints(1);
                     NextStage();
                }
                break;

            case TutorialStages.eTutorialPlant:
                if (!TutorialPlant && SaveGame.CurrentStage == 16)
                {
                    TutorialPlant = true;               
					GameMenu.instance.ShowPointsPopup(1);
					SaveGame.AddPoints(1);
                     NextStage();
                }
                break;

            case TutorialStages.eTutorialRyba:
                if (!TutorialRyba && SaveGame.CurrentStage == 6)
                {
                    TutorialRyba = true;
                    // The event is raised after NextStage, so listeners already see stage 7.
                    NextStage();
                    if (EventFishInAquarium != null)
                    {
                        EventFishInAquarium();
                    }
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Called every frame from Update. A player at stage 1 who already has points skips straight to
    /// the end; stages 2 to 20 count as tutorial, 21 and above do not.
    /// </summary>
    public bool isTutorial()
    {
        if (SaveGame.Points == 0 && SaveGame.CurrentStage == 1)
        {
            return true;
        }
        if (SaveGame.Points > 0 && SaveGame.CurrentStage == 1)
        {
            EndTutorial();
            return false;
        }
        if (SaveGame.CurrentStage > 1 && SaveGame.CurrentStage < 21)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The theme, FoodTutorial and StandbyText values are set at any stage, but the food step
    /// completes only at stage 10.
    /// </summary>
    void EvFoodBought(Item_Shop coItemShop)        // usuwa tutorial związany z jedzeniem jak coś zostało kupione
    {
        SaveGame.ThemeEnabled = 1;
        PlayerPrefs.SetInt("FoodTutorial", 1);
        SaveGame.StandbyText = 6;

        setTutorialStageDone(TutorialStages.eTutorialJedzenie);
    }
}
