/*
 * Covers the store, restore, free points, cloud save, sign-in, achievements, reminders, analytics
 * and the rating prompt. The tests observe the effects through the engine's printed lines, the
 * JSON file that PlayGameServices.CloudFile names, and GoogleIAB.RecordPurchaseForTest, which
 * makes the billing answer paid for one product. Products are read by index from Store.instance,
 * and carousels are moved with Select. The cloud tests launch through Launch, so the wrapper's
 * statics start fresh. Each test that sets CloudFile or a static event handler undoes it in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

// The in-app store and its pages, restore, free points, the cloud save, sign-in and
// achievements, reminders, analytics and the rating prompt.
public class StoreTests
{
    /// <summary>
    /// Unlike the start tests' save, this one sets FirstTime, so launches open on Panel.
    /// </summary>
    static readonly (string, int)[] Past = { ("Points", 3), ("Theme Enabled", 1), ("FirstTime", 1) };
    /// <summary>
    /// From Panel, the options are reached through News.
    /// </summary>
    static readonly string[] ToOptions = { "tap News", "wait 1", "tap Options", "wait 1" };
    const string Prompt = "Review prompt: ";

    static CProduct Product(int index)
    {
        return Store.instance.getProduct(index);
    }

    static int[] Owned()
    {
        // One amount per product, in index order.
        return Enumerable.Range(0, Store.instance.getProductsNo()).Select(i => Product(i).amount).ToArray();
    }

    // The tiles in the carousel of the page with that script.
    static int Listed(Type page)
    {
        Component script = (Component)Object.FindObjectOfType(page);
        IAPSelector selector = script.GetComponent<MenuPage>().GetComponentInChildren<IAPSelector>();
        // Each child of the carousel root is one tile.
        return selector.SelectorRoot.transform.childCount;
    }

    // Drags the carousel of the page shown to the slot (8 units a slot, the drag counting 1.6 times).
    static Commands Select(Commands game, int slot)
    {
        // This is the same five-step drag as the shop tests' Slide, always starting at x 700; slot
        // 2 ends at x 418.
        game.Play("press 700 268");
        for (int i = 1; i <= 5; i++)
        {
            game.Play("move " + (700 - 141 * slot * i / 5) + " 268");
        }
        return game.Play("release", "wait 1");
    }

    static bool Ready()
    {
        // Reports whether the Game Center wrapper counts as signed in.
        return TSingleton<IDGameCenterWrapper>.singleton.IsGameCenterReady();
    }

    // The saved game the cloud holds (UTF-16 JSON, in base64 in the file), or null.
    static string CloudData()
    {
        if (!File.Exists(PlayGameServices.CloudFile))
        {
            return null;
        }
        // The first group is the base64 text stored under "data".
        return Regex.Match(File.ReadAllText(PlayGameServices.CloudFile), "\"data\": \"([^\"]*)\"").Groups[1].Value;
    }

    // The points in that saved game, or null.
    static string CloudPoints()
    {
        string data = CloudData();
        if (data == null)
        {
            return null;
        }
        // Encoding.Unicode is little-endian UTF-16, the encoding the saved JSON uses; the points
        // are kept there as quoted digits.
        string json = System.Text.Encoding.Unicode.GetString(Convert.FromBase64String(data));
        return Regex.Match(json, "\"Points\":\"(\\d+)\"").Groups[1].Value;
    }

    // A launch is a new process on the device, where the cloud wrapper's statics start with no
    // transfer in flight and nothing sent or downloaded yet; an earlier test may have left them so.
    static Commands Launch(string data, params (string, int)[] save)
    {
        foreach (string field in new[] { "m_bIsSendingData", "m_bIsLoadingData", "m_tCurrentCRC" })
        {
            // The two flags go back to false and the CRC to null. A field name that no longer
            // matched would make GetField return null, and SetValue would then throw.
            typeof(IDCloudWrapperAndroid).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, field == "m_tCurrentCRC" ? null : (object)false);
        }
        IDCloudWrapper.ClearDownloadedData();
        return Game.Launch(data, save);
    }

    [Fact]
    public void IapPageListsWhatIsNotOwnedAndGrantsOnlyAPaidProductOnceKeptAtTheNextLaunch()
    {
        string data = Game.NewFolder();
        var game = Game.Launch(data, Past).Play("wait 4", "tap IAPMenu", "wait 1");
        // Ten tiles on a fresh save.
        Assert.Equal(10, Listed(typeof(IAPPage)));

        // Slot 2 is product 1, the pirate theme; the billing answers unpaid.
        Select(game, 2).Play("tap BuyIAP", "wait 1");
        // An unpaid answer returns to Panel and grants nothing: the amount is 0, the pref under
        // the product id is 0, and the points are still 3.
        Assert.Equal(MenuState.Panel, Game.Page);
        Assert.Equal(0, Product(1).amount);
        Assert.Equal(0, PlayerPrefs.GetInt(Product(1).id));
        Assert.Equal(3, SaveGame.Points);

        // Once the billing holds the purchase, the same buy grants the theme, and theme 4 is
        // listed among the themes.
        GoogleIAB.RecordPurchaseForTest(Product(1).id);
        game.Play("tap IAPMenu", "wait 1");
        Select(game, 2).Play("tap BuyIAP", "wait 1", "tap ThemesSelector", "wait 1");
        Assert.Equal(1, Product(1).amount);
        Assert.Contains(4, Object.FindObjectsOfType(typeof(ThemeItem)).Select(t => ((ThemeItem)t).id));

        // Bought again (the billing answers paid again), it grants nothing more.
        int points = SaveGame.Points;
        Store.instance.BuyItem(1);
        game.Play("wait 1");
        Assert.Equal(points, SaveGame.Points);
        Assert.Equal(0, SaveGame.ExtraPoints);

        // The relaunch keeps the amount and lists one tile fewer, since the owned product drops
        // out.
        Game.Launch(data).Play("wait 4", "tap IAPMenu", "wait 1");
        Assert.Equal(1, Product(1).amount);
        Assert.Equal(9, Listed(typeof(IAPPage)));
    }

    [Fact]
    public void BuyPointsPageListsThePointPacksAndATapOnTheSpecialPackGrantsItsFourThemes()
    {
        var game = Game.Launch(Game.NewFolder(), Past).Play("wait 4", "tap OpenInventory", "wait 1", "tap Credits", "wait 1");
        Assert.Equal(MenuState.BuyPoints, Game.Page);
        // The offer wall, the points pack, the two themes with points and the pack.
        Assert.Equal(5, Listed(typeof(BuyPointsPage)));

        // Slot 4 is the pack, product 8. Once it is paid, its tap sets products 2, 4, 6, 7 and 8
        // to owned.
        GoogleIAB.RecordPurchaseForTest(Product(8).id);
        Select(game, 4).Play("tap 400 268", "wait 1");
        Assert.Equal(new[] { 0, 0, 1, 0, 1, 0, 1, 1, 1 }, Owned());
        Assert.True(Store.instance.isWholePackBought());

        game.Play("tap OpenInventory", "wait 1", "tap Credits", "wait 1");
        // With the themes owned, the tiles drop from 5 to 3.
        Assert.Equal(3, Listed(typeof(BuyPointsPage)));
    }

    [Fact]
    public void RestoreAsksTheBillingForTheStoresProductsAndGrantsOnlyWhatItHolds()
    {
        List<string> asked = new List<string>();
        // The query event is static, so the handler is removed in finally.
        Action<List<GooglePurchase>, List<GoogleSkuInfo>> seen = (purchases, skus) => asked.AddRange(skus.Select(s => s.productId));
        GoogleIABManager.queryInventorySucceededEvent += seen;
        try
        {
            var game = Game.Launch(Game.NewFolder(), Past).Play("wait 4", "tap IAPMenu", "wait 1", "tap RestoreTransactions", "wait 1");
            Assert.Equal(0, Product(3).amount);
            // Restore asks about all nine products; order is ignored.
            Assert.Equal(Enumerable.Range(0, 9).Select(i => Product(i).id).OrderBy(id => id), asked.OrderBy(id => id));

            // Only the recorded product 3 is granted, and its pref is set to 1.
            GoogleIAB.RecordPurchaseForTest(Product(3).id);
            game.Play("tap IAPMenu", "wait 1", "tap RestoreTransactions", "wait 1");
            Assert.Equal(1, Product(3).amount);
            Assert.Equal(1, PlayerPrefs.GetInt(Product(3).id));
        }
        finally
        {
            GoogleIABManager.queryInventorySucceededEvent -= seen;
        }
    }

    [Fact]
    public void FreePointsOpenTheOfferWallAndEarnedPointsAreAddedAndSentToTheCloud()
    {
        // Launch resets the cloud state before the offer-wall test.
        var game = Launch(Game.NewFolder(), ("Points", 17), ("FirstTime", 1)).Play("wait 4", "tap OpenInventory", "wait 1", "tap Credits", "wait 1");
        int mark = Engine.Printed.Count;
        game.Play("tap BuyIAP", "wait 1");
        Assert.Contains("Tapjoy: offer wall shown", Game.PrintedSince(mark));

        Tapjoy.instance.HandleTapPointsEarned(25);
        // 17 + 25 = 42, written to the prefs at once and to the cloud within the 6 s wait.
        Assert.Equal(42, PlayerPrefs.GetInt("Points"));
        game.Play("wait 6");
        Assert.Equal("42", CloudPoints());
    }

    [Fact]
    public void CloudSendsChangedPointsAndAnotherDeviceSharingItGetsThemAfterSignIn()
    {
        // A fresh cloud file for each test, cleared in finally.
        PlayGameServices.CloudFile = Path.Combine(Game.NewFolder(), "cloud.json");
        try
        {
            var game = Launch(Game.NewFolder(), ("Points", 60), ("FirstTime", 1)).Play("wait 4");
            // Nothing is sent at launch while the points are unchanged.
            Assert.Null(CloudPoints());
            SaveGame.AddPoints(4);
            game.Play("wait 1");
            // 60 + 4 = 64, sent within a second of the change.
            Assert.Equal("64", CloudPoints());

            // Another device saves 50 points; signing in again loads them, the merge keeps the
            // higher 64 and sends them, since the cloud no longer holds what this device sent.
            string sent = CloudData();
            string other = System.Text.Encoding.Unicode.GetString(Convert.FromBase64String(sent)).Replace("\"Points\":\"64\"", "\"Points\":\"50\"");
            File.WriteAllText(PlayGameServices.CloudFile, File.ReadAllText(PlayGameServices.CloudFile).Replace(sent, Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(other))));
            Assert.Equal("50", CloudPoints());
            // The first GooglePlus tap signs out, and the second signs in, which loads the cloud.
            game.Play(ToOptions).Play("tap GooglePlus", "wait 1", "tap GooglePlus", "wait 1");
            Assert.Equal(64, SaveGame.Points);
            Assert.Equal("64", CloudPoints());

            // A new folder holding 5 points acts as another device; it gets the cloud's 64 and
            // saves it to its prefs.
            Launch(Game.NewFolder(), ("Points", 5), ("FirstTime", 1)).Play("wait 4");
            Assert.Equal(64, SaveGame.Points);
            Assert.Equal(64, PlayerPrefs.GetInt("Points"));
        }
        finally
        {
            PlayGameServices.CloudFile = null;
        }
    }

    [Fact]
    public void CloudTurnedOffSendsNothingAndTheMergeKeepsHigherLocalPoints()
    {
        PlayGameServices.CloudFile = Path.Combine(Game.NewFolder(), "cloud.json");
        try
        {
            var game = Launch(Game.NewFolder(), ("Points", 70), ("FirstTime", 1)).Play("wait 4");
            SaveGame.AddPoints(1);
            // 70 + 1 = 71 is in the cloud before the iCloud tap turns syncing off, so the later 10
            // points are never sent.
            game.Play(ToOptions).Play("tap iCloud", "wait 1");
            Assert.False(IDCloudWrapper.CloudEnabled);
            SaveGame.AddPoints(10);
            game.Play("wait 6");
            Assert.Equal("71", CloudPoints());

            Launch(Game.NewFolder(), ("Points", 90), ("FirstTime", 1)).Play("wait 4");
            // The next launch, with 90 local points, keeps 90 over the cloud's 71 and sends it.
            Assert.Equal(90, SaveGame.Points);
            Assert.Equal("90", CloudPoints());
        }
        finally
        {
            PlayGameServices.CloudFile = null;
        }
    }

    [Fact]
    public void GooglePlusSignsOutAndInAndGameCenterSignsInFirstThenShowsAndKeepsAchievements()
    {
        string data = Game.NewFolder();
        // DataPath is set first so that SaveTime writes into the folder this launch reads; the
        // first launch is dated eight days back.
        Engine.DataPath = data;
        Util.SaveTime("DateStartGame", DateTime.Now.AddDays(-8));
        var game = Game.Launch(data, ("Points", 5), ("Theme Enabled", 1), ("FirstTime", 1), ("achiev_itme|90", 1)).Play("wait 4");
        // With 5 points, the launch signs in silently.
        Assert.True(Ready());
        OptionsPage options = (OptionsPage)Object.FindObjectOfType(typeof(OptionsPage));
        game.Play(ToOptions).Play("tap GooglePlus", "wait 1");
        Assert.False(Ready());
        Assert.Equal("Off", options.GooglePlusText.text);
        game.Play("tap GooglePlus", "wait 1");
        Assert.True(Ready());
        Assert.Equal("On", options.GooglePlusText.text);

        // Signed out, a plant, a stone, the driftwood, the clock, a backdrop and the wreck are bought
        // (a quarter of the four plants, half the four backdrops with backdrop 90 bought before, a
        // third of the three rocks, driftwoods and clocks, the wreck's own whole); the Game Center
        // button signs in, then sends the week since the first launch and shows the achievements.
        game.Play("tap GooglePlus", "wait 1", "tap MainPanel", "wait 1", "tap MainPanel", "wait 1");
        foreach (int id in new[] { 21, 31, 41, 62, 81, 51 })
        {
            Shop.instance.BuyItem(id);
        }
        // E07 completes from the purchases even while signed out.
        Assert.True(TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted("ACHIEVEMENT_ID_E07"));
        int mark = Engine.Printed.Count;
        game.Play("tap GameCenter", "wait 1");
        Assert.True(Ready());
        Assert.Contains("Play Games: achievement unlocked ACHIEVEMENT_ID_E05", Game.PrintedSince(mark));
        Assert.Contains(Game.PrintedSince(mark), l => l.StartsWith("Play Games: achievements shown"));

        // Partial progress is kept in the secure prefs on pause.
        game.Play("pause");
        // The count key gives how many cached id and value pairs to read.
        var kept = Enumerable.Range(0, PlayerPrefsWrapper.GetIntSecure("NumCashedAchievements")).ToDictionary(
            i => PlayerPrefsWrapper.GetStringSecure("Achieve_Cashed_id" + i, ""), i => PlayerPrefsWrapper.GetFloatSecure("Achieve_Cashed_val" + i));
        Assert.Equal(27, kept["ACHIEVEMENT_ID_E08"]);
        // Progress is kept in whole percent: a quarter is 25, a third 33 and a half 50.
        Assert.Equal(new float[] { 25, 33, 33, 33, 50 }, new[] { "M10", "M14", "M11", "M12", "M13" }.Select(a => kept["ACHIEVEMENT_ID_" + a]));
    }

    [Fact]
    public void AVisitTheDayAfterTheLastExtendsTheStreakOfDaysAndOneTheSameDayLeavesIt()
    {
        // The day must not turn between the saved exit and the launch.
        while (DateTime.Now.TimeOfDay > new TimeSpan(23, 59, 30))
        {
            System.Threading.Thread.Sleep(1000);
        }
        // An exit at noon yesterday raises the day visits from 3 to 4 and completes E02; an exit
        // today leaves 3.
        foreach (var (exit, visits, fourDays) in new[] { (DateTime.Today.AddHours(-12), 4, true), (DateTime.Now, 3, false) })
        {
            string data = Game.NewFolder();
            Engine.DataPath = data;
            Util.SaveTime("ExitTime", exit);
            Game.Launch(data, ("Points", 5), ("FirstTime", 1), ("Statistics_DayVisits", 3)).Play("wait 4");
            Assert.Equal(visits, SaveGame.Statistics_DayVisits);
            Assert.Equal(fourDays, TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted("ACHIEVEMENT_ID_E02"));
        }
    }

    [Fact]
    public void NoSilentSignInBelowFivePointsOrAfterSigningOut()
    {
        // Below five points, there is no silent sign-in.
        Game.Launch(Game.NewFolder(), ("Points", 4), ("FirstTime", 1)).Play("wait 4");
        Assert.False(Ready());

        string data = Game.NewFolder();
        // After signing out, a relaunch on the same folder stays signed out.
        Game.Launch(data, ("Points", 5), ("FirstTime", 1)).Play("wait 4").Play(ToOptions).Play("tap GooglePlus", "wait 1");
        Assert.False(Ready());
        Game.Launch(data).Play("wait 4");
        Assert.False(Ready());
    }

    [Fact]
    public void RemindersAreScheduledOnPauseAndQuitAndCancelledAtLaunchAndResume()
    {
        // The third reminder has no fixed delay, so it is matched only by how its line ends.
        string[] texts = { "in 604800 s: iQuarium - Your fish misses you!", "in 1814400 s: iQuarium - Your fish has been waiting for you for three weeks!",
            "s: iQuarium - You have enough points for a new item!" };
        // For each text, tells whether a scheduled-notification line since the mark ends with it.
        Func<int, bool[]> scheduled = mark => texts.Select(t => Game.PrintedSince(mark).Any(l => l.StartsWith("Notification scheduled") && l.EndsWith(t))).ToArray();
        var game = Game.Launch(Game.NewFolder(), Past).Play("wait 4");
        // Launching cancels all pending reminders.
        Assert.Contains("Notifications cancelled", Engine.Printed);

        int mark = Engine.Printed.Count;
        game.Play("pause");
        Assert.Equal(new[] { true, true, true }, scheduled(mark));
        mark = Engine.Printed.Count;
        game.Play("resume");
        // A resume only cancels the reminders and schedules none; analytics lines are ignored.
        Assert.Equal(new[] { "> resume", "Notifications cancelled" }, Game.PrintedSince(mark).Where(l => !l.StartsWith("Flurry")));
        mark = Engine.Printed.Count;
        game.Play("key Escape", "wait 1", "tap Yes", "wait 3");
        Assert.Equal(new[] { true, true, true }, scheduled(mark));
    }

    [Fact]
    public void AnalyticsSessionStartsFirstAndTheGamesEventsReachFlurry()
    {
        Game.Launch(Game.NewFolder(), Past).Play("wait 4", "tap IAPMenu", "wait 1", "tap MainPanel", "wait 1", "pause");
        // The first Flurry line is the session start.
        string[] flurry = Engine.Printed.Where(l => l.StartsWith("Flurry: ")).ToArray();
        Assert.Equal("Flurry: session started with key YOUR_FLURRY_API_KEY_2", flurry[0]);
        // "Flurry: " is 8 characters long; Distinct counts repeated events once, in order of their
        // first appearance.
        Assert.Equal(new[] { "event Start Game", "event Enter Game (timed)", "event IAP Menu Pressed", "event Exit IAP", "timed event ended Enter Game", "event Left Game" },
            flurry.Skip(1).Select(l => l.Substring(8)).Distinct());
    }

    [Fact]
    public void APurchaseAllowsTheRatingPromptTenSecondsLaterAndAtLaterLaunches()
    {
        string data = Game.NewFolder();
        var game = Game.Launch(data, ("Points", 1000), ("Theme Enabled", 1), ("FirstTime", 1)).Play("wait 4");
        // With 1000 points, buying item 51 is the purchase that allows the prompt.
        Shop.instance.BuyItem(51);
        game.Play("wait 9");
        // At 9 s the prompt is allowed but not yet shown; by 11 s it has been printed.
        Assert.Equal(1, PlayerPrefs.GetInt("RatingsAskingAllowed"));
        Assert.DoesNotContain(Engine.Printed, l => l.StartsWith(Prompt));
        game.Play("wait 2");
        Assert.Contains(Prompt + "Enjoying your aquarium? - If you like your aquarium, please take a moment to rate it. Thank you!", Engine.Printed);

        // SaveGame starts with the aquarium level, 2 s after the launch; the prompt speaks the
        // language chosen.
        game = Game.Launch(data, ("Language", (int)LocalizationManager.ELanguageID.POLISH)).Play("wait 11");
        // The relaunch with the language seeded shows no prompt at 11 s and shows it in the chosen
        // language by 13 s.
        Assert.DoesNotContain(Engine.Printed, l => l.StartsWith(Prompt));
        game.Play("wait 2");
        Assert.Contains(Prompt + "Podoba ci się twoje akwarium? - Jeśli podoba ci się twoje akwarium, poświęć chwilę, aby je ocenić. Dziękujemy!", Engine.Printed);
    }
}
