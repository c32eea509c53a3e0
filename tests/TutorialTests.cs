using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

// The tutorial: a first launch leads through stages 1 to 20; purchase stages, the back
// key and a returning player.
public class TutorialTests
{
    static (int, int) StageAndPoints()
    {
        return (SaveGame.CurrentStage, SaveGame.Points);
    }

    // A tap on row i of the inventory's list, and the rows' names top down.
    static string Row(int i)
    {
        return "tap 456 " + (353 - 62 * i);
    }

    static string[] Rows()
    {
        return Object.FindObjectsOfType(typeof(ShopItem)).Cast<ShopItem>().OrderByDescending(r => r.transform.position.y).Select(r => r.Name.text).ToArray();
    }

    static string StandbyText()
    {
        return Tutorial.instance.standbyText.text;
    }

    [Fact]
    public void AFirstLaunchLeadsThroughEveryStageToTheEnd()
    {
        int ended = 0;
        System.Action end = () => ended++;
        Tutorial.EventEndTutorial += end;
        try
        {
            var game = Game.Launch(Game.NewFolder()).Play("wait 8");
            Assert.Equal((2, 0), StageAndPoints());
            Assert.Equal("Welcome! Your aquarium is empty. Open the shop to set it up.", StandbyText());
            // The panel's button is hidden: neither its name nor its screen point opens the panel.
            game.Play("tap MainPanel", "tap 598 42", "wait 1");
            Assert.Equal((MenuState.Standby, 2), (Game.Page, SaveGame.CurrentStage));

            // The water, the stone and the fish, each from its own category; each pays a point.
            var purchases = new[] { ("Aquarium", 3, 1), ("Stone", 5, 2), ("Fish", 7, 3) };
            foreach (var (item, stage, points) in purchases)
            {
                game.Play("tap OpenInventory", "wait 1");
                Assert.Equal(item, Rows()[0]);
                game.Play(Row(0), "wait 1");
                Assert.Equal((stage, points), StageAndPoints());
                Assert.Equal(MenuState.Standby, Game.Page);
                game.Play("wait 7");
            }

            // A tap names the fish; then the food from the shop, the food button and a tap on the water.
            game.Play("tap 400 300", "wait 1", "type Bubbles", "wait 7", "tap OpenInventory", "wait 1", Row(1), "wait 3");
            Assert.Equal("Bubbles", PlayerPrefs.GetString("Fish Name"));
            Assert.Equal((11, 4), StageAndPoints());
            // A fish may miss the food that sinks past it; the player drops more.
            for (int i = 0; i < 3 && SaveGame.CurrentStage == 11; i++)
            {
                game.Play("tap Food", "tap 400 300", "wait 10");
            }
            Assert.True(SaveGame.CurrentStage >= 13);

            // A plant, moved in move mode; move mode left.
            game.Play("wait 11", "tap OpenInventory", "wait 1", Row(0), "wait 3");
            Assert.Equal((17, 5), StageAndPoints());
            Vector3 p = Camera.main.WorldToScreenPoint(((Component)Object.FindObjectOfType(typeof(TutorialPlant))).transform.position);
            game.Play("tap MoveItem", "press " + (int)p.x + " " + (int)p.y, "move 450 158", "move 350 158", "release", "wait 1");
            Assert.Equal(17, SaveGame.CurrentStage);
            game.Play("tap MoveItem", "wait 6");
            Assert.Equal(19, SaveGame.CurrentStage);
            Assert.Equal("That's all! Earn points to unlock more items. Tap to start.", StandbyText());
            Assert.Equal(0, ended);

            game.Play("tap 400 300", "wait 1");
            Assert.Equal((21, 5), StageAndPoints());
            Assert.Equal(1, ended);
            Assert.True(Tutorial.instance.exitButtonShop.activeSelf);
            game.Play("tap MainPanel", "wait 1");
            Assert.Equal(MenuState.Panel, Game.Page);
        }
        finally
        {
            Tutorial.EventEndTutorial -= end;
        }
    }

    [Fact]
    public void APurchaseStageResumedMovesOnOnceAndOnlyForItsOwnItem()
    {
        var game = Game.Launch(Game.NewFolder(), ("CurrentStage", 6), ("Points", 2), ("Item|80| Enabled", 1), ("Item|31| Enabled", 1))
            .Play("wait 8", "tap OpenInventory", "wait 1");
        Assert.Equal(new[] { "Fish", "Aquarium" }, Rows());
        game.Play(Row(0), "wait 2");
        Assert.Equal((7, 3), StageAndPoints());

        // At the food stage the fish sold and bought again moves nothing on; the food does.
        game.Play("wait 5", "tap 400 300", "wait 1", "type Fin", "wait 7", "tap OpenInventory", "wait 1");
        Assert.Equal(new[] { "Fish", "Orange food", "Aquarium" }, Rows());
        game.Play(Row(0), "wait 1", Row(0), "wait 2");
        Assert.Equal(10, SaveGame.CurrentStage);
        game.Play("tap OpenInventory", "wait 1", Row(1), "wait 2");
        Assert.Equal(11, SaveGame.CurrentStage);
    }

    [Fact]
    public void TheBackKeyDoesNothingWhileTheTutorialRunsAndAReturningPlayerWithPointsSkipsIt()
    {
        var game = Game.Launch(Game.NewFolder()).Play("wait 8", "key Escape", "wait 1");
        Assert.Equal(MenuState.Standby, Game.Page);
        game.Play("tap OpenInventory", "wait 1", "key Escape", "wait 1");
        Assert.Equal(MenuState.Inventory, Game.Page);
        Assert.False(Tutorial.instance.exitButtonShop.activeSelf);

        int ended = 0;
        System.Action end = () => ended++;
        Tutorial.EventEndTutorial += end;
        try
        {
            game = Game.Launch(Game.NewFolder(), ("Points", 3)).Play("wait 4");
            Assert.False(Tutorial.instance.isTutorial());
            Assert.Equal(21, SaveGame.CurrentStage);
            Assert.Equal(1, ended);
            Assert.True(Tutorial.instance.ExitButton.activeSelf);
            game.Play("key Escape", "wait 1");
            Assert.Equal(MenuState.Panel, Game.Page);
        }
        finally
        {
            Tutorial.EventEndTutorial -= end;
        }
    }

    [Fact]
    public void FoodBoughtInALaterSessionAfterTheTutorialMovesNoStageAndPaysNoPoint()
    {
        var game = Game.Launch(Game.NewFolder(), ("Points", 100), ("FirstTime", 1), ("Theme Enabled", 1), ("CurrentStage", 21), ("Item|1| Enabled", 1))
            .Play("wait 6", "tap OpenInventory", "wait 1");
        Assert.Equal("Blue food", Rows()[2]);
        game.Play(Row(2), "wait 2");
        Assert.Equal((21, 100), StageAndPoints());
    }
}
