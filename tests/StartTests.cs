/*
 * Covers the start-up path and the panel's navigation: loading and Standby on a first launch,
 * Panel on a later one, each panel page and its way back, the idle return to Standby, the shake
 * bubbles and the exit dialog. Each test reads Game.Page and the engine's printed lines from a
 * mark onward.
 */
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Past the tutorial but with FirstTime unset, so a launch stops on Standby.
    /// </summary>
    static readonly (string, int)[] PastTutorial = { ("Points", 3), ("Theme Enabled", 1) };

    [Fact]
    public void LaunchShowsLoadingThenStandbyAndALaterLaunchOpensOnPanel()
    {
        var game = Game.Launch(Game.NewFolder()).Play("wait 1");
        // One second in, the menu does not exist yet; only the loading text does.
        Assert.True(GameMenu.instance == null);
        Assert.NotNull(Object.FindObjectOfType(typeof(LoadingTextss)));

        // The mark is the log length, so PrintedSince reads only what "show" prints after it.
        int mark = Engine.Printed.Count;
        game.Play("wait 3", "show");
        Assert.Equal(MenuState.Standby, Game.Page);
        Assert.Contains(Game.PrintedSince(mark), l => l.StartsWith("text "));

        string data = Game.NewFolder();
        // Going back from the inventory marks the first run done, and the quit saves it, so the
        // relaunch opens on Panel.
        Game.Launch(data, PastTutorial).Play("wait 4", "tap MainPanel", "wait 1", "tap OpenInventory", "wait 1", "tap MainPanel", "wait 1", "quit");
        Assert.True(Engine.HasQuit);
        Game.Launch(data).Play("wait 4");
        Assert.Equal(MenuState.Panel, Game.Page);
    }

    [Fact]
    public void PanelOpensEachPageAndBackOrEscapeReturnsThenIdleGoesToStandby()
    {
        // With FirstTime seeded, the launch opens directly on Panel.
        var game = Game.Launch(Game.NewFolder(), ("Points", 3), ("Theme Enabled", 1), ("FirstTime", 1)).Play("wait 4");
        Assert.Equal(MenuState.Panel, Game.Page);

        var pages = new[] { (Buttons.OpenInventory, MenuState.Inventory), (Buttons.ThemesSelector, MenuState.ThemeSelector),
            (Buttons.IAPMenu, MenuState.IAP), (Buttons.News, MenuState.News) };
        foreach (var (button, page) in pages)
        {
            game.Play("tap " + button, "wait 1");
            Assert.Equal(page, Game.Page);
            // News is left with Escape; the other pages are left with MainPanel.
            game.Play(page == MenuState.News ? "key Escape" : "tap MainPanel", "wait 1");
            Assert.Equal(MenuState.Panel, Game.Page);
        }

        // Six idle seconds on Panel return to Standby.
        game.Play("wait 6");
        Assert.Equal(MenuState.Standby, Game.Page);
    }

    [Fact]
    public void AShakeStartsTheBubblesAndTheyStopSoonAfterThePhoneRests()
    {
        var game = Game.Launch(Game.NewFolder(), PastTutorial).Play("wait 4");
        int mark = Engine.Printed.Count;
        game.Play("shake", "show", "wait 2", "show");
        // Only the bubble lines are kept: emitting right after the shake, stopped by the "show" 2
        // s later.
        Assert.Equal(new[] { "bubbles: emitting", "bubbles: not emitting" }, Game.PrintedSince(mark).Where(l => l.StartsWith("bubbles")));
    }

    [Fact]
    public void ExitAsksNoReturnsAndYesSchedulesRemindersSavesAndQuits()
    {
        var game = Game.Launch(Game.NewFolder(), ("Points", 3), ("FirstTime", 1)).Play("wait 4", "key Escape", "wait 1");
        Assert.Equal(MenuState.Exit, Game.Page);
        game.Play("tap No", "wait 1");
        Assert.Equal(MenuState.Panel, Game.Page);

        int mark = Engine.Printed.Count;
        // Yes schedules the reminders 7 and 21 days ahead, 604800 s and 1814400 s, sets QuitWasOK
        // and quits.
        game.Play("key Escape", "wait 1", "tap Yes", "wait 3");
        string[] printed = Game.PrintedSince(mark);
        Assert.True(Engine.HasQuit);
        Assert.Contains(printed, l => l.Contains("Notification scheduled in 604800 s"));
        Assert.Contains(printed, l => l.Contains("Notification scheduled in 1814400 s"));
        Assert.Equal(1, PlayerPrefs.GetInt("QuitWasOK"));
    }
}
