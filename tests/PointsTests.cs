using System;
using System.Linq;
using Host;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

// Points while playing, for the time away, from the daily chest and from bought packs, and the
// points event their listeners hear.
public class PointsTests
{
    static readonly (string, int)[] PastTutorial = { ("Points", 3), ("Theme Enabled", 1), ("FirstTime", 1) };

    // The game counts whole minutes from the saved minute (it saves no seconds) to its clock, so
    // a date saved in a minute's last seconds could be read a minute later: it waits for the next.
    static DateTime Now()
    {
        while (DateTime.Now.Second >= 45)
        {
            System.Threading.Thread.Sleep(100);
        }
        return DateTime.Now;
    }

    // A past-tutorial save whose saved date lies that far from now, plus any other keys.
    static (string, int)[] Saved(TimeSpan fromNow, params (string, int)[] more)
    {
        DateTime d = Now() + fromNow;
        return PastTutorial.Concat(more).Concat(new[] { ("Data Year", d.Year), ("Data Month", d.Month), ("Data Day", d.Day),
            ("Data Hour", d.Hour), ("Data Minute", d.Minute) }).ToArray();
    }

    static string[] Popups()
    {
        return Object.FindObjectsOfType(typeof(PointsPopup)).Cast<PointsPopup>().Select(p => p.Text.text).ToArray();
    }

    static int Today
    {
        get { return (DateTime.Now.Year * 100 + DateTime.Now.Month) * 100 + DateTime.Now.Day; }
    }

    [Fact]
    public void EachTenMinutesOfPlayAtNormalMoodAddsAPointShownAndSaved()
    {
        var game = Game.Launch(Game.NewFolder(), PastTutorial).Play("wait 4", "wait 598");
        Assert.Equal(3, SaveGame.Points);

        game.Play("wait 1");
        Assert.Equal(4, SaveGame.Points);
        Assert.Equal(4, PlayerPrefs.GetInt("Points"));
        Assert.Contains(Popups(), t => t.StartsWith("+1 "));
    }

    [Fact]
    public void SlowerMoodsNeedTwentyAndAHundredMinutesAPoint()
    {
        Game.Launch(Game.NewFolder(), Saved(TimeSpan.Zero, ("Status glod", 3000))).Play("wait 4");
        Assert.Equal(eFishMood.Agressive, SaveGame.instance.getFishMood());
        Assert.False(SaveGame.instance.HasNewPoints(19 * 60));
        Assert.Equal(1, SaveGame.instance.AddPointsBasedOnMood(20 * 60));

        SaveGame.HungerMinutes = 7201;
        Assert.False(SaveGame.instance.HasNewPoints(99 * 60));
        Assert.Equal(1, SaveGame.instance.AddPointsBasedOnMood(100 * 60));
        Assert.Equal(5, PlayerPrefs.GetInt("Points"));
    }

    [Fact]
    public void SixDaysAwayPaysEachHungerStageAndGreetsOnStandby()
    {
        var game = Game.Launch(Game.NewFolder(), Saved(TimeSpan.FromDays(-6))).Play("wait 3");
        // 2 days at 1 a 10 minutes, 3 days at 1 a 20, 1 day at 1 a 100.
        Assert.Equal(3 + 288 + 216 + 14, SaveGame.Points);
        Assert.Equal(6 * 24 * 60, PlayerPrefs.GetInt("Status glod"));
        Assert.Contains("+518 points", Popups());
        Assert.Equal(DateTime.Now.Day, PlayerPrefs.GetInt("Data Day"));

        int mark = Engine.Printed.Count;
        game.Play("wait 10", "show");
        Assert.Equal(MenuState.Standby, Game.Page);
        Assert.Contains(Game.PrintedSince(mark), l => l.Contains("You have been away for so long!"));
    }

    [Fact]
    public void TheGreetingWaitsUntilThePopupOfTheItemsTheTimeAwayUnlockedHasGone()
    {
        var game = Game.Launch(Game.NewFolder(), Saved(TimeSpan.FromDays(-6), ("Points", 40), ("CurrentStage", 21), ("SaveUpdated", 1))).Play("wait 4");
        NewItemsPopup popup = (NewItemsPopup)Object.FindObjectOfType(typeof(NewItemsPopup));
        Assert.True(popup != null && popup.enabled, "the new items are shown");
        Assert.Equal(MenuState.Panel, Game.Page);

        int mark = Engine.Printed.Count;
        game.Play("wait 8", "show");
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(MenuState.Standby, Game.Page);
        Assert.Contains(Game.PrintedSince(mark), l => l.Contains("You have been away for so long!"));
    }

    [Fact]
    public void OtherThemesPayAPointAHundredMinutesWithoutHungerAndAFutureDatePaysNothing()
    {
        Game.Launch(Game.NewFolder(), Saved(TimeSpan.FromDays(-1), ("Selected Theme", 1))).Play("wait 4");
        Assert.Equal(3 + 14, SaveGame.Points);
        Assert.Equal(0, SaveGame.HungerMinutes);

        Game.Launch(Game.NewFolder(), Saved(TimeSpan.FromDays(2))).Play("wait 4");
        Assert.Equal(3, SaveGame.Points);
        Assert.Equal(0, SaveGame.HungerMinutes);
        Assert.Equal(DateTime.Now.Day, SaveGame.DataDay);
    }

    [Fact]
    public void ResumePaysTheTimeAwayOnceAndTellsTheResumeListeners()
    {
        var game = Game.Launch(Game.NewFolder(), Saved(TimeSpan.Zero)).Play("wait 4", "pause");
        eFishMood? heard = null;
        Action<eFishMood> listener = mood => heard = mood;
        MainLoop.EventOnApplicationResume += listener;
        try
        {
            // A day passes while the game is paused.
            SaveGame.SaveDate(Now().AddDays(-1));
            game.Play("resume");
            Assert.Equal(3 + 144, SaveGame.Points);
            Assert.Equal(24 * 60, SaveGame.HungerMinutes);
            Assert.Equal(eFishMood.Normal, heard);

            game.Play("pause", "resume");
            Assert.Equal(3 + 144, SaveGame.Points);
        }
        finally
        {
            MainLoop.EventOnApplicationResume -= listener;
        }
    }

    // The daily draw drops the chest about once in probabilityFactor first launches of a day: the
    // first seed whose first launch of the day drops it.
    static readonly Lazy<int> ChestSeed = new Lazy<int>(() =>
    {
        for (int seed = 1; ; seed++)
        {
            var game = Game.Launch(Game.NewFolder(), PastTutorial);
            UnityEngine.Random.seed = seed;
            game.Play("wait 5");
            if (Bonus.instance.transform.position.y < Bonus.instance.StartPosition.y || seed == 200)
            {
                return seed;
            }
        }
    });

    [Fact]
    public void TheFirstLaunchOfADayMayDropTheChestAndATapOnItGivesItsPoints()
    {
        int seed = ChestSeed.Value;
        var game = Game.Launch(Game.NewFolder(), PastTutorial);
        UnityEngine.Random.seed = seed;
        game.Play("wait 16");
        Vector3 chest = Camera.main.WorldToScreenPoint(Bonus.instance.transform.position);
        Assert.True(chest.y < 240, "the chest has sunk to the bottom");

        game.Play("tap " + (int)chest.x + " " + (int)chest.y);
        Assert.Equal(103, SaveGame.Points);
        Assert.Equal(103, PlayerPrefs.GetInt("Points"));
        Assert.Contains("+100 points", Popups());
    }

    [Fact]
    public void ASecondLaunchTheSameDayDrawsNoChest()
    {
        int seed = ChestSeed.Value;
        var game = Game.Launch(Game.NewFolder(), PastTutorial.Append(("TimeStamp", Today)).ToArray());
        UnityEngine.Random.seed = seed;
        game.Play("wait 16");
        Assert.Equal(Bonus.instance.StartPosition, Bonus.instance.transform.position);
    }

    // Opens the points shop, drags its carousel one slot on, to the 5000 points pack, and buys it.
    static Commands BuyPointsPack(Commands game)
    {
        game.Play("tap IAPMenu", "wait 1", "press 700 268");
        for (int i = 1; i <= 5; i++)
        {
            game.Play("move " + (700 - 141 * i / 5) + " 268");
        }
        return game.Play("release", "wait 1", "tap BuyIAP", "wait 1");
    }

    [Fact]
    public void ABoughtPointsPackPays5000AndAnUnpaidOneNothing()
    {
        var game = BuyPointsPack(Game.Launch(Game.NewFolder(), PastTutorial).Play("wait 4"));
        Assert.Equal(3, SaveGame.Points);

        GoogleIAB.RecordPurchaseForTest(Store.instance.getProduct(0).id);
        BuyPointsPack(game);
        Assert.Equal(5003, SaveGame.Points);
        Assert.Equal(5003, PlayerPrefs.GetInt("Points"));
        Assert.Equal(0, PlayerPrefs.GetInt("ExtraPoints"));
    }

    [Fact]
    public void PointsForTimeAwayReachTheAchievementListener()
    {
        // The achievement manager reports the hours-in-stage ones only when it hears a points
        // change; a pause saves the reports it has cached.
        Game.Launch(Game.NewFolder(), Saved(TimeSpan.FromDays(-1))).Play("wait 4", "pause");
        string[] cached = Enumerable.Range(0, PlayerPrefsWrapper.GetIntSecure("NumCashedAchievements"))
            .Select(i => PlayerPrefsWrapper.GetStringSecure("Achieve_Cashed_id" + i)).ToArray();
        Assert.Contains("ACHIEVEMENT_ID_M16", cached);
        Assert.Contains("ACHIEVEMENT_ID_H18", cached);
    }
}
