/*
 * Drives the launched game with scripted input commands and checks the options, news, help,
 * credits, baby-mode and photo pages through scene objects, saved PlayerPrefs and the engine's
 * printed log. Most launches use a fresh data folder seeded with the PastTutorial keys, and
 * ToOptions walks from start-up to the options page. The news tests point the game at a local
 * HttpListener through the AQUARIUM_NEWS environment variable. WaitFor then steps frames until the
 * asynchronous downloads have an answer. Tests that change Screen size or environment variables
 * restore them in finally blocks, because later tests share that global state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

// The options page and its toggles, the language carousel and the Polish table, the
// baby-mode dialog, the help and credits scrolls, the news page and board, the photo.
public class OptionsTests
{
    /// <summary>
    /// Save keys written before launch. Tests needing another state concatenate or append keys
    /// rather than edit this shared array.
    /// </summary>
    static readonly (string, int)[] PastTutorial = { ("Points", 3), ("Theme Enabled", 1), ("FirstTime", 1) };
    /// <summary>
    /// Four seconds of start-up, then News and Options, each tap followed by a wait so the page
    /// switch finishes before the next command.
    /// </summary>
    static readonly string[] ToOptions = { "wait 4", "tap News", "wait 1", "tap Options", "wait 1" };

    /// <summary>
    /// Returns an active loaded object of type T, or null when there is none, so each page is
    /// expected to exist once in the scene.
    /// </summary>
    static T Find<T>() where T : Object
    {
        return (T)Object.FindObjectOfType(typeof(T));
    }

    static string[] Labels(OptionsPage o)
    {
        // The fixed order is clock, sound, camera, baby mode, GooglePlus, iCloud. The assertions
        // compare arrays position by position, so reordering here breaks every expected array.
        return new[] { o.ClockText, o.SoundText, o.CameraText, o._BabyModeText, o.GooglePlusText, o._iCloudText }.Select(t => t.text).ToArray();
    }

    [Fact]
    public void OptionTogglesSaveTheirSettingShowItInTheirLabelAndBackReturnsToNews()
    {
        var game = Game.Launch(Game.NewFolder(), PastTutorial).Play(ToOptions);
        Assert.Equal(MenuState.Options, Game.Page);
        OptionsPage options = Find<OptionsPage>();
        AudioSource bubbles = Find<Bubbles>().GetComponent<AudioSource>();
        // Sound defaults to on, so the bubbles source is already playing when the page opens.
        Assert.True(bubbles.isPlaying);
        Assert.Equal(new[] { "12h", "On", "Follow fish", "Off", "Off", "Off" }, Labels(options));

        // Google+ signs the player in, and the cloud turns on with it.
        game.Play("tap OptionClock", "tap OptionSound", "tap OptionCamera", "tap OpionBabyMode", "tap GooglePlus", "wait 1");
        // One tap flips each toggle. The iCloud label changes with no tap of its own.
        Assert.Equal(new[] { "24h", "Off", "Fixed", "On", "On", "On" }, Labels(options));
        Assert.False(bubbles.isPlaying);
        // The default of -1 makes a key that was never written fail the check instead of reading
        // as 0. Sound off is saved as 0, not deleted.
        Assert.Equal(new[] { 1, 0, 1, 1, 1 }, new[] { "Clock Type", "Bubbles Sound", "Camera Type", "BabyModeEnabled", "iCloudEnabled" }.Select(k => PlayerPrefs.GetInt(k, -1)));

        // iCloud can be turned off on its own while GooglePlus stays on. A second sound tap
        // restarts the bubbles.
        game.Play("tap iCloud", "tap OptionSound", "wait 1");
        Assert.Equal("Off", options._iCloudText.text);
        Assert.Equal(0, PlayerPrefs.GetInt("iCloudEnabled"));
        Assert.True(bubbles.isPlaying);
        // A second GooglePlus tap turns it off. Escape acts as back and leaves the options page
        // for News.
        game.Play("tap GooglePlus", "wait 1", "key Escape", "wait 1");
        Assert.Equal("Off", options.GooglePlusText.text);
        Assert.Equal(MenuState.News, Game.Page);
    }

    // CameraControl follows the fish, or in fixed mode the finger (held at the screen's right, the
    // fish on the left); on a portrait screen the camera may pan sideways.
    [Fact]
    public void TheCameraFollowsTheFishOrInFixedModeTheFinger()
    {
        // x[0] gets the camera x for Camera Type 0 (follow fish) and x[1] for type 1 (fixed),
        // matching the loop index saved as the setting.
        float[] x = new float[2];
        // Screen size is global, so the finally block puts back the 800x480 landscape size even
        // when an assertion fails.
        Screen.width = 480;
        Screen.height = 800;
        try
        {
            for (int type = 0; type < 2; type++)
            {
                // Each mode gets its own fresh folder. The press at 470,700 lies near the right
                // edge of the 480-wide screen and is held for 2 s before release.
                Game.Launch(Game.NewFolder(), PastTutorial.Concat(new[] { ("Camera Type", type), ("Item|1| Enabled", 1), ("Item|80| Enabled", 1) }).ToArray())
                    .Play("wait 3.5", "press 470 700", "wait 2", "release");
                x[type] = Camera.main.transform.position.x;
                // The fish stays left of x -5 in both runs, so a camera right of 10 can only come
                // from following the finger.
                Assert.True(Find<FishAI>().transform.position.x < -5);
            }
        }
        finally
        {
            Screen.width = 800;
            Screen.height = 480;
        }
        Assert.True(x[0] < -5, "following the fish at " + x[0]);
        Assert.True(x[1] > 10, "following the finger at " + x[1]);
    }

    [Fact]
    public void DraggingTheCarouselToPolishRelabelsEveryLocalizedTextAndTheNextLaunchKeepsIt()
    {
        // The folder is kept so the relaunch at the end reads the language saved by this run.
        string data = Game.NewFolder();
        var game = Game.Launch(data, PastTutorial).Play(ToOptions);
        OptionsPage options = Find<OptionsPage>();
        TextMesh title = options.transform.FindChild("Title").GetComponent<TextMesh>();
        Assert.Equal("Options", title.text);
        Assert.Same(Resources.Load("Localization/ENGLISH/IQ_082"), Find<LocalizationTexture>().renderer.sharedMaterial.mainTexture);

        // A 113-pixel drag left, from 400 to 287, is far enough for the carousel to settle one
        // slot on, which is Polish.
        game.Play("press 400 85", "move 350 85", "move 300 85", "move 287 85", "release", "wait 1");
        Assert.Equal(LocalizationManager.ELanguageID.POLISH, LocalizationManager.singleton.SelectedLanguage);
        Assert.Equal("Opcje", title.text);
        Assert.Equal(new[] { "12h", "Wł.", "Za rybką", "Wył.", "Wył.", "Wył." }, Labels(options));
        Assert.Same(Resources.Load("Localization/POLISH/IQ_082"), Find<LocalizationTexture>().renderer.sharedMaterial.mainTexture);
        // The buy-points button belongs to another page, so the language change reaches texts that
        // are not on screen.
        Assert.Equal("Darmowe punkty", Find<BuyPointsPage>().buyButtonText.text);

        // One slot further is Russian, with its icon centred; back to Polish for the next launch.
        game.Play("press 400 85", "move 350 85", "move 300 85", "move 287 85", "release", "wait 1");
        Assert.Equal("Настройки", title.text);
        // The precision argument of 2 compares the icon's x to zero rounded to two decimal places.
        Assert.Equal(0, Find<LanguageSelector>().transform.FindChild("Icon RUSSIAN").localPosition.x, 2);
        Assert.Same(Resources.Load("Localization/RUSSIAN/IQ_082"), Find<LocalizationTexture>().renderer.sharedMaterial.mainTexture);
        // The reverse drag, 287 to 400, moves one slot back from Russian to Polish.
        game.Play("press 287 85", "move 350 85", "move 400 85", "release", "wait 1");
        Assert.Equal("Opcje", title.text);

        // Relaunch without keys over the same folder. After one second the loading text must
        // already be one of the three Polish phrases.
        game = Game.Launch(data).Play("wait 1");
        Assert.EndsWith("...", Find<LoadingTextss>().GetComponent<TextMesh>().text);
        Assert.Contains(Find<LoadingTextss>().GetComponent<TextMesh>().text, new[] { "Karmimy rybkę...", "Napełniamy akwarium...", "Podgrzewamy wodę..." });
        game.Play("wait 3");
        // The options page is found and already titled in Polish after start-up, without
        // navigating to it.
        Assert.Equal("Opcje", Find<OptionsPage>().transform.FindChild("Title").GetComponent<TextMesh>().text);
        Assert.Same(Resources.Load("Localization/POLISH/IQ_082"), Find<LocalizationTexture>().renderer.sharedMaterial.mainTexture);
    }

    // The carousel loads a language only where it settles.
    [Fact]
    public void AShortDragSnapsBack()
    {
        var game = Game.Launch(Game.NewFolder(), PastTutorial).Play(ToOptions);
        // A 40-pixel drag is too short to leave the slot, so the carousel snaps back and no
        // language is loaded.
        game.Play("press 400 85", "move 360 85", "release", "wait 1");
        Assert.Equal(LocalizationManager.ELanguageID.ENGLISH, LocalizationManager.singleton.SelectedLanguage);
    }

    [Fact]
    public void EveryTableHoldsEveryEnglishId()
    {
        // Reads each table from the output directory. Lines without a tab are skipped and the id
        // is the first tab-separated field. Sorting removes order differences, while missing or
        // duplicated ids still fail.
        Func<string, string[]> ids = language => File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", language + ".txt"))
            .Where(l => l.Contains('\t')).Select(l => l.Split('\t')[0]).OrderBy(id => id).ToArray();
        foreach (string language in new[] { "POLISH", "RUSSIAN", "JAPANESE", "KOREAN", "CHINESE_SIMPLIFIED", "ARABIC" })
        {
            Assert.Equal(ids("ENGLISH"), ids(language));
        }
    }

    /// <summary>
    /// Presses at the slider's start and moves right in steps to 545, holding half a second before
    /// release. The short-slide test stops at 470 instead.
    /// </summary>
    static readonly string[] FullSlide = { "press 259 28", "move 330 28", "move 400 28", "move 470 28", "move 545 28", "wait 0.5", "release", "wait 2" };

    [Fact]
    public void InBabyModeNewsShowsTheDialogWhoseSlideToTheEndTurnsBabyModeOff()
    {
        // With BabyModeEnabled saved as 1, tapping News shows the dialog and the page stays on
        // Panel.
        var game = Game.Launch(Game.NewFolder(), PastTutorial.Append(("BabyModeEnabled", 1)).ToArray()).Play("wait 4", "tap News", "wait 1");
        Assert.Equal(MenuState.Panel, Game.Page);
        DialogBabyModeOnOf dialog = Find<DialogBabyModeOnOf>();
        Assert.True(dialog.Visible);

        game.Play(FullSlide);
        Assert.False(dialog.Visible);
        // Both the runtime flag and the saved key are cleared, so the next News tap opens the
        // page.
        Assert.False(SaveGame.BabyModeEnabled);
        Assert.Equal(0, PlayerPrefs.GetInt("BabyModeEnabled"));
        game.Play("tap News", "wait 1");
        Assert.Equal(MenuState.News, Game.Page);
    }

    [Fact]
    public void ASlideReleasedShortOfTheEndUnlocksNothingAndTheDialogHidesAfterItsTime()
    {
        var game = Game.Launch(Game.NewFolder(), PastTutorial.Append(("BabyModeEnabled", 1)).ToArray()).Play("wait 4", "tap News", "wait 1");
        DialogBabyModeOnOf dialog = Find<DialogBabyModeOnOf>();
        // The drag ends at 470, short of FullSlide's 545, so release leaves baby mode on and the
        // dialog open.
        game.Play("press 259 28", "move 330 28", "move 470 28", "wait 0.5", "release", "wait 1");
        Assert.True(dialog.Visible);
        Assert.True(SaveGame.BabyModeEnabled);
        // Five seconds after release the dialog has hidden itself, and baby mode is still on.
        game.Play("wait 4");
        Assert.False(dialog.Visible);
        Assert.True(SaveGame.BabyModeEnabled);
    }

    [Fact]
    public void HelpAndCreditsScrollWhenDraggedStartAtTheTopAndBackReturnsToNews()
    {
        var game = Game.Launch(Game.NewFolder(), PastTutorial).Play("wait 4", "tap News", "wait 1");
        foreach (string page in new[] { "Help", "Credits" })
        {
            game.Play("tap " + page, "wait 1");
            // Help scrolls through HelpScroll and Credits through VerticalScroll. Both expose the
            // moving text as Scrolled.
            Transform text = page == "Help" ? Find<HelpScroll>().Scrolled.transform : Find<VerticalScroll>().Scrolled.transform;
            // Opening starts within one unit of the top position, zero.
            Assert.True(Mathf.Abs(text.localPosition.y) < 1, page + " opened at " + text.localPosition.y);
            game.Play("press 400 200", "move 400 250", "move 400 300", "wait 0.5");
            Assert.True(text.localPosition.y > 3, page + " dragged to " + text.localPosition.y);
            // Help closes through MainPanel and Credits through News. Both land on the News page.
            game.Play("release", page == "Help" ? "tap MainPanel" : "tap News", "wait 1");
            Assert.Equal(MenuState.News, Game.Page);
            game.Play("tap " + page, "wait 1");
            // The text was left dragged before closing, so this checks that reopening resets it to
            // the top.
            Assert.True(Mathf.Abs(text.localPosition.y) < 1, page + " reopened at " + text.localPosition.y);
            game.Play(page == "Help" ? "tap MainPanel" : "tap News", "wait 1");
        }
    }

    // A news server on this machine: the files it serves by path.
    static HttpListener Serve(Dictionary<string, byte[]> files, out string address)
    {
        // HttpListener prefixes must end with a slash. The port comes from FreePort, so parallel
        // runs do not clash on a fixed one.
        address = "http://127.0.0.1:" + FreePort() + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(address);
        listener.Start();
        // A background thread does not keep the test process alive. Stop makes IsListening false
        // and GetContext throw, and the empty catch lets the loop end quietly.
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] body;
                    // The request's absolute path is the key into files. Unknown paths get 404
                    // with an empty body.
                    context.Response.StatusCode = files.TryGetValue(context.Request.Url.AbsolutePath, out body) ? 200 : 404;
                    context.Response.OutputStream.Write(body ?? new byte[0]);
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static int FreePort()
    {
        // Port 0 lets the system pick a free loopback port. The probe is stopped so the port is
        // free again for the listener, or left unbound in the no-server test.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    // The downloads run on their own; frames are stepped until the board has its answer, for at
    // most the downloads' own 10 s timeout.
    static void WaitFor(Host.Commands game, Func<bool> done)
    {
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        // Gives up after 10 s of wall-clock time without failing. The caller's assertions decide
        // the result.
        while (!done() && clock.Elapsed.TotalSeconds < 10)
        {
            // The real-time sleep lets the download threads progress between the 0.1 s game steps.
            Thread.Sleep(20);
            game.Play("wait 0.1");
        }
    }

    [Fact]
    public void TheNewsBoardShowsTheServersImageItsBannerOpensTheLinkAndTheRowOpensPagesAndAddresses()
    {
        // A 4x3 texture makes width 4 and height 3 identify the served image rather than any
        // default board texture.
        Texture2D image = new Texture2D(4, 3);
        var files = new Dictionary<string, byte[]>
        {
            { "/version.txt", System.Text.Encoding.UTF8.GetBytes("3") },
            { "/board.png", image.EncodeToPNG() },
            { "/link.txt", System.Text.Encoding.UTF8.GetBytes("http://127.0.0.1/news") }
        };
        string address;
        HttpListener server = Serve(files, out address);
        // The game reads the news base address from this variable. The finally block clears it so
        // later launches do not use the stopped server.
        Environment.SetEnvironmentVariable("AQUARIUM_NEWS", address);
        try
        {
            var game = Game.Launch(Game.NewFolder(), PastTutorial).Play("wait 4", "tap News", "wait 1");
            IDNews news = Find<IDNews>();
            WaitFor(game, () => news._Board.sharedMaterial.mainTexture != null && news._Board.sharedMaterial.mainTexture.width == 4);
            Assert.Equal(3, news.NewsVersion);
            Assert.True(news._Board.enabled);
            Assert.Equal(3, news._Board.sharedMaterial.mainTexture.height);
            // The link comes in a download of its own: until it is read the banner opens the
            // default address.
            WaitFor(game, () =>
            {
                // Counting printed lines before each tap limits the check to this tap's output.
                // The tap repeats until the downloaded link is used.
                int tapped = Engine.Printed.Count;
                game.Play("tap News_Banner");
                return Game.PrintedSince(tapped).Contains("OpenURL: http://127.0.0.1/news");
            });

            int mark = Engine.Printed.Count;
            // The first three taps each print an OpenURL line. SendEmail prints none here and
            // opens the photo page.
            game.Play("tap News_Banner", "tap MoreGames", "tap OnlineHelp", "tap SendEmail", "wait 1");
            Assert.Equal(new[] { "OpenURL: http://127.0.0.1/news", "OpenURL: http://www.lorlarix.example/MoreGames/", "OpenURL: http://lorlarix.example/iQuarium/faq/" },
                Game.PrintedSince(mark).Where(l => l.StartsWith("OpenURL")));
            Assert.Equal(MenuState.PhotoShoot, Game.Page);
        }
        finally
        {
            Environment.SetEnvironmentVariable("AQUARIUM_NEWS", null);
            server.Stop();
        }
    }

    [Fact]
    public void WithNoNewsServerAnsweringTheBoardIsHiddenAndItsBannerOpensNothing()
    {
        // A free port with no listener bound, so every news download fails.
        Environment.SetEnvironmentVariable("AQUARIUM_NEWS", "http://127.0.0.1:" + FreePort() + "/");
        try
        {
            var game = Game.Launch(Game.NewFolder(), PastTutorial).Play("wait 4", "tap News", "wait 1");
            IDNews news = Find<IDNews>();
            WaitFor(game, () => !news._Board.enabled);
            Assert.False(news._Board.enabled);
            // NewsVersion stays -1 when no version was downloaded.
            Assert.Equal(-1, news.NewsVersion);
            int mark = Engine.Printed.Count;
            // "show" prints the buttons, where the banner is listed as not drawn, and tapping it
            // prints no OpenURL.
            game.Play("show", "tap News_Banner");
            Assert.Contains(Game.PrintedSince(mark), l => l.StartsWith("button News_Banner") && l.EndsWith("(not drawn)"));
            Assert.DoesNotContain(Game.PrintedSince(mark), l => l.StartsWith("OpenURL"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("AQUARIUM_NEWS", null);
        }
    }

    [Fact]
    public void ThePhotoButtonSavesAJpegInTheDataFolderAndSharesIt()
    {
        string data = Game.NewFolder();
        var game = Game.Launch(data, PastTutorial).Play("wait 4", "tap News", "wait 1", "tap SendEmail", "wait 1");
        int mark = Engine.Printed.Count;
        game.Play("tap MakePhoto", "wait 2");
        // The first photo is named with suffix 1 in the data folder passed to Launch.
        string path = Path.Combine(data, "iQuarium_1.jpg");
        byte[] jpeg = File.ReadAllBytes(path);
        // Every JPEG starts with the start-of-image marker FF D8.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
        Assert.Contains(Game.PrintedSince(mark), l => l.StartsWith("Share:") && l.Contains(path));
        Assert.Equal(MenuState.Panel, Game.Page);
    }

    [Fact]
    public void APhotoThatCannotBeSavedShowsTheErrorToastAndSharesNothing()
    {
        string data = Game.NewFolder();
        // A directory at the photo's path makes writing the file fail.
        Directory.CreateDirectory(Path.Combine(data, "iQuarium_1.jpg"));
        var game = Game.Launch(data, PastTutorial).Play("wait 4", "tap News", "wait 1", "tap SendEmail", "wait 1");
        int mark = Engine.Printed.Count;
        // After the failed save the page still returns to Panel, with the toast printed and no
        // Share line.
        game.Play("tap MakePhoto", "wait 4");
        Assert.Contains(Game.PrintedSince(mark), l => l == "Toast: Could not save picture!");
        Assert.DoesNotContain(Game.PrintedSince(mark), l => l.StartsWith("Share:"));
        Assert.Equal(MenuState.Panel, Game.Page);
    }
}
