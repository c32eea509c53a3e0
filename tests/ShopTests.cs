/*
 * Drives the game through scripted taps, drags, waits, pauses and quits, then checks the scene's
 * objects and the values kept in SaveGame and PlayerPrefs. The helpers open the panel or the
 * inventory on a fresh data folder. They turn list rows and world positions into screen taps. They
 * read rows, aquarium items and theme tiles sorted by position or name, so each assert compares a
 * fixed order. Tests that must check what a save keeps relaunch on the same data folder. The one
 * test that subscribes to a static shop event removes its handler in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

// The shop: the inventory, buying and selling, new and next items, moving and growing
// items, the clock, the fish's name, the themes and theme 9's launchers.
public class ShopTests
{
    // Launches on Standby (a first run past the tutorial), waits out the welcome-back check, which
    // may only show Standby again, and opens the panel.
    static Commands Panel(string data, params (string, int)[] save)
    {
        // The save pairs go straight to Game.Launch; the tests seed points and "Item|id| Enabled"
        // keys with them.
        return Game.Launch(data, save).Play("wait 6", "tap MainPanel", "wait 1");
    }

    static T Find<T>() where T : Object
    {
        // FindObjectOfType gives null when no live object of that type exists, and the cast keeps
        // the null, so Assert.NotNull on the result checks that the object exists.
        return (T)Object.FindObjectOfType(typeof(T));
    }

    static Commands Inventory(params (string, int)[] save)
    {
        // Always opens on a new folder, so tests built on it never relaunch the same save.
        return Panel(Game.NewFolder(), save).Play("tap OpenInventory", "wait 1");
    }

    // A tap on row i of the inventory's list.
    static string Row(int i)
    {
        // Rows are 62 px apart, counted downward from y 353 at x 456; for example, row 4 is tapped
        // at 456 105. Unity screen y grows upward, so lower rows get smaller y.
        return "tap 456 " + (353 - 62 * i);
    }

    static ShopItem[] ShopRows()
    {
        // Sorting by descending world y makes index 0 the top row, the same row that Row(0) taps.
        return Object.FindObjectsOfType(typeof(ShopItem)).Cast<ShopItem>().OrderByDescending(r => r.transform.position.y).ToArray();
    }

    static string[] Rows()
    {
        return ShopRows().Select(r => r.Name.text).ToArray();
    }

    // The shop's items in the aquarium.
    static string[] Items()
    {
        // Unity appends "(Clone)" to instantiated objects, so it is stripped to compare with the
        // item names. Sorting by name keeps the asserts from depending on scene order.
        return Object.FindObjectsOfType(typeof(item_info)).Select(i => ((Component)i).name.Replace("(Clone)", "")).OrderBy(n => n).ToArray();
    }

    static Transform Item(string name)
    {
        // Single throws when no item name, or more than one, starts with the prefix, so a missing
        // or doubled item fails the test here.
        return Object.FindObjectsOfType(typeof(item_info)).Cast<Component>().Single(i => i.name.StartsWith(name)).transform;
    }

    static string At(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        // Truncated to whole pixels in the "x y" form that the press, move and tap commands take.
        return (int)p.x + " " + (int)p.y;
    }

    // Drags the themes carousel by whole tiles (141 px a tile), to the left for positive counts.
    static Commands Slide(Commands game, int tiles)
    {
        // Starting at x 700 for left drags and at 100 for right drags keeps the whole drag on
        // screen.
        int from = tiles > 0 ? 700 : 100;
        game.Play("press " + from + " 268");
        for (int i = 1; i <= 5; i++)
        {
            // Multiplying before dividing makes the last step land exactly on from − 141·tiles;
            // for 2 tiles the steps are 644, 588, 531, 475 and 418.
            game.Play("move " + (from - 141 * tiles * i / 5) + " 268");
        }
        return game.Play("release", "wait 1");
    }

    [Fact]
    public void InventoryListsEachCategorysUnlockedItemsWithTheirStatusAndBackMarksTheFirstRunDone()
    {
        // Item 21 is the first plant, so in the plant category below, its status icon is 1 while
        // the unowned Tall plant's is 0.
        var game = Inventory(("Points", 60), ("Item|21| Enabled", 1));
        Assert.Equal(MenuState.Inventory, Game.Page);
        Assert.Equal(new[] { "Fish", "Orange food", "Blue food", "Aquarium" }, Rows());

        game.Play("tap KategoriaRosliny", "wait 1");
        Assert.Equal(new[] { "Plant", "Tall plant" }, Rows());
        Assert.Equal(new[] { 1, 0 }, ShopRows().Select(r => r.Status.IconID));
        Assert.Equal(2, InventoryPage.SelectedKategoria);

        // Going back from the inventory is what sets FirstTime to 1, the flag that makes later
        // launches open on Panel.
        game.Play("tap MainPanel", "wait 1");
        Assert.Equal(MenuState.Panel, Game.Page);
        Assert.Equal(1, SaveGame.FirstTime);
    }

    [Fact]
    public void ATapBuysTheItemIntoItsSlotATapOnAnOwnedOneSellsItAndBoughtItemsComeBack()
    {
        // The folder is kept so the launch after the finally block reads the save that this run
        // quit with.
        string data = Game.NewFolder();
        List<string> bought = new List<string>();
        // The event is static, so the handler is removed in finally; otherwise it would keep
        // recording in later tests.
        Action<Item_Shop> record = item => bought.Add(item.Nazwa);
        Shop.EventItemBought += record;
        try
        {
            var game = Panel(data, ("Points", 1200)).Play("tap OpenInventory", "wait 1", "tap KategoriaDriftwood", "wait 1", Row(0), "wait 1");
            Assert.Equal(new[] { "Driftwood1" }, Items());
            // Buying at 1200 points records 1200 as item 41's buy points, the same value the
            // growth test seeds for its plant.
            Assert.Equal(1200, SaveGame.getItemBuyPoints(41));

            // Driftwood and ornament share one slot.
            game.Play("tap KategoriaWraki", "wait 1", Row(0), "wait 1");
            Assert.Equal(new[] { "Wreck1" }, Items());
            // The wreck takes the slot, so the driftwood, item 41, is no longer enabled.
            Assert.Equal(0, SaveGame.getItemEnabled(41));

            // A second tap on the owned wreck (item 51) sells it, and the aquarium is left empty.
            game.Play(Row(0), "wait 1");
            Assert.Empty(Items());
            Assert.Equal(0, SaveGame.getItemEnabled(51));

            game.Play("tap KategoriaRosliny", "wait 1", Row(0), Row(1), "wait 1", "quit");
            // Only the four purchases are recorded, in order; the sale raises no bought event.
            Assert.Equal(new[] { "Driftwood1", "Wreck1", "Plant1", "Plant2" }, bought);
        }
        finally
        {
            Shop.EventItemBought -= record;
        }

        Game.Launch(data).Play("wait 4");
        // The replaced driftwood and the sold wreck do not come back at the next launch.
        Assert.Equal(new[] { "Plant1", "Plant2" }, Items());
    }

    [Fact]
    public void LockedItemsAreNotListedADragBuysNothingTheWaterIsNeverSoldAndABackdropReplacesTheOther()
    {
        // With 400 points the wreck category lists nothing and shows the check-it-later text, so
        // the tap on row 0 below buys nothing.
        var game = Inventory(("Points", 400), ("Item|80| Enabled", 1)).Play("tap KategoriaWraki", "wait 1");
        Assert.Empty(Rows());
        Assert.True(Find<InventoryPage>().CheckItLaterText.activeSelf);
        game.Play(Row(0), "wait 1");
        Assert.Equal(new[] { "Aquarium" }, Items());
        Assert.Equal(0, SaveGame.getItemEnabled(51));

        // A press that moves before its release is a drag, not a tap, and buys no backdrop.
        game.Play("tap KategoriaBackdrops", "wait 1", "press 456 353", "move 456 320", "move 456 280", "release", "wait 1");
        Assert.Equal(new[] { "Aquarium" }, Items());
        game.Play(Row(0), "wait 1", Row(1), "wait 1");
        // Tapping rows 0 and 1 leaves only Backdrop2, so only one backdrop is in the aquarium at a
        // time.
        Assert.Equal(new[] { "Aquarium", "Backdrop2" }, Items());
        Assert.Equal(0, SaveGame.getItemEnabled(81));

        game.Play("tap KategoriaRybie", "wait 1");
        Assert.Equal("Aquarium", Rows()[4]);
        // Tapping the owned Aquarium, row 4, does not sell it: it stays, and item 80 stays
        // enabled.
        game.Play(Row(4), "wait 1");
        Assert.Equal(new[] { "Aquarium", "Backdrop2" }, Items());
        Assert.Equal(1, SaveGame.getItemEnabled(80));
    }

    [Fact]
    public void ThePanelShowsTheItemsPointsUnlockedAndOtherwiseTheNextItemWithItsTimeLeft()
    {
        // SaveUpdated makes this launch announce the items that 60 points unlock; More shows that
        // there are more than the two named.
        var game = Panel(Game.NewFolder(), ("Points", 60), ("SaveUpdated", 1));
        PanelPage panel = Find<PanelPage>();
        NewItemsPopup popup = panel.NewItemsPopup.GetComponent<NewItemsPopup>();
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal(new[] { "Blue food", "Sand" }, new[] { popup.item1.text, popup.item2.text });
        Assert.True(popup.More.activeSelf);
        Assert.Equal(1, SaveGame.NewItem);

        // Leaving the inventory marks them seen; the panel then shows the next item, Citron food at
        // 100 points: 40 points, 400 minutes away.
        game.Play("tap OpenInventory", "wait 1", "tap MainPanel", "wait 3");
        Assert.Equal(0, SaveGame.NewItem);
        NextItemPopup next = panel.NextItemPopup.GetComponent<NextItemPopup>();
        Assert.True(next.gameObject.activeSelf);
        // Only the hours flag is set for the 400 minutes left.
        Assert.Equal(new[] { false, true, false }, new[] { next.InMinutes.activeSelf, next.InHours.activeSelf, next.InDays.activeSelf });
    }

    [Fact]
    public void NewItemQueueSkipsTutorialItemsThePopupShowsASecondItemAgainAndTheTimeLeftPicksItsUnit()
    {
        Game.Launch(Game.NewFolder(), ("Points", 46)).Play("wait 4");
        Shop shop = Shop.instance;
        NewItemQueue queue = NewItemQueue.instance;
        PanelPage panel = Find<PanelPage>();
        NewItemsPopup popup = panel.NewItemsPopup.GetComponent<NewItemsPopup>();

        // Adding item 31 leaves the queue empty; this is the tutorial-item skip that the test name
        // refers to.
        queue.AddItem(shop.getShopItemByID(31));
        Assert.Equal(0, queue.GetItemsNo());
        queue.AddItem(shop.getShopItemByID(11));
        popup.Show();
        // With a single item queued, the second label is hidden.
        Assert.False(popup.item2.gameObject.activeSelf);
        // Item 11 is queued again after the first Show used it up, and then comes item 22; Show
        // names both and drains the queue to 0.
        queue.AddItem(shop.getShopItemByID(11));
        queue.AddItem(shop.getShopItemByID(22));
        popup.Show();
        Assert.True(popup.item2.gameObject.activeSelf);
        Assert.Equal("Tall plant", popup.item2.text);
        Assert.Equal(0, queue.GetItemsNo());

        // 46 points: Tall plant is 40 minutes away, Citron food 540, Love food 4540.
        NextItemPopup next = panel.NextItemPopup.GetComponent<NextItemPopup>();
        // Each pair is an item id and the expected unit: 0 minutes, 1 hours, 2 days. Together with
        // the comment above, this gives ten minutes per missing point, for example 100 − 46 = 54
        // points, so 540 minutes for Citron food.
        foreach (var (id, unit) in new[] { (22, 0), (4, 1), (5, 2) })
        {
            // Item 21 is passed each time as the second argument; only the unit flags are checked.
            next.SetItem(shop.getShopItemByID(id), shop.getShopItemByID(21));
            Assert.Equal(new[] { unit == 0, unit == 1, unit == 2 }, new[] { next.InMinutes.activeSelf, next.InHours.activeSelf, next.InDays.activeSelf });
        }
    }

    [Fact]
    public void MoveModeDragsAPlantWithinItsBoundsAndTheNextLaunchKeepsWhereItWasPut()
    {
        string data = Game.NewFolder();
        var game = Panel(data, ("Points", 60), ("Item|80| Enabled", 1), ("Item|21| Enabled", 1));
        Transform plant = Item("Plant1");
        string at = At(plant.position);
        string y = at.Split(' ')[1];
        // The drag keeps the plant's screen y, so only x changes; outside move mode, the plant
        // stays at x 15.
        game.Play("press " + at, "move 200 " + y, "release");
        Assert.Equal(15f, plant.position.x, 2);

        // In move mode the drag goes right and then to screen x 0, and the plant stops at its
        // bound, −31. The second MoveItem tap leaves the mode.
        game.Play("tap MoveItem", "press " + at, "move 300 " + y, "move 0 " + y, "release", "tap MoveItem");
        Assert.False(GameMenu.instance.MoveItemsMode);
        Assert.Equal(-31f, plant.position.x, 2);
        // The position is stored in PlayerPrefs under a key that ends in the item id, 21.
        Assert.Equal(-31f, PlayerPrefs.GetFloat("OverridePos_21"), 2);
        // The quit saves, so the relaunch on the same folder can reload the position.
        game.Play("quit");

        Game.Launch(data).Play("wait 4");
        Assert.Equal(-31f, Item("Plant1").position.x, 2);
    }

    [Fact]
    public void APlantGrowsWithThePointsEarnedSinceItWasBoughtAgainOnResumeUpToItsFullSize()
    {
        // Bought at 200 points and now at 450, the plant has grown over 250 points to a scale of
        // 1.5.
        var game = Game.Launch(Game.NewFolder(), ("Points", 450), ("Item|21| Enabled", 1), ("Item|21| BuyPoints", 200)).Play("wait 4");
        Transform plant = Item("Plant1");
        Assert.Equal(1.5f, plant.localScale.y, 2);

        SaveGame.AddPoints(150);
        // Points added while running do not rescale the plant until a pause and resume: at 400
        // points earned it reaches 1.8.
        game.Play("wait 1");
        Assert.Equal(1.5f, plant.localScale.y, 2);
        game.Play("pause", "resume");
        Assert.Equal(1.8f, plant.localScale.y, 2);

        SaveGame.AddPoints(1000);
        game.Play("pause", "resume");
        // At 1400 points earned, the scale stops at 2, the full size.
        Assert.Equal(2f, plant.localScale.x, 2);
    }

    static string ClockText(DateTime t, int clockType)
    {
        // Clock type 0 subtracts 12 only above hour 12, so 12:05 stays "12:05" and 00:30 stays
        // "00:30". For 15:07, type 0 gives "03:07" and type 1 gives "15:07".
        int h = clockType == 0 && t.Hour > 12 ? t.Hour - 12 : t.Hour;
        return h.ToString("00") + ":" + t.Minute.ToString("00");
    }

    static void AssertShowsNow(Commands game, Zegar clock)
    {
        // Both the time before the wait and the time after it are accepted, so a minute that turns
        // during the wait still matches.
        DateTime before = DateTime.Now;
        game.Play("wait 0.1");
        string shown = "" + clock.H1.cyferka + clock.H2.cyferka + ":" + clock.M1.cyferka + clock.M2.cyferka;
        Assert.Contains(shown, new[] { ClockText(before, SaveGame.ClockType), ClockText(DateTime.Now, SaveGame.ClockType) });
        // The last digit's material is shifted along its texture by digit × width, so the shown
        // digit matches the text.
        Assert.Equal(clock.M2.cyferka * clock.M2.width, clock.M2.renderer.material.mainTextureOffset.x, 4);
    }

    [Fact]
    public void TheClockDropsInShowsTheTimeAndTheGuiClockFollowsItsPurchaseAndSale()
    {
        // The 1.5 s wait lets the clock fall and land before the checks.
        var game = Inventory(("Points", 300)).Play("tap KategoriaZegary", "wait 1", Row(0), "wait 1.5");
        Zegar clock = Item("Clock1").GetComponent<Zegar>();
        // Particles from the ground-hit emitter show that the drop-in reached the ground.
        Assert.True(clock._EmitterHitTheGround.particleCount > 0);
        Assert.Equal(1, SaveGame.GUIClock);
        AssertShowsNow(game, clock);
        // Switching to clock type 1, the 24-hour form of ClockText, the clock must follow at once.
        SaveGame.ClockType = 1;
        AssertShowsNow(game, clock);

        game.Play(Row(0), "wait 1");
        // Selling the clock, row 0 again, turns the GUI clock off.
        Assert.Equal(0, SaveGame.GUIClock);

        // The shop sends OnShopEventBuy 0.1 s after the purchase (Shop.RunNewItem).
        Shop.instance.BuyItem(62);
        // Resetting GUIClock right after BuyItem means that the 1 seen after the wait can only
        // come from the delayed event.
        SaveGame.GUIClock = 0;
        game.Play("wait 0.2");
        Assert.Equal(1, SaveGame.GUIClock);
    }

    [Fact]
    public void ChangeNameSavesAtMostEightCharactersAndTheInventoryShowsIt()
    {
        var game = Inventory(("Points", 60));
        TextMesh title = Find<InventoryPage>().Points;
        // The title reads "name: points", with the default name before any change.
        Assert.Equal("Fishy: 60 points", title.text);

        game.Play("tap ChangeName", "wait 1");
        Assert.Equal("Fishy", TouchScreenKeyboard.HostOpened.text);
        // Twelve characters are typed; only the first eight are saved under "Fish Name", and the
        // title shows them.
        game.Play("type Bubblesworth", "wait 1");
        Assert.Equal("Bubblesw", PlayerPrefs.GetString("Fish Name"));
        Assert.Equal("Bubblesw: 60 points", title.text);
    }

    static int[] ThemeIds()
    {
        // Ordered by x, so the ids read left to right as the carousel shows them.
        return Object.FindObjectsOfType(typeof(ThemeItem)).Cast<ThemeItem>().OrderBy(t => t.transform.position.x).Select(t => t.id).ToArray();
    }

    [Fact]
    public void ThemesListTheFreeAndTheOwnedOnesAndSelectingOneReloadsTheAquariumWithIt()
    {
        var game = Panel(Game.NewFolder(), ("Points", 5200), ("Theme Enabled", 1), ("Item|1| Enabled", 1), ("pl.lorlarix.iquarium.militarytheme", 1))
            .Play("tap ThemesSelector", "wait 1");
        // The last seeded key lists theme 9 after the free themes 0 to 3.
        Assert.Equal(new[] { 0, 1, 2, 3, 9 }, ThemeIds());

        // Four tiles to the left reach theme 9, the fifth tile. Selecting it goes to DemoPage
        // while the aquarium reloads, and the 3 s wait lets the theme's objects appear.
        Slide(game, 4).Play("tap SelectTheme", "wait 1");
        Assert.Equal(9, SaveGame.SelectedTheme);
        Assert.Equal(MenuState.DemoPage, Game.Page);
        game.Play("wait 3");
        Assert.NotNull(Find<MilitaryThemeBomby>());
        FishTextureChanger skin = Find<FishTextureChanger>();
        Assert.Same(skin.Military, skin.renderer.sharedMaterials[0].GetTexture("_MainTex"));
    }

    [Fact]
    public void AFreeThemeAboveThePointsShowsWhatItNeedsAndATapDoesNotSelectIt()
    {
        var game = Panel(Game.NewFolder(), ("Points", 4000), ("Theme Enabled", 1)).Play("tap ThemesSelector", "wait 1");
        ThemesPage page = Find<ThemesPage>();
        // After two tiles, the tap at 400 268 is on the theme needing 5000 points; with 4000
        // points the page stays put and shows the points needed.
        Slide(game, 2).Play("tap 400 268", "wait 2");
        Assert.Equal(MenuState.ThemeSelector, Game.Page);
        Assert.False(page.SelectButton.activeSelf);
        Assert.Equal("You need 5000 points", page.MorePoints.GetComponentInChildren<TextMesh>().text);

        Slide(game, -1);
        // One tile back, the affordable theme shows Select again, and nothing has been selected
        // yet.
        Assert.True(page.SelectButton.activeSelf);
        Assert.Equal(0, SaveGame.SelectedTheme);
    }

    [Fact]
    public void InTheMilitaryThemeEachLauncherFiresAtMostOnceAHalfSecondAndItsShotsExplode()
    {
        // Theme 9 is seeded as selected, so this launch opens in the military theme without using
        // the theme page.
        var game = Game.Launch(Game.NewFolder(), ("Points", 5200), ("Selected Theme", 9)).Play("wait 4");
        string ship = "tap " + At(Find<MilitaryThemeBomby>().transform.position);
        string submarine = "tap " + At(Find<MilitaryThemeTorpedy>().transform.position);
        // Two quick taps on the ship fire only one bomb; the submarine fires one torpedo.
        game.Play(ship, ship, submarine);
        Assert.Single(Object.FindObjectsOfType(typeof(BombAI)));
        Assert.Single(Object.FindObjectsOfType(typeof(TorpedoAI)));
        // After half a second, the ship can fire again, so there are two bombs.
        game.Play("wait 0.5", ship);
        BombAI[] bombs = Object.FindObjectsOfType(typeof(BombAI)).Cast<BombAI>().ToArray();
        TorpedoAI torpedo = Find<TorpedoAI>();
        Assert.Equal(2, bombs.Length);

        game.Play("wait 4.5");
        // Unity objects that have been destroyed compare equal to null, so each shot counts as
        // done when it is gone or when its mesh is hidden and its explosion has particles.
        Assert.All(bombs, b => Assert.True(b == null || (!b.BulletMesh.activeSelf && b.Boom.particleCount > 0)));
        Assert.True(torpedo == null || (!torpedo.BulletMesh.activeSelf && torpedo.Boom.particleCount > 0));
        game.Play("wait 4.5");
        Assert.Empty(Object.FindObjectsOfType(typeof(BombAI)));
        Assert.Empty(Object.FindObjectsOfType(typeof(TorpedoAI)));
    }
}
