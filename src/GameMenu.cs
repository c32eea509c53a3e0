/*
 * Runs the game's menu system, moving one GUI camera between pages laid out in the scene and
 * dispatching screen-button presses to a handler for the current menu state. Each frame, Update
 * pushes the shared Fade value into the fade materials, handles Escape per state, fires a one-time
 * welcome-back page, raycasts clicks onto Button components, reacts to SaveGame.StandbyText
 * requests, and drops an idle Panel to Standby after five seconds. A page change is split over
 * calls: SwithTo starts the "Fade In" animation and records TargetMenu, onWylotEnd moves the
 * camera and swaps glue updates, and onWlotEnd commits AktywneMenu and menu_state and clears the
 * flag that blocks clicks. Static events tell other systems about presses, feeding, options, news
 * and quitting. Screenshot sharing, fish renaming and the baby-mode unlock run alongside this
 * state machine.
 */
using System;
using System.Collections;
using UnityEngine;
//Game Menu Manager.cs - zarządca menu gry

public enum Buttons
{
    /// <summary>
    /// Members take consecutive integers from 0 in declaration order, so inserting or reordering
    /// one renumbers every member after it.
    /// </summary>
    OpenInventory = 0,
    MainPanel,
    PlantsCatergory,
    AnimalsCatergory,
    DecorsCatergory,
    FishesCatergory,
    ButtonBuy,
    News,
    Help,
    ThemesSelector,
    Options,
    Forum,
    OnlineHelp,
    SendEmail,
    Food,
    MoveItem,
    MakePhoto,
    ChangeName,
    OnlineLink,
    GameCenter,
    RestoreTransactions,
    CloseNews,
    NewsBtnMoreGames,
    NewsBtnSendFeedback,
    NewsBtnOption,
    SelectTheme,
    OrderApp,
    Credits,
    IAPMenu,
    BuyIAP,
    DemoBuyGame,
    DemoTrailer,
    DemoLater,
    MoreGames,
    EarnFreePoints,
    TellAFriend,
    Yes,
    No,
    Restart,
    News_Banner,
    BabymodeOnOf,
    KategoriaKamienie,
    KategoriaWraki,
    KategoriaRosliny,
    KategoriaRybie,
    KategoriaDriftwood,
    KategoriaZegary,
    KategoriaBackdrops,
    OptionClock,
    OptionSound,
    OpionBabyMode,
    OptionCamera,
    iCloud,
    GooglePlus
}

/// <summary>
/// The static instance points at the newest GameMenu, so other scripts can reach the menu without a
/// scene reference.
/// </summary>
public class GameMenu : MonoBehaviour
{
    // static events section
    public static event Action EventBannerCreated;
    public static event Action EventBannerDestroyed;
    public static event Action EventBtnBannerPressed;
    public static event Action EventBtnGameCenterPressed;
    public static event Action EventGameplayBtnDown;
    public static event Action EventBtnOptionsPressed;
    public static event Action EventBtnExitOptionsPressed;
    public static event Action EventBtnExitNewsPressed;
    public static event Action EventBtnRestoreTransactionsPressed; 
    public static event Action EventApplicationQuit;
    public static event Action<Buttons> EventBtnPressed;
    /// <summary>
    /// Raised with the new value of KarmienieMode whenever feeding is turned on or off, including
    /// when dropped food ends it.
    /// </summary>
    public static event Action<bool> EventFeedingEnabled;

    // non-static fields section
    public Material[] FadeMaterials;
    /// <summary>
    /// Alpha written into every fade material each frame by Update; it is public so animations can
    /// drive it.
    /// </summary>
    public float Fade;

    public GameObject GUICameraHandler;

    public Camera GUICamera;
    public Camera MainCamera;

    public static GameMenu instance;

    /// <summary>
    /// Chooses which Handle method gets a pressed button; it is set only in onWlotEnd from the
    /// arriving page's IdentyfikatorMenu, so during a transition it still names the old page.
    /// </summary>
    public MenuState menu_state;
    /// <summary>
    /// True from SwithTo until onWlotEnd and while a screenshot is being shared; mouse clicks are
    /// not dispatched to buttons while it is set.
    /// </summary>
    bool menu_is_being_switched;
    /// <summary>
    /// Makes the welcome-back check in Update run at most once per load of this object.
    /// </summary>
    bool rewelcome;

    public string MailTopic;
    public TextAsset MailText1;

    public MenuPage StandbyPage;
    public MenuPage LoadingPage;
    public MenuPage PanelPage;
    public MenuPage InventoryPage;
    public MenuPage ThemesPage;
    public MenuPage IAPPage;
    public MenuPage CreditsPage;
    public MenuPage IDNewsPage;
    public MenuPage OptionsPage;
    public MenuPage HelpPage;
    public MenuPage PhotoShootPage;
    public MenuPage BuyPointsPage;
    public MenuPage ExitPage;

    /// <summary>
    /// The page currently shown; SwithTo broadcasts "onWylot" on it, so it must already be set
    /// before the first SwithTo call.
    /// </summary>
    public MenuPage AktywneMenu;

    /// <summary>
    /// Page to go back to when the exit page is left with No or Escape.
    /// </summary>
    public MenuPage PrevAktywneMenu;

    /// <summary>
    /// Page a transition is heading to; onWylotEnd moves the camera to it and onWlotEnd makes it
    /// AktywneMenu.
    /// </summary>
    MenuPage TargetMenu;

    /// <summary>
    /// Time.time of the last page switch or mode toggle; the Panel idle timeout counts five seconds
    /// from it.
    /// </summary>
    float menu_switch_time;

    public bool MoveItemsMode;
    public bool KarmienieMode;

    public bool MenuMode;
    public bool NewItemMode;

    public GameObject foodButtonSelected;
    public GameObject moveButtonSelected;

    public GameObjectAPI foodbutton;
    public GameObjectAPI movebutton;
    public GameObjectAPI button;
    
    /// <summary>
    /// SaveGame.StandbyText captured when the exit page opens, written back if the player chooses
    /// No.
    /// </summary>
    public int standbyText;

    public GameObject PopupHook;
    public GameObject PopupPrefab;

    public GameObject _AdMobAdapter;

    /// <summary>
    /// Set while the baby-mode dialog is visible; it stops the idle timeout from leaving Panel.
    /// </summary>
    private bool m_bLockGUICamera = false;
    /// <summary>
    /// Set when the baby-mode slider is unlocked and read when the dialog hides to decide whether
    /// baby mode is turned off.
    /// </summary>
    private bool m_bBabyModeUnlocked = false;

    /// <summary>
    /// Body text attached to every shared screenshot.
    /// </summary>
    private const string textToSend = "My fish wanted to say hi! Check this cool app #iQuarium . If you want to have your own: http://bit.ly/iQuariumHD";

    public TouchScreenKeyboard keyboard;

    /// <summary>
    /// Runs before Start: resets the quit flag, registers the singleton and subscribes to other
    /// systems' events.
    /// </summary>
    private void Awake()
    {
        // Cleared on every load so a leftover 1 does not make LoadQuariumLevel quit instead of
        // loading the level.
        PlayerPrefs.SetInt("QuitLevel", 0);

        // A second manager only logs an error; it still replaces the instance, so the last one
        // created wins.
        if (instance != null)
        {
            Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
        }
        instance = this;
        menu_is_being_switched = false;
        rewelcome = false;

        SaveGame.GUIClock = 0;

        // Each subscription here has a matching removal in OnDestroy; without it the static events
        // would keep calling methods on a destroyed object.
        Tutorial.EventEnterFishName += EvTutorialEnterFishName;
        Tutorial.EventEndTutorial += EvEndTutorial;
        Store.EventItemBought += EvItemBought;
        FoodManager.EventFoodDropped += EvFoodDropped;
        DialogBabyModeOnOf.EventSliderUnlocked += EvSliderBabyModeUnlocked;
        DialogBabyModeOnOf.EventDialogVisible += EvBabyModeDialogVisible;
    }

    private void OnDestroy()
    {
        Tutorial.EventEnterFishName -= EvTutorialEnterFishName;
        Tutorial.EventEndTutorial -= EvEndTutorial;
        Store.EventItemBought -= EvItemBought;
        FoodManager.EventFoodDropped -= EvFoodDropped;
        DialogBabyModeOnOf.EventSliderUnlocked -= EvSliderBabyModeUnlocked;
        DialogBabyModeOnOf.EventDialogVisible -= EvBabyModeDialogVisible;
    }

    /// <summary>
    /// Chooses the first page: Standby with text when SaveGame.FirstTime is 0, otherwise Panel. The
    /// camera starts on LoadingPage and TargetMenu is set, so the later transition callbacks arrive
    /// at the chosen page. AktywneMenu is not assigned here.
    /// </summary>
    private void Start()
    {
        menu_is_being_switched = true;        
        if (SaveGame.FirstTime == 0)
        {
            MoveGUICamera(LoadingPage);
            TargetMenu = StandbyPage;
            StandbyPage.SendMessage("ShowText", true, SendMessageOptions.DontRequireReceiver);
            SwitchPageGlue(TargetMenu, true);
        }
        else
        {
            MoveGUICamera(LoadingPage);
            TargetMenu = PanelPage;
            TargetMenu.Aktywne = true;
            TargetMenu.BroadcastMessage("onWlot", SendMessageOptions.DontRequireReceiver);
            SwitchPageGlue(TargetMenu, true);
        }
        // Starts fully opaque and plays the long fade from the start; the interaction modes all
        // begin off.
        setFade(1.0f);
        Fade = 1.0f;
        menu_switch_time = Time.time;
        animation.Rewind("Fade In Long");
        animation.Play("Fade In Long");

        MoveItemsMode = false;
        KarmienieMode = false;
        MenuMode = false;
    }
    public void ShowBanner(bool bVisible)
    {
    }

    /// <summary>
    /// Each frame's steps run in this order: apply fade, Escape handling, the welcome-back check,
    /// button raycasts, the standby-text request, then mode flags and the idle timeout.
    /// </summary>
    private void Update()
    {
        setFade(Fade);        
        // Escape does nothing while the tutorial is active; in most menu states it acts like that
        // page's back button.
        if (!Tutorial.instance.isTutorial())
        {
            if ((menu_state == MenuState.Inventory) && (Input.GetKeyUp(KeyCode.Escape)) && (!Tutorial.instance.isTutorial()))
            {
                HandleInventory(Buttons.MainPanel);
            }
            if ((menu_state == MenuState.Options) && (Input.GetKeyUp(KeyCode.Escape)) && (!Tutorial.instance.isTutorial()))
            {
                HandleOptions(Buttons.MainPanel);
            }
            if ((menu_state == MenuState.Credits) && (Input.GetKeyUp(KeyCode.Escape)) && (!Tutorial.instance.isTutorial()))
            {
                HandleCredits(Buttons.News);
            }
            if ((menu_state == MenuState.News) && (Input.GetKeyUp(KeyCode.Escape)) && (!Tutorial.instance.isTutorial()))
            {
                HandleIDNews(Buttons.MainPanel);
            }
            if ((menu_state == MenuState.ThemeSelector) && (Input.GetKeyUp(KeyCode.Escape)) && (!Tutorial.instance.isTutorial()))
            {
                HandleThemes(Buttons.MainPanel);
            }
            if ((menu_state == MenuState.IAP) && (Input.GetKeyUp(KeyCode.Escape)) && (!Tutorial.instance.isTutorial()))
            {
                HandleIAP(Buttons.MainPanel);
            }
            if ((menu_state == MenuState.Help) && (Input.GetKeyUp(KeyCode.Escape)) && (!Tutorial.instance.isTutorial()))
            {
                HandleHelp(Buttons.MainPanel);
            }
            if ((menu_state == MenuState.PhotoShoot) && (Input.GetKeyUp(KeyCode.Escape)) && (!Tutorial.instance.isTutorial()))
            {
                HandlePhotoShoot(Buttons.MainPanel);
            }
            if ((menu_state == MenuState.Standby) && (Input.GetKeyUp(KeyCode.Escape)) && (!Tutorial.instance.isTutorial()))
            {
                HandleStandby(Buttons.MainPanel);
            }
            // Escape on the Panel stores the current page and standby text and opens the exit
            // page; Escape on the exit page returns to the stored page.
            if ((menu_state == MenuState.Panel) && (Input.GetKeyUp(KeyCode.Escape)) && (!Tutorial.instance.isTutorial()))
            {
                standbyText = SaveGame.StandbyText;
                PrevAktywneMenu = AktywneMenu;
                SwithTo(ExitPage);
            }
            if ((menu_state == MenuState.Exit) && (Input.GetKeyUp(KeyCode.Escape)) && (!Tutorial.instance.isTutorial()))
            {
                SwithTo(PrevAktywneMenu);
            }
        }


        // The welcome-back check waits two seconds after level load, needs more than one point and
        // no pending new items, and runs once because rewelcome is set whatever the outcome.
        if (!rewelcome && SaveGame.Points > 1 && Time.timeSinceLevelLoad > 2.0f && !NewItemQueue.instance.new_items_available)
        {

            // A value of -1 skips it. Below 120 the first welcome shows with about a 15% chance,
            // since Random.value must exceed 0.85; above 2880 the second always shows. For example
            // 3000 shows Rewelcome2, and 500 shows nothing.
            int mod = SaveGame.MinutOdWlaczenia;
            if (mod != -1)
            {
                
                if ((mod < 120) && (UnityEngine.Random.value > 0.85f))
                {
                    SwithTo(StandbyPage);
                    StandbyPage.SendMessage("Rewelcome1", SendMessageOptions.DontRequireReceiver);
                    StandbyPage.SendMessage("ShowText", true, SendMessageOptions.DontRequireReceiver);
                }
                else
                    if (mod > 2880)
                    {
                        SwithTo(StandbyPage);
                        StandbyPage.SendMessage("Rewelcome2", SendMessageOptions.DontRequireReceiver);
                        StandbyPage.SendMessage("ShowText", true, SendMessageOptions.DontRequireReceiver);
                    }
            }


            rewelcome = true;
        }

        // Records whether this frame's press or release hit any Button, so only a press that hits
        // none is passed to gameplay.
        bool bProcessed = false;
        if (Input.GetMouseButtonDown(0) && !menu_is_being_switched)
        {            
            NewItemMode = false;
            // RaycastAll with layer mask 2048 returns every collider under the pointer, so every
            // overlapping Button on that layer reacts, not only the nearest.
            RaycastHit[] allHits = Physics.RaycastAll(GUICamera.ScreenPointToRay(Input.mousePosition), Mathf.Infinity, 2048);
            if (allHits.Length > 0)
            {
                for (int i = 0; i != allHits.Length; i++)
                {
                    RaycastHit HitInfo = allHits[i];
                    Button ButtonOnScreen = (Button)(HitInfo.transform.GetComponent(typeof(Button)));
                    if (ButtonOnScreen)
                    {
                        bProcessed = true;
                                              
                        // Each hit Button gets its own press callback. The menu handler runs on
                        // press only for buttons whose RekcjaNa is OnKeyDown; the rest wait for
                        // the release below.
                        ButtonOnScreen.EvButtonDown();
                        if (ButtonOnScreen.RekcjaNa == Button.eReakcja.OnKeyDown)
                        {
                            HandleButton(ButtonOnScreen.ButtonID);
                        }
                    }
                }
            }
        }
        // The release pass matches the press pass, but it dispatches only buttons set to OnKeyUp
        // and does not call EvButtonDown.
        if (Input.GetMouseButtonUp(0) && !menu_is_being_switched)
        {            
            NewItemMode = false;            
            RaycastHit[] allHits = Physics.RaycastAll(GUICamera.ScreenPointToRay(Input.mousePosition), Mathf.Infinity, 2048);
            if (allHits.Length > 0)
            {
                for (int i = 0; i != allHits.Length; i++)
                {
                    RaycastHit HitInfo = allHits[i];
                    Button ButtonOnScreen = (Button)(HitInfo.transform.GetComponent(typeof(Button)));
                    if (ButtonOnScreen)
                    {
                        bProcessed = true;
                        if (ButtonOnScreen.RekcjaNa == Button.eReakcja.OnKeyUp)
                        {
                            HandleButton(ButtonOnScreen.ButtonID);
                        }
                    }
                }
            }
        }
        if (Input.GetMouseButtonDown(0) && bProcessed == false)
        {
            // custom event
            if (EventGameplayBtnDown != null)
                EventGameplayBtnDown();
        }
        // Other code asks for the standby page through SaveGame.StandbyText. A positive value
        // shows it with text, and -1 marks the first run as done and shows it without text. The
        // value is reset to 0 so the request is handled once.
        int st = SaveGame.StandbyText;
        if (st > 0)
        {
            SwithTo(StandbyPage);
            StandbyPage.SendMessage("ShowText", true, SendMessageOptions.DontRequireReceiver);
            SaveGame.StandbyText = 0;
        }
        if (st == -1)
        {
            SaveGame.FirstTime = 1;
            SwithTo(StandbyPage);
            SaveGame.StandbyText = 0;
            StandbyPage.SendMessage("ShowText", false, SendMessageOptions.DontRequireReceiver);
        }

        // MenuMode is true on every page except Panel and Standby.
        MenuMode = true;

        if ((menu_state == MenuState.Panel) || (menu_state == MenuState.Standby))
        {
            MenuMode = false;
        }

        // Idle fallback: on the Panel, with no move, feeding or new-item mode and no baby-mode
        // dialog, five seconds after the last switch or toggle the menu goes to Standby.
        if (menu_state == MenuState.Panel)
        {
            if (!MoveItemsMode && !KarmienieMode && !NewItemMode)
            {
                if (!m_bLockGUICamera)
                {
                    if (Time.time > menu_switch_time + 5.0f)
                    {
                        SwithTo(StandbyPage);
                        StandbyPage.SendMessage("ShowText", false);
                    }
                }
            }
        }

        // Written each frame so other scenes or code reading PlayerPrefs can tell whether the
        // aquarium is interactive: 1 on Panel or Standby, 0 otherwise.
        if ((menu_state == MenuState.Panel) || (menu_state == MenuState.Standby))
        {
            PlayerPrefs.SetInt("interaction_active", 1);
        }
        else
        {
            PlayerPrefs.SetInt("interaction_active", 0);
        }
    }

    /// <summary>
    /// Routes a button ID to the handler for menu_state; a state with no case here ignores the
    /// press.
    /// </summary>
    void HandleButton(Buttons button_id)
    {
        switch (menu_state)
        {
            case MenuState.Standby:
                HandleStandby(button_id);
                break;
            case MenuState.Panel:
                HandlePanel(button_id);
                break;
            case MenuState.Inventory:
                HandleInventory(button_id);
                break;
            case MenuState.Options:
                HandleOptions(button_id);
                break;
            case MenuState.Credits:
                HandleCredits(button_id);
                break;
            case MenuState.News:
                HandleIDNews(button_id);
                break;
            case MenuState.ThemeSelector:
                HandleThemes(button_id);
                break;
            case MenuState.IAP:
                HandleIAP(button_id);
                break;
            case MenuState.Help:
                HandleHelp(button_id);
                break;
            case MenuState.PhotoShoot:
                HandlePhotoShoot(button_id);
                break;
            case MenuState.DemoPage:
                HandleDemoPanel(button_id);
                break;
            case MenuState.BuyPoints:
                HandleBuyPoints(button_id);
                break;
            case MenuState.Exit:
                HandleExit(button_id);
                break;
        }
    }

    /// <summary>
    /// Yes records the leave event and sets QuitLevel to 1 before switching to LoadingPage; when
    /// that transition ends, LoadQuariumLevel sees the flag and quits instead of reloading. No
    /// restores the saved standby text and goes back to the stored page.
    /// </summary>
    void HandleExit(Buttons button_id)
    {
        if (button_id == Buttons.Yes)
        {
            // Flurry
            FlurryWrapper.endTimedEvent("Enter Game");
            FlurryWrapper.logEvent("Left Game");

            PlayerPrefs.SetInt("QuitLevel", 1);
            SwithTo(LoadingPage);
        }
        if (button_id == Buttons.No)
        {
            SaveGame.StandbyText = standbyText;
            SwithTo(PrevAktywneMenu);
        }
    }

    /// <summary>
    /// Both the back button and a purchase close the buy-points page and return to Panel; a
    /// purchase first forwards the button ID to the page's HandleIAP.
    /// </summary>
    void HandleBuyPoints(Buttons button_id)
    {
        if (button_id == Buttons.MainPanel)
        {
            BuyPointsPage.SendMessage("ClosePage", SendMessageOptions.DontRequireReceiver);
            SwithTo(PanelPage);
            return;
        }

        if (button_id == Buttons.BuyIAP)
        {
            BuyPointsPage.SendMessage("HandleIAP", button_id);
            BuyPointsPage.SendMessage("ClosePage", SendMessageOptions.DontRequireReceiver);
            SwithTo(PanelPage);
            return;
        }
    }

    /// <summary>
    /// Handles the demo page: two buttons open external pages, and the later option leaves through
    /// LoadingPage, which reloads the level.
    /// </summary>
    void HandleDemoPanel(Buttons button_id)
    {
        if (button_id == Buttons.DemoBuyGame)
        {
            Application.OpenURL("http://phobos.apple.com/pl/app/iquarium/idAPP_STORE_ID?mt=8");
            return;
        }
        if (button_id == Buttons.DemoLater)
        {
            SwithTo(LoadingPage);
            return;
        }
        if (button_id == Buttons.DemoTrailer)
        {
            Application.OpenURL("http://www.lorlarix.example/redirect/id_iQuarium_iPhone_lite_video.html");
            return;
        }
    }
    
    /// <summary>
    /// A photo request starts the share coroutine; the page switches back to Panel only after
    /// sharing ends.
    /// </summary>
    void HandlePhotoShoot(Buttons button_id)
    {
        if (button_id == Buttons.MainPanel)
        {
            SwithTo(PanelPage);      
            return;
        }
        if (button_id == Buttons.MakePhoto)
        {            
            ShareScreenShot();
            return;
        }
    }
    /// <summary>
    /// Standby buttons either leave for the Panel or Inventory, or toggle feeding and move mode
    /// without changing page.
    /// </summary>
    void HandleStandby(Buttons button_id)
    {

        if (button_id == Buttons.MainPanel)
        {
            SwithTo(PanelPage);            
            return;
        }
        // The inventory opens only when the button field is fully opaque, so a faded-out button
        // cannot open it.
        if ((button_id == Buttons.OpenInventory) && (button.alpha == 1.0f))
        {
            SwithTo(InventoryPage);
            InventoryPage.SendMessage("OpenInventory");
            return;
        }
        // Turning feeding on also turns move mode off and restarts the idle timer. On tutorial
        // stage 11 the food button is forced visible and highlighted; EvFoodDropped turns feeding
        // off again.
        if ((button_id == Buttons.Food) && (!KarmienieMode))
        {
            MoveItemsMode = false;
            KarmienieMode = true;
            menu_switch_time = Time.time;
            if (SaveGame.CurrentStage == 11)
            {
                foodbutton.fade = false;
                foodbutton.setAlpha(1);
                foodButtonSelected.SetActive(true);
            }
            if (EventFeedingEnabled != null)
                EventFeedingEnabled(KarmienieMode);

            return;
        }
        // Move mode toggles on each press. When it turns off after the tutorial's plant was moved,
        // the tutorial advances. It also turns feeding off, so the two modes never stay on
        // together.
        if (button_id == Buttons.MoveItem)
        {
            if (MoveItemsMode)
            {
                MoveItemsMode = false;
                if (Tutorial.instance.plantMoved)
                {
                    Tutorial.instance.NextStage();
                }
                moveButtonSelected.SetActive(false);
            }
            else
            {
                MoveItemsMode = true;
                movebutton.fade = false;
                movebutton.setAlpha(1);
                moveButtonSelected.SetActive(true);
            }
            menu_switch_time = Time.time;
            if (KarmienieMode)
            {
                KarmienieMode = false;
                if (EventFeedingEnabled != null)
                    EventFeedingEnabled(KarmienieMode);
            }

            return;
        }
    }
        
    /// <summary>
    /// Panel buttons open other pages, toggle the feeding and move modes, or raise events for the
    /// game-center button.
    /// </summary>
    void HandlePanel(Buttons button_id)
    {

        if (button_id == Buttons.OpenInventory)
        {
            SwithTo(InventoryPage);            
            InventoryPage.SendMessage("OpenInventory");
            ShowBanner(false);
            return;
        }
        if (button_id == Buttons.IAPMenu)
        {
            FlurryWrapper.logEvent("IAP Menu Pressed");
            SwithTo(IAPPage);
            IAPPage.SendMessage("OpenIAP");
            ShowBanner(false);
            return;
        }


        if (button_id == Buttons.ThemesSelector)
        {
            SwithTo(ThemesPage);
            ThemesPage.SendMessage("OpenThemes");
            ShowBanner(false);
            return;
        }
        
        if (button_id == Buttons.GameCenter)
        {
            // custom event
            if (EventBtnGameCenterPressed != null)
                EventBtnGameCenterPressed();
            TSingleton<IDGameCenterWrapper>.singleton.ShowGCPanel();
            return;
        }
        // With baby mode on, News shows the baby-mode dialog instead of opening, and does not open
        // it twice if it is already visible.
        if (button_id == Buttons.News)
        {
            // for baby kits add restriction
            if (SaveGame.BabyModeEnabled)
            {
                if (!(TSingleton<DialogManager>.singleton["DialogBabyMode"] as DialogBabyModeOnOf).Visible)
                {
                    TSingleton<DialogManager>.singleton.ShowDialog("DialogBabyMode");
                }
                return;
            }

            SwithTo(IDNewsPage);
            ShowBanner(false);
            return;
        }
        if ((button_id == Buttons.Food) && (!KarmienieMode))
        {
            MoveItemsMode = false;
            KarmienieMode = true;
            menu_switch_time = Time.time;
            if (EventFeedingEnabled != null)
                EventFeedingEnabled(KarmienieMode);
            return;
        }
        // Same toggle as on Standby but without the tutorial step or the highlight objects; there
        // is no return, and the remaining check cannot match MoveItem.
        if (button_id == Buttons.MoveItem)
        {
            if (MoveItemsMode)
            {
                MoveItemsMode = false;
            }
            else
            {
                MoveItemsMode = true;
            }
            if (KarmienieMode)
            {
                KarmienieMode = false;
                if (EventFeedingEnabled != null)
                    EventFeedingEnabled(KarmienieMode);
            }
            menu_switch_time = Time.time;
        }
        if (button_id == Buttons.DemoBuyGame)
        {
            Application.OpenURL("http://phobos.apple.com/pl/app/iquarium/idAPP_STORE_ID?mt=8");
            return;
        }
    }
    /// <summary>
    /// MainPanel leaves the inventory and marks the first run done. Every other ID is first
    /// forwarded to the active page's HandleButton, which needs a receiver there, and then
    /// ChangeName and Credits do their extra work below.
    /// </summary>
    void HandleInventory(Buttons button_id)
    {
        if (button_id == Buttons.MainPanel)
        {
            SaveGame.FirstTime = 1;
            Shop.instance.OnLeave();
            SwithTo(PanelPage);
            ShowBanner(true);
        }
        else
        {
            AktywneMenu.SendMessage("HandleButton", button_id);
        }

        if (button_id == Buttons.ChangeName)
        {
            // The keyboard starts with the saved fish name, or the localized default when none is
            // saved.
            string curName = PlayerPrefs.GetString("Fish Name", TSingleton<LocalizationManager>.singleton.GetText("IQ_044"));
            
            keyboard = TouchScreenKeyboard.Open(curName, TouchScreenKeyboardType.Default);
            StartCoroutine(KeyboardHandler(0.1f));

            return;
        }
        if (button_id == Buttons.Credits)
        {
            BuyPointsPage.SendMessage("OpenIAP");
            SwithTo(BuyPointsPage);
            return;
        }
    }

    /// <summary>
    /// Polls the on-screen keyboard after fDelay seconds. Text longer than 8 characters is cut
    /// while typing and again at the end, so "Bubblesworth" is saved as "Bubbless". A cancelled
    /// edit keeps the old name, and the inventory is always asked to refresh the shown name, even
    /// when no keyboard opened.
    /// </summary>
    IEnumerator KeyboardHandler(float fDelay)
    {
        yield return new WaitForSeconds(fDelay);

        if (keyboard != null)
        {
            // processing while is done
            // sadly Unity3d has bug with diselecting keyboard 
            // unity sends "done" state but keyboard still remains active
            float fTime = Time.realtimeSinceStartup;
            bool keyboard_available = true;
            while (!keyboard.done && keyboard_available)
            {
                yield return null;
                // After half a second of real time, the loop also ends if the keyboard is reported
                // unavailable, not only when it reports done.
                if (Time.realtimeSinceStartup - fTime >= 0.5f)
                {
                    keyboard_available = CheckScreenKeyboardAvailable();
                }

                if (keyboard.text.Length > 8)
                {
                    keyboard.text = keyboard.text.Substring(0, 8);
                }
            }

            string newName = keyboard.text;
            if (!keyboard.wasCanceled)
            {
                if (newName.Length > 8)
                {
                    newName = newName.Substring(0, 8);
                }
                print("newName = " + newName);
                PlayerPrefs.SetString("Fish Name", newName);
            }
        }

        InventoryPage.SendMessage("UpdateFishName", SendMessageOptions.DontRequireReceiver);
    }

    public static bool CheckScreenKeyboardAvailable()
    {
        return true;
    }

    /// <summary>
    /// The options page is opened from the news page, so its back button returns there; other IDs
    /// are forwarded to the options page.
    /// </summary>
    void HandleOptions(Buttons button_id)
    {
        if (button_id == Buttons.MainPanel)
        {
            SwithTo(IDNewsPage);
            if (EventBtnExitOptionsPressed != null)
                EventBtnExitOptionsPressed();
        }
        else
        {
            OptionsPage.SendMessage("HandleOptions", button_id);
        }

    }
    /// <summary>
    /// Hub for the news page: it returns to Panel, opens Options, Help, Credits or the photo page,
    /// opens external links, or raises the banner event.
    /// </summary>
    void HandleIDNews(Buttons button_id)
    {
        if (button_id == Buttons.MainPanel)
        {
            SwithTo(PanelPage);
            ShowBanner(true); 
            if (EventBtnExitNewsPressed != null)
                EventBtnExitNewsPressed();

            return;
        }
        if (button_id == Buttons.MoreGames)
        {
            FlurryWrapper.logEvent("More Games Pressed");
            Application.OpenURL("http://www.lorlarix.example/MoreGames/");
            return;
        }
        if (button_id == Buttons.Options)
        {
            SwithTo(OptionsPage);
            if (EventBtnOptionsPressed != null)
                EventBtnOptionsPressed();
            return;
        }

        if (button_id == Buttons.Help)
        {
            FlurryWrapper.logEvent("Help Pressed");
            SwithTo(HelpPage);
            return;
        }

        if (button_id == Buttons.News_Banner)
        {
            if (EventBtnBannerPressed != null)
                EventBtnBannerPressed();
            return;
        }

        if (button_id == Buttons.OnlineHelp)
        {
            FlurryWrapper.logEvent("Online Help Pressed");
            Application.OpenURL("http://lorlarix.example/iQuarium/faq/");
            return;
        }
        if (button_id == Buttons.Forum)
        {
            return;
        }
        // SendEmail leads to the photo page, hiding the standby text first.
        if (button_id == Buttons.SendEmail)
        {
            StandbyPage.SendMessage("ShowText", false);
            SwithTo(PhotoShootPage);
            return;
        }
        if (button_id == Buttons.Credits)
        {
            SwithTo(CreditsPage);
            return;
        }
    }
    /// <summary>
    /// Credits is reached from the news page, and its News button goes back there.
    /// </summary>
    void HandleCredits(Buttons button_id)
    {
        if (button_id == Buttons.News)
        {
            SwithTo(IDNewsPage);
            return;
        }
    }


	private void ShareScreenShot()
	{
	    StartCoroutine(ShareScreenshotC(textToSend));
	}

	/// <summary>
	/// Blocks button clicks while it runs, then waits 0.35 s before capturing. Each capture gets a
	/// new numbered file name from a counter kept in PlayerPrefs, for example the third becomes
	/// iQuarium_3.jpg.
	/// </summary>
	private IEnumerator ShareScreenshotC (string text)
    {
        menu_is_being_switched = true;
        yield return new WaitForSeconds(0.35f);

	    int numScreenShots = PlayerPrefs.GetInt("NumScreenShots", 0) + 1;
	    PlayerPrefs.SetInt("NumScreenShots", numScreenShots);		
	    string file_name = "iQuarium_" + numScreenShots + ".jpg";
	    string path = Application.persistentDataPath + "/" + file_name;

	    bool saved = true;
            EtceteraAndroid.showProgressDialog(string.Empty, "Please wait...");
            // A thrown capture error marks the save as failed and shows the error toast. Polling
            // still follows, and it finds no file.
            try {
	            CaptureScreenshot(path);
	        }
	        catch (Exception ex) {
	        	saved = false;
	        	Debug.LogError(ex);
	        	CaptureScreenshotError();
	        }

        // Checks every 0.2 s for up to about 3 s, about 15 checks, for the file to appear. If the
        // time runs out without it, the share is skipped and the error toast shows.
        float timeout = 3.0f;
        float delta_time = 0.2f;
        while (timeout > 0.0f)
        {
            yield return new WaitForSeconds(delta_time);
            timeout -= delta_time;
            if (System.IO.File.Exists(path))
            {
                timeout = 0.0f;
            }
            else
            {
                if (timeout <= 0.0f)
                    saved = false;
            }
        }

	    if (saved) 
	    {
            string subject = string.Empty;
            string body = text;
            string imagePath = path;
            Util.ShareImage(imagePath, string.Empty, string.Empty, subject, body,
                            new Action(EvShareCanceled),
                            new Action<string>(EvShareCompleted));
	    } else 
	    {
	    	CaptureScreenshotError();
	    }
	    EtceteraAndroid.hideProgressDialog();    

        // The click block is lifted before the final frame wait, and then the menu returns to the
        // Panel whether or not sharing worked.
        menu_is_being_switched = false;
        yield return new WaitForEndOfFrame();

        SwithTo(PanelPage);
	}

	private void CaptureScreenshotError()
	{
		EtceteraAndroid.showToast("Could not save picture!", false);
	}

	/// <summary>
	/// Renders the main camera into a temporary texture, at most 1024 pixels high with the aspect
	/// ratio kept by integer math. For example 1536x2048 becomes 1536*1024/2048 = 768 wide and 1024
	/// high. The image is encoded as JPEG at quality 90, the temporary objects are released and the
	/// bytes are written to the path.
	/// </summary>
	private void CaptureScreenshot(string pathToScreenshot)
	{
        int width = Screen.width;
        int height = Screen.height;
        const int MaxHeight = 1024;
        if (height > MaxHeight) {
            width = width * MaxHeight / height;
            height = MaxHeight;
        }

        Texture2D screenShotTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        RenderTexture renderTexture = RenderTexture.GetTemporary(width, height, 16);

        Camera camera = Camera.main;
        camera.targetTexture = renderTexture;
        camera.Render();
        // ReadPixels copies from the active render texture, so the rendered texture must be made
        // active first. Afterwards active and the camera target are reset so later frames render
        // to the screen again.
        RenderTexture.active = renderTexture;

        screenShotTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        JPGEncoder encoder = new JPGEncoder(screenShotTexture, 90);
        encoder.doEncoding();
        byte[] fileData = encoder.GetBytes();

        RenderTexture.ReleaseTemporary(renderTexture);
        RenderTexture.active = null;
        camera.targetTexture = null;
        Destroy(screenShotTexture);
        System.IO.File.WriteAllBytes(pathToScreenshot, fileData);
	}

    private void EvShareCanceled()
    {
    }

    private void EvShareCompleted(string text)
    {
    }

    /// <summary>
    /// Leaving the theme page returns to Panel. Selecting a theme closes the page and goes through
    /// LoadingPage, which reloads the level with the new theme.
    /// </summary>
    void HandleThemes(Buttons button_id)
    {
        if (button_id == Buttons.MainPanel)
        {
            SwithTo(PanelPage);
            ThemesPage.SendMessage("CloseThemes", SendMessageOptions.DontRequireReceiver);
            ShowBanner(true);
            return;
        }
        if (button_id == Buttons.SelectTheme)
        {
            FlurryWrapper.logEvent("Select Theme Pressed");
            ThemesPage.SendMessage("SelectTheme", SendMessageOptions.DontRequireReceiver);
            ThemesPage.SendMessage("CloseThemes", SendMessageOptions.DontRequireReceiver);
            SwithTo(LoadingPage);
            return;
        }
        
    }
        
    /// <summary>
    /// Every ID except MainPanel is forwarded to the page's HandleIAP first. After that, a purchase
    /// or a restore also closes the page and returns to the Panel, and a restore raises its event.
    /// </summary>
    void HandleIAP(Buttons button_id)
    {
        if ((button_id == Buttons.MainPanel))
        {
            FlurryWrapper.logEvent("Exit IAP");

            IAPPage.SendMessage("ClosePage", SendMessageOptions.DontRequireReceiver);
            SwithTo(PanelPage);
            ShowBanner(true);
            return;
        }
        else
        {
            IAPPage.SendMessage("HandleIAP", button_id);
        }
        if (button_id == Buttons.BuyIAP)
        {
            FlurryWrapper.logEvent("IAP Shop Btn Buy Pressed");

            
            IAPPage.SendMessage("ClosePage", SendMessageOptions.DontRequireReceiver);
            SwithTo(PanelPage);
            ShowBanner(true);
            return;
        }
        if (button_id == Buttons.RestoreTransactions)
        {
            FlurryWrapper.logEvent("Restore IAP Pressed");

            SwithTo(PanelPage);
            IAPPage.SendMessage("ClosePage", SendMessageOptions.DontRequireReceiver);
            // custom event
            if (EventBtnRestoreTransactionsPressed != null)
                EventBtnRestoreTransactionsPressed();
            ShowBanner(true);
            return;
        }
    }
    /// <summary>
    /// Help is opened from the news page, so its back button returns there.
    /// </summary>
    void HandleHelp(Buttons button_id)
    {
        if (button_id == Buttons.MainPanel)
        {
            SwithTo(IDNewsPage);
            return;
        }
    }
    /// <summary>
    /// Starts a page change: clicks are blocked, new items are refreshed when heading to Panel or
    /// Inventory, and the target is marked active. "Fade In" plays while the target and the current
    /// page get their arrive and leave broadcasts. The change is finished by onWylotEnd and
    /// onWlotEnd.
    /// </summary>
    public void SwithTo(MenuPage next_menu)
    {
        menu_is_being_switched = true;
        if ((next_menu == PanelPage) || (next_menu == InventoryPage))
        {
            if (Shop.instance)
            {
                Shop.instance.UpdateNewItems();
            }
        }
        TargetMenu = next_menu;
        TargetMenu.Aktywne = true;
        animation.Stop();
        animation.Rewind("Fade In");
        animation.Play("Fade In");
        TargetMenu.BroadcastMessage("onWlot", SendMessageOptions.DontRequireReceiver);
        AktywneMenu.BroadcastMessage("onWylot", SendMessageOptions.DontRequireReceiver);
        menu_switch_time = Time.time;
        setFade(Fade);
    }
    /// <summary>
    /// Sets only the alpha of _Color on each fade material that has that property; the other color
    /// channels are left as they were.
    /// </summary>
    public void setFade(float fade)
    {
         foreach (Material m in FadeMaterials)
        {

            if (m.HasProperty("_Color"))
            {
                Color col = m.GetColor("_Color");
                col.a = fade;
                m.SetColor("_Color", col);
            }
        }
    }
    /// <summary>
    /// Second step of a change: glue updates stop on the old page, "Fade Out" plays, the camera
    /// jumps to the target and its glue updates start. Then the old page gets its end broadcast and
    /// is marked inactive.
    /// </summary>
    public void onWylotEnd()
    {
        SwitchPageGlue(AktywneMenu, false);
        animation.Stop();
        animation.Rewind("Fade Out");
        animation.Play("Fade Out");
        MoveGUICamera(TargetMenu);
        SwitchPageGlue(TargetMenu, true);
        AktywneMenu.BroadcastMessage("onWylotEnd", SendMessageOptions.DontRequireReceiver);
        TargetMenu.BroadcastMessage("onWlotStart", SendMessageOptions.DontRequireReceiver);
        AktywneMenu.Aktywne = false;
        setFade(Fade);
    }
    /// <summary>
    /// Final step: the target becomes AktywneMenu, clicks are allowed again and menu_state takes
    /// the page's identifier. Arriving at LoadingPage schedules LoadQuariumLevel 1.1 s later.
    /// </summary>
    public void onWlotEnd()
    {
        if (TargetMenu == LoadingPage)
        {
            Invoke("LoadQuariumLevel", 1.1f);
        }
        AktywneMenu = TargetMenu;
        menu_is_being_switched = false;
        menu_state = AktywneMenu.IdentyfikatorMenu;
        AktywneMenu.BroadcastMessage("onWlotEnd", SendMessageOptions.DontRequireReceiver);
    }
    /// <summary>
    /// Turns a page's IconGlueMaster updates on or off; a null page or one without the component is
    /// skipped.
    /// </summary>
    void SwitchPageGlue(MenuPage target, bool mode)
    {
        if (target != null)
        {
            IconGlueMaster igm = target.GetComponent<IconGlueMaster>();
            if (igm != null)
            {
                igm.UpdateMe = mode;
            }
        }
    }
    /// <summary>
    /// A QuitLevel of 1, set by the exit page, is cleared. Two localized notifications are
    /// scheduled and EventApplicationQuit is raised before the app quits. Any other value reloads
    /// the "iQuarium" level.
    /// </summary>
    void LoadQuariumLevel()
    {
        if (PlayerPrefs.GetInt("QuitLevel", 0) == 1)
        {
            PlayerPrefs.SetInt("QuitLevel", 0);

            // Schedule Notification #1
            IDEtceteraWrapper.ScheduleNotification(SaveGame.NOTIFICATION_TIME_FISH_STARVING,
                "iQuarium", TSingleton<LocalizationManager>.singleton.GetText("IQ_047"), "PLAY");

            // Schedule Notification #2
            IDEtceteraWrapper.ScheduleNotification(SaveGame.NOTIFICATION_TIME_FISH_DYING,
                "iQuarium", TSingleton<LocalizationManager>.singleton.GetText("IQ_048"), "PLAY");

            if (EventApplicationQuit != null)
                EventApplicationQuit();

            Application.Quit();
        }
        else
        {
            Application.LoadLevel("iQuarium");
        }
    }
    /// <summary>
    /// In the editor, selecting this object moves the GUI camera onto the active page so the layout
    /// can be seen.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (AktywneMenu)
        {
            MoveGUICamera(AktywneMenu);
        }
    }
    /// <summary>
    /// Pages are placed at different positions in the scene. The camera holder takes the page's x
    /// and y with a fixed z of 0.5, so it shows exactly one page.
    /// </summary>
    void MoveGUICamera(MenuPage target)
    {
        Vector3 c = GUICameraHandler.transform.position;
        c.x = target.transform.position.x;
        c.y = target.transform.position.y;
        c.z = 0.5f;
        GUICameraHandler.transform.position = c;
    }
    /// <summary>
    /// Spawns a popup at the hook position and passes the point count to its RunPopup.
    /// </summary>
    public void ShowPointsPopup(int points)
    {
        GameObject p = (GameObject)Instantiate(PopupPrefab, PopupHook.transform.position, Quaternion.identity);
        p.SendMessage("RunPopup", points);
    }

    /// <summary>
    /// The tutorial's name step opens the keyboard with the localized default name and waits
    /// longer, 0.5 s, before polling it.
    /// </summary>
    void EvTutorialEnterFishName()
    {
        keyboard = TouchScreenKeyboard.Open(TSingleton<LocalizationManager>.singleton.GetText("IQ_044"), TouchScreenKeyboardType.Default);
        StartCoroutine(KeyboardHandler(0.5f)); 
    }

    void EvEndTutorial()
    {
        ShowBanner(true);
    }

    void EvItemBought(string strItemID)
    {
        ShowBanner(false);
    }

    /// <summary>
    /// One dropped piece of food ends feeding mode, removes the food-button highlight and announces
    /// that feeding is off.
    /// </summary>
    private void EvFoodDropped(GameObject goFood)
    {
        KarmienieMode = false;
        foodButtonSelected.SetActive(false);

        if (EventFeedingEnabled != null)
        { 
            EventFeedingEnabled(KarmienieMode);
        }
    }


    /// <summary>
    /// Records that the slider reached the unlock point; the dialog's hide event then acts on it.
    /// </summary>
    private void EvSliderBabyModeUnlocked()
    {
        animation.Stop();
        m_bBabyModeUnlocked = true;
    }

    /// <summary>
    /// Showing the dialog clears the unlock flag. Hiding it after an unlock turns baby mode off,
    /// fades out and restarts the idle timer. While it is visible, the camera lock keeps the Panel
    /// from going idle to Standby.
    /// </summary>
    private void EvBabyModeDialogVisible(bool bVisible)
    {
        if (bVisible)
        {   
            m_bBabyModeUnlocked = false;
        }
        else
        {
            if(m_bBabyModeUnlocked)
            {
                SaveGame.BabyModeEnabled = false;
                animation.Stop();
                animation.Rewind("Fade Out");
                animation.Play("Fade Out");

                Fade = 0;
                menu_switch_time = Time.time;
                setFade(Fade);
            }
        }

        m_bLockGUICamera = bVisible;
    }
}
