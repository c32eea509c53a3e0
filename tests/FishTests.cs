/*
 * Each test launches the game through Game.Launch with a save table, which starts from Tank and is
 * often extended by With. It then drives the game with text commands such as wait, tap, press,
 * move, release, pause, resume and quit. It checks live objects found with
 * Object.FindObjectsOfType, along with PlayerPrefs and the SaveGame statics. Until advances
 * simulated time in 0.1-second steps until a condition holds, and TapRow turns an inventory row
 * into a tap at its screen point. Handlers added to static events are removed in finally blocks,
 * because those events outlive any one launch.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

// The fish: feeding, choosing the food, moods, taps on the glass, finger play, a second fish, the
// dirty glass and a destroyed fish leaving the population.
public class FishTests
{
    // Past the tutorial, the fish (save id 1), orange food (2) and the water that brings the finger (80).
    static readonly (string, int)[] Tank =
    {
        ("Points", 100), ("FirstTime", 1), ("Theme Enabled", 1), ("CurrentStage", 21),
        ("Item|1| Enabled", 1), ("Item|2| Enabled", 1), ("Item|80| Enabled", 1)
    };

    /// <summary>
    /// Tank's pairs come first and the extra pairs after them, and Launch writes them in that
    /// order, so an extra key that repeats a Tank key overwrites it. For example, With(("Status
    /// glod", 3000)) yields eight pairs.
    /// </summary>
    static (string, int)[] With(params (string, int)[] more)
    {
        return Tank.Concat(more).ToArray();
    }

    /// <summary>
    /// Sorting by _FishID makes index 0 the first fish and index 1 the second one once a second
    /// fish exists.
    /// </summary>
    static FishAI[] Fish()
    {
        return Object.FindObjectsOfType(typeof(FishAI)).Cast<FishAI>().OrderBy(f => f._FishID).ToArray();
    }

    /// <summary>
    /// The order is not fixed, so callers only use Single or Length on the result.
    /// </summary>
    static Jedzenie[] Food()
    {
        return Object.FindObjectsOfType(typeof(Jedzenie)).Cast<Jedzenie>().ToArray();
    }

    // The skin the fish shows, or is blending to.
    static string Skin(FishAI fish)
    {
        // This reads the first material of the child's renderer. A shader whose name ends in
        // "Blend" keeps its target skin in _MainTex2, so that slot is read instead of _MainTex.
        Material skin = fish.GetComponentInChildren<FishTextureChanger>().renderer.sharedMaterials[0];
        return skin.GetTexture(skin.shader.name.EndsWith("Blend") ? "_MainTex2" : "_MainTex").name;
    }

    static bool Calm(FishAI fish)
    {
        // These two AI states count as idle, and tests wait for one of them before the next burst
        // of taps.
        return fish.AkutalneAI == "Plywanie" || fish.AkutalneAI == "Rozgladanie";
    }

    // Plays tenths of a second until the condition holds; false if it never did within the time.
    static bool Until(Commands game, Func<bool> done, float seconds)
    {
        // The condition is tested before each 0.1-second wait and once more on return, so a
        // condition that first holds after the last wait still passes. A limit of 20 gives about
        // 200 waits.
        for (float t = 0; t < seconds && !done(); t += 0.1f)
        {
            game.Play("wait 0.1");
        }
        return done();
    }

    static string TapRow(int saveId)
    {
        // First throws when no row has that save_id, so the inventory must already be open. The
        // GUI camera is used because the rows sit on the GUI layer.
        ShopItem row = Object.FindObjectsOfType(typeof(ShopItem)).Cast<ShopItem>().First(r => r.save_id == saveId);
        Vector3 p = GameMenu.instance.GUICamera.WorldToScreenPoint(row.transform.position);
        return "tap " + (int)p.x + " " + (int)p.y;
    }

    static void SaveTime(string key, DateTime time)
    {
        // The time is written with the en-US date pattern whatever the machine's culture is.
        PlayerPrefs.SetString(key, time.ToString(new CultureInfo("en-US").DateTimeFormat));
    }

    [Fact]
    public void FoodButtonThenATapDropsFoodTheFishSwimsToAndEatsHungerResetsMoodAndSkinFollow()
    {
        // A hunger status of 3000 starts the fish on its second skin with mood speed 2.0, the same
        // as 3000 minutes away gives in the time-away test.
        var game = Game.Launch(Game.NewFolder(), With(("Status glod", 3000))).Play("wait 4");
        FishAI fish = Fish().Single();
        Assert.Equal("Orange_2", Skin(fish));
        Assert.Equal(2.0f, SaveGame.instance.mood_speed_modifier);

        // The Food button only enters feeding mode; the next tap drops a single food, leaves the
        // mode and turns off the FoodManager.
        game.Play("tap Food");
        Assert.True(GameMenu.instance.KarmienieMode);
        game.Play("tap 400 300");
        Jedzenie food = Food().Single();
        // No FoodType is saved and only item 2 is on, so the food is orange.
        Assert.Equal(Jedzenie.EFoodType.Orange, food._FoodType);
        Assert.False(GameMenu.instance.KarmienieMode);
        Assert.False(((FoodManager)Object.FindObjectOfType(typeof(FoodManager))).enabled);

        var states = new HashSet<string>();
        // States are sampled once per 0.1-second step, so a state shorter than one step could go
        // unrecorded.
        Assert.True(Until(game, () => { states.Add(fish.AkutalneAI); return food == null; }, 20));
        Assert.Contains("Plywanie do Jedzenia", states);
        Assert.Contains("Zjada Jedzenie", states);
        // Eating resets hunger to 0, which brings back the first skin and mood speed 1.0.
        Assert.Equal(0, SaveGame.HungerMinutes);
        Assert.Equal("Orange_1", Skin(fish));
        Assert.Equal(1.0f, SaveGame.instance.mood_speed_modifier);
    }

    [Fact]
    public void BuyingAFoodSelectsItsKindAndBuyingItAgainDeselectsIt()
    {
        var game = Game.Launch(Game.NewFolder(), Tank).Play("wait 4", "tap OpenInventory", "wait 1");
        // Buying item 3 makes blue the food kind, marks a food as selected and turns item 2 off,
        // so only one food kind is enabled at a time.
        game.Play(TapRow(3), "wait 1");
        Assert.Equal(Jedzenie.EFoodType.Blue, SaveGame.FoodType);
        Assert.Equal((1, 1, 0), (SaveGame.JedzenieSelected, SaveGame.getItemEnabled(3), SaveGame.getItemEnabled(2)));

        // The purchase shows Standby, whose (hidden) Food button turns feeding on as well.
        game.Play("tap Food", "tap 400 300");
        Assert.Equal(MenuState.Standby, Game.Page);
        Jedzenie food = Food().Single();
        Assert.Equal(Jedzenie.EFoodType.Blue, food._FoodType);
        // The food sinks by more than 0.1 in half a second while its z stays the same to one
        // decimal place.
        Vector3 dropped = food.transform.position;
        game.Play("wait 0.5");
        Assert.True(food.transform.position.y < dropped.y - 0.1f);
        Assert.Equal(dropped.z, food.transform.position.z, 1);

        // Going back through the main panel and buying row 3 again clears both the selection and
        // item 3.
        game.Play("tap MainPanel", "wait 1", "tap OpenInventory", "wait 1").Play(TapRow(3), "wait 0.5");
        Assert.Equal((0, 0), (SaveGame.JedzenieSelected, SaveGame.getItemEnabled(3)));
    }

    [Fact]
    public void HungerFromTimeAwaySetsMoodSpeedAndSkinPerColourAndThemesFiveAndNineHaveTheirOwn()
    {
        // A fish colour of 1 gives the Blue skins, where the default gives Orange.
        var game = Game.Launch(Game.NewFolder(), With(("FishColour", 1))).Play("wait 4");
        FishAI fish = Fish().Single();
        Assert.Equal("Blue_1", Skin(fish));
        // Each tuple holds minutes away, the skin expected after resuming, and the mood speed.
        foreach (var (away, skin, speed) in new[] { (3000, "Blue_2", 2.0f), (5000, "Blue_3", 0.49f) })
        {
            // The date is written while paused so that the resume measures the time away from it.
            game.Play("pause");
            SaveGame.SaveDate(DateTime.Now.AddMinutes(-away));
            game.Play("resume", "wait 0.2");
            Assert.Equal(skin, Skin(fish));
            Assert.Equal(speed, SaveGame.instance.mood_speed_modifier);
        }

        foreach (var (theme, skin) in new[] { (5, "Zombie"), (9, "Military") })
        {
            // Every theme gets a fresh launch; even with 8000 hunger it shows its own skin and
            // keeps mood speed 1.0.
            Game.Launch(Game.NewFolder(), With(("Selected Theme", theme), ("Status glod", 8000))).Play("wait 4");
            Assert.Equal(skin, Skin(Fish().Single()));
            Assert.Equal(1.0f, SaveGame.instance.mood_speed_modifier);
        }
    }

    [Fact]
    public void FourTapsMakeTheFishFleeAndHideOneUpsetsItTwoDrawItThreeDoNothing()
    {
        int scared = 0;
        Action onScared = () => scared++;
        // The handler counts scares; it is removed in finally because a static event keeps it
        // across launches.
        AkcjeUzytkownika.EventScaredFish += onScared;
        try
        {
            var game = Game.Launch(Game.NewFolder(), Tank).Play("wait 4");
            FishAI fish = Fish().Single();
            bool hid = false;
            // Bursts of four taps repeat until a hide has been seen, with at most seven bursts
            // allowed. Each burst must start a flight and raise the scare count to the burst
            // number.
            for (int scare = 1; !hid; scare++)
            {
                Assert.True(scare < 8);
                game.Play("tap 400 300", "tap 400 300", "tap 400 300", "tap 400 300", "wait 0.2");
                Assert.Equal("Ucieka", fish.AkutalneAI);
                Assert.Equal(scare, scared);
                // The hid flag stays set once any poll sees "Ukryta" on the way back to calm.
                Assert.True(Until(game, () => { hid |= fish.AkutalneAI == "Ukryta"; return Calm(fish); }, 20));
            }

            game.Play("tap 400 300", "wait 0.2");
            Assert.Equal("Zdenerwowana", fish.AkutalneAI);
            Assert.True(Until(game, () => Calm(fish), 15));

            // Two taps send the fish to the interesting point nearest the tapped spot. That spot
            // is converted to world space at depth 140 and must lie within 1 unit of such a point.
            game.Play("tap 400 300", "tap 400 300", "wait 0.2");
            Assert.Equal("Plynie do Ciekawego", fish.AkutalneAI);
            Vector3 tapped = Camera.main.ScreenToWorldPoint(new Vector3(400, 300, 140));
            Assert.InRange(Vector3.Distance(tapped, AkcjeUzytkownika.instance.getNearestCiekawe(tapped)), 0, 1);
            Assert.True(Until(game, () => Calm(fish), 15));

            int before = scared;
            // Three taps change nothing: the fish stays calm and no scare is counted.
            game.Play("tap 400 300", "tap 400 300", "tap 400 300", "wait 0.5");
            Assert.True(Calm(fish));
            Assert.Equal(before, scared);
        }
        finally
        {
            AkcjeUzytkownika.EventScaredFish -= onScared;
        }
    }

    [Fact]
    public void AFingerHeldOnTheGlassDrawsTheFishAndLongPlayIsCounted()
    {
        int played = 0;
        // The handler keeps the count passed by the most recent event, not the number of events.
        Action<int> onPlayed = n => played = n;
        Palec.EventPlayedWithFish += onPlayed;
        try
        {
            // Press holds a finger on the glass until the later release.
            var game = Game.Launch(Game.NewFolder(), Tank).Play("wait 4", "press 400 300");
            FishAI fish = Fish().Single();
            // The fish must start toward the finger within 2 seconds, look at it within 30, and
            // have the play counted within 15 more.
            Assert.True(Until(game, () => fish.AkutalneAI == "Plynie do palca", 2));
            Assert.True(Until(game, () => fish.AkutalneAI == "Patrzy na palec", 30));
            Assert.True(Until(game, () => played == 1, 15));
            Assert.Equal(1, SaveGame.Statistics_PlayWith);
            game.Play("release");
            Assert.NotEqual("Patrzy na palec", fish.AkutalneAI);
        }
        finally
        {
            Palec.EventPlayedWithFish -= onPlayed;
        }
    }

    // The stone of love's fade (0 hidden, 1 shown).
    static float Blend(Material stone)
    {
        // The stub Material keeps floats in a private m_Floats dictionary, read here by
        // reflection. A _Blend that was never set gives 0.
        var floats = (Dictionary<string, float>)typeof(Material).GetField("m_Floats", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(stone);
        return floats.GetValueOrDefault("_Blend");
    }

    // Feeds the love food a day and a half after the last time; 1 if a new fish is on its way.
    static int FeedOnAStraightDay(Commands game)
    {
        // The last love food is dated 36 hours back; the helper then feeds and waits until every
        // food is eaten before reading AddNewFish.
        SaveTime("TimeAteAphrodisiac", DateTime.Now.AddHours(-36));
        game.Play("tap Food", "tap 400 300");
        Assert.True(Until(game, () => Food().Length == 0, 25));
        return PlayerPrefs.GetInt("AddNewFish");
    }

    [Fact]
    public void AphrodisiacOnStraightDaysBringsASecondFishTwelveHoursLaterThatEatsAndKeepsItsColour()
    {
        // The first straight day's roll fails at 0.1 and passes with the stone of love's 0.2 more;
        // the stone fades in as the fish eats the love food.
        Assert.Equal(0, FeedOnAStraightDay(Game.Launch(Game.NewFolder(), With(("Item|5| Enabled", 1), ("FoodType", 3))).Play("wait 4")));
        // The same folder is relaunched at the end to check what was saved.
        string data = Game.NewFolder();
        // Item 77 puts the stone of love in the tank; item 5 and food type 3 give the love food.
        var game = Game.Launch(data, With(("Item|5| Enabled", 1), ("FoodType", 3), ("Item|77| Enabled", 1))).Play("wait 4");
        Material stone = ((ItemStoneOfLove)Object.FindObjectOfType(typeof(ItemStoneOfLove))).renderer.material;
        Assert.Equal(0, Blend(stone));
        Assert.Equal(1, FeedOnAStraightDay(game));
        Assert.True(Until(game, () => Blend(stone) == 1, 1));

        // At 11 hours since TimeAddNewFish a resume adds no fish, and at 13 hours it adds the one
        // with ID 1, so the threshold lies between the two.
        SaveTime("TimeAddNewFish", DateTime.Now.AddHours(-11));
        game.Play("pause", "resume");
        Assert.Single(Fish());
        SaveTime("TimeAddNewFish", DateTime.Now.AddHours(-13));
        game.Play("pause", "resume", "wait 0.2");
        Assert.Equal(new[] { 0, 1 }, Fish().Select(f => f._FishID));
        Assert.Equal(1, PlayerPrefs.GetInt("NumExtraFish"));

        SaveGame.FoodType = Jedzenie.EFoodType.Blue;
        FishAI second = Fish()[1];
        // Blue food is dropped at the second fish's screen x, with y clamped to 150 to 400, until
        // its saved colour turns Blue, for at most ten drops.
        for (int drop = 0; PlayerPrefs.GetInt("FishColour2", -1) != (int)eFishColour.Blue; drop++)
        {
            Assert.True(drop < 10);
            Vector3 p = Camera.main.WorldToScreenPoint(second.transform.position);
            game.Play("tap Food", "tap " + (int)p.x + " " + (int)Mathf.Clamp(p.y, 150, 400));
            Assert.True(Until(game, () => Food().Length == 0, 25));
        }

        game.Play("quit");
        // The relaunch writes no save pairs, so both fish and their colours come only from what
        // the quit saved.
        Game.Launch(data).Play("wait 4");
        FishAI[] fish = Fish();
        Assert.Equal(2, fish.Length);
        Assert.Equal("Blue_1", Skin(fish[1]));
        // The first fish's skin follows its own saved colour, which its earlier meals may have
        // turned to Blue.
        Assert.Equal(PlayerPrefs.GetInt("FishColour") == (int)eFishColour.Blue ? "Blue_1" : "Orange_1", Skin(fish[0]));
    }

    // Counts the algae patches DirtMaster places (they live for one frame) and their sizes.
    class PatchProbe : MonoBehaviour
    {
        /// <summary>
        /// Sizes is static and must be cleared before each launch. While it is empty, every frame
        /// tries again, so it records the first frame that has patches.
        /// </summary>
        public static List<Vector3> Sizes = new List<Vector3>();

        void LateUpdate()
        {
            DirtMaster dirt = (DirtMaster)Object.FindObjectOfType(typeof(DirtMaster));
            if (dirt != null && Sizes.Count == 0)
            {
                foreach (MeshFilter patch in dirt._PatchDaddy.GetComponentsInChildren<MeshFilter>())
                {
                    // Each entry is the bounds size of one patch mesh.
                    Sizes.Add(patch.sharedMesh.bounds.size);
                }
            }
        }
    }

    [Fact]
    public void AlgaeGrowWithTimeAwayAFingerWipesAndTheMaskIsSavedOnPauseAndQuitAndLoadedNextLaunch()
    {
        string data = Game.NewFolder();
        DateTime away = DateTime.Now.AddDays(-10);
        // The saved date is set ten days back so that the launch sees ten days away.
        var game = Game.Launch(data, With(("Data Year", away.Year), ("Data Month", away.Month), ("Data Day", away.Day), ("Data Hour", away.Hour), ("Data Minute", away.Minute)));
        PatchProbe.Sizes.Clear();
        GameObject probe = new GameObject("Probe");
        // The probe survives level loads, so it is present for the launch's first frames.
        Object.DontDestroyOnLoad(probe);
        probe.AddComponent<PatchProbe>();
        game.Play("wait 4");
        DirtMaster dirt = (DirtMaster)Object.FindObjectOfType(typeof(DirtMaster));
        // MinutOdWlaczenia / 1440 turns minutes into days, for example 14400 minutes into 10.0,
        // and the growth curve at that many days gives the number of patches.
        Assert.Equal((int)dirt._GlonGrowthCurve.Evaluate(SaveGame.MinutOdWlaczenia / 1440.0f), PatchProbe.Sizes.Count);
        Assert.InRange(PatchProbe.Sizes.Count, 10, 15);
        Assert.All(PatchProbe.Sizes, s => Assert.Contains(s, new[] { new Vector3(2, 2, 0), new Vector3(4, 3, 0) }));
        // The patches are gone after their frame, as PatchProbe's note says.
        Assert.Empty(dirt._PatchDaddy.GetComponentsInChildren<MeshFilter>());

        // A press in the middle shows the thumb at x 0; moving right past it pushes the thumb
        // beyond 1, and release hides it.
        game.Play("press 400 240");
        Assert.True(dirt._Thumb.renderer.enabled);
        Assert.Equal(0, dirt._Thumb.localPosition.x, 1);
        game.Play("move 600 240");
        Assert.True(dirt._Thumb.localPosition.x > 1);
        game.Play("release");
        Assert.False(dirt._Thumb.renderer.enabled);

        string file = Path.Combine(data, "savedDirt.png");
        game.Play("pause");
        Texture2D saved = new Texture2D(2, 2);
        Assert.True(saved.LoadImage(File.ReadAllBytes(file)));
        Assert.Equal((512, 256), (saved.width, saved.height));
        // The file written on pause is deleted so that its return proves quit saves as well.
        File.Delete(file);
        game.Play("resume", "quit");
        Assert.True(File.Exists(file));

        Game.Launch(data).Play("wait 4");
        dirt = (DirtMaster)Object.FindObjectOfType(typeof(DirtMaster));
        // The next launch loads the saved 512x256 mask as the base dirt texture.
        Texture loaded = dirt._BaseDirt.renderer.sharedMaterial.mainTexture;
        Assert.Equal((512, 256), (loaded.width, loaded.height));
    }

    [Fact]
    public void ASoldFishLeavesThePopulationAndTheResumeEventAndABoughtOneFallsInThenSwims()
    {
        var game = Game.Launch(Game.NewFolder(), Tank).Play("wait 4", "tap OpenInventory", "wait 1");
        // The mark is taken before the sale, so only lines printed by the sale are searched.
        int mark = Engine.Printed.Count;
        game.Play(TapRow(1), "wait 0.5");
        Assert.Empty(Fish());
        Assert.Contains(Game.PrintedSince(mark), l => l.StartsWith("Ryba usunieta"));
        // With no fish left, the nearest fish position comes back as Vector3.zero.
        Assert.Equal(Vector3.zero, iQuariumPopulation.singleton.GetNearestFishPosition(new Vector3(50, 50, 50)));
        // The private static resume event is read by reflection to check that the removed fish
        // unsubscribed.
        Delegate resume = (Delegate)typeof(MainLoop).GetField("EventOnApplicationResume", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.DoesNotContain(resume.GetInvocationList(), d => d.Target is FishAI);

        game.Play(TapRow(1), "wait 0.5");
        FishAI fish = Fish().Single();
        // A newly bought fish begins disabled and becomes upset within 5 seconds.
        Assert.False(fish.enabled);
        Assert.True(Until(game, () => fish.AkutalneAI == "Zdenerwowana", 5));
    }
}
