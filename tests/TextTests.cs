/*
 * Tests text layout: a localized text mesh that shrinks its character size so its text fits a box
 * but never grows past a largest size, and a standby page that breaks its greeting into lines of
 * at most forty characters.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TextTests
{
    [Fact]
    public void LocalizationTextMeshFitsItsTextToItsBoxUpToItsLargestSize()
    {
        Engine.Reset();
        GameObject go = new GameObject("Label");
        // The object stays inactive until the fields are set, so Unity's Awake and OnEnable on the
        // new component run only after they are in place.
        go.SetActive(false);
        LocalizationTextMesh label = go.AddComponent<LocalizationTextMesh>();
        label._TextMesh = go.GetComponent<TextMesh>();
        label._KeepOriginalFont = true;
        label._MaxSize = new Vector3(2f, 2f, 0f);
        label._MaxCharacterSize = 1f;
        go.SetActive(true);

        // Ten characters are five units wide at size 1: they shrink to fit the width of 2.
        label.Text = "ABCDEFGHIJ";
        // Each character is 0.5 wide at size 1, so the size that fits a width of 2 is 2 / 5 = 0.4.
        Assert.Equal(0.4f, label._TextMesh.characterSize, 4);
        Assert.Equal(2f, go.renderer.bounds.size.x, 4);
        // One character would fit at 2.0, above the largest size allowed.
        label.Text = "A";
        Assert.Equal(1f, label._TextMesh.characterSize, 4);
    }

    [Fact]
    public void StandbyPageWrapsItsGreetingAtFortyCharacters()
    {
        Engine.Reset();
        Engine.DataPath = Path.Combine(Path.GetTempPath(), "aq-text-" + Path.GetRandomFileName());
        GameObject tutorial = new GameObject("Tutorial");
        tutorial.SetActive(false);
        Tutorial.instance = tutorial.AddComponent<Tutorial>();
        SaveGame.CurrentStage = 21;
        GameObject go = new GameObject("Standby");
        StandbyPage page = go.AddComponent<StandbyPage>();
        page.StandbyText = new GameObject("Text").AddComponent<TextMesh>();
        page.WelcomeTexts1 = new[] { "Hello! Your fish has been waiting for you all day long and now it would love some tasty food." };

        // SendMessage calls the method by name, which Unity allows even when that method is not
        // public.
        go.SendMessage("Rewelcome1");
        // "Hello! Your fish has been waiting for" is 37 characters, and adding " you" would make
        // 41, so the break falls before "you".
        Assert.Equal("Hello! Your fish has been waiting for\nyou all day long and now it would love\nsome tasty food.", page.StandbyText.text);
    }
}
