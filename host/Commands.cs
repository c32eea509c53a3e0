// The typed commands, one a line, that play the player's part: time passing, touches, keys, the
// on-screen keyboard, pause and resume, a shake, a look at the screen, quitting. Every line the
// host writes goes through Engine.Print, so tests read it in Engine.Printed like the game's own
// lines.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    public class Commands
    {
        public const float FrameTime = 1.0f / 30.0f;

        // Frames stepped after a touch or key, so the game has read it before the next command.
        const int SettleFrames = 3;

        /// <summary>
        /// Blank lines and lines starting with # are dropped without an echo. Every other line is
        /// printed with "&gt; " in front before it runs, so the log pairs each command with what it
        /// caused. The first word, lower-cased, picks the case, and the rest is its argument.
        /// </summary>
        public void Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return;
            }
            Engine.Print("> " + line);
            int space = line.IndexOf(' ');
            string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            // words drops repeated spaces, so "press 10   20" still gives two words. rest keeps
            // the whole argument for wait, key, type and button names.
            string[] words = rest.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            Vector2 point;

            switch (verb)
            {
                case "wait":
                    float seconds;
                    // The invariant culture makes "0.5" read the same under any machine locale. A
                    // value too small rounds to zero frames and steps nothing. Text that is not a
                    // number falls to the break and the "cannot read" line.
                    if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        Frames(Mathf.RoundToInt(seconds / FrameTime));
                        return;
                    }
                    break;
                case "tap":
                    // Two numbers are tried first as a screen point, and anything else as a button
                    // id. A failed tap returns without the "cannot read" line, because TryButton
                    // has already printed why.
                    if (TryPoint(words, out point) || TryButton(rest, out point))
                    {
                        // The press and the release land in different frames, so the game sees a
                        // down and an up rather than both at once.
                        Input.HostPress(point);
                        Frames(1);
                        Input.HostRelease();
                        Frames(SettleFrames);
                    }
                    return;
                case "press":
                case "move":
                    if (TryPoint(words, out point))
                    {
                        // press and move share the point parsing, and neither releases. A drag is
                        // therefore press, any number of moves, then release, one frame each.
                        if (verb == "press")
                        {
                            Input.HostPress(point);
                        }
                        else
                        {
                            Input.HostMove(point);
                        }
                        Frames(1);
                        return;
                    }
                    break;
                case "release":
                    // release takes no argument; any text after it is ignored.
                    Input.HostRelease();
                    Frames(1);
                    return;
                case "key":
                    KeyCode key;
                    // Matching ignores case, so "escape" and "Escape" give the same KeyCode.
                    if (System.Enum.TryParse(rest, true, out key))
                    {
                        Input.HostKey(key);
                        Frames(SettleFrames);
                        return;
                    }
                    break;
                case "type":
                    // The whole argument, inner spaces included, goes to the on-screen keyboard as
                    // one submitted text.
                    TouchScreenKeyboard.HostSubmit(rest);
                    Frames(SettleFrames);
                    return;
                case "pause":
                case "resume":
                    // One call serves both verbs: pause passes true and resume passes false.
                    Engine.SetPaused(verb == "pause");
                    Frames(1);
                    return;
                case "shake":
                    // A second of shaking at 2 g, then the phone lies at rest again.
                    Input.HostAcceleration(new Vector3(0.0f, 0.0f, -2.0f));
                    Frames(30);
                    // The rest value is set after the frames even if a quit cut them short.
                    Input.HostAcceleration(new Vector3(0.0f, 0.0f, -1.0f));
                    return;
                case "show":
                    Show();
                    return;
                case "quit":
                    Application.Quit();
                    return;
            }
            // Reached by an unknown verb, and by wait, press, move or key when their argument does
            // not parse.
            Engine.Print("host: cannot read '" + line + "'");
        }

        // Steps frames of 1/30 s; nothing runs once the game has quit.
        public static void Frames(int count)
        {
            // HasQuit is tested before each step, so a quit ends a long wait at once. A count of
            // zero or less steps nothing.
            for (int i = 0; i < count && !Engine.HasQuit; i++)
            {
                Engine.Step(FrameTime);
            }
        }

        static bool TryPoint(string[] words, out Vector2 point)
        {
            float x = 0;
            float y = 0;
            // Exactly two numbers are needed; one or three fail. x and y start at zero because the
            // && chain may skip a parse. On failure point holds whatever was read, and callers
            // ignore it.
            bool ok = words.Length == 2
                && float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
            point = new Vector2(x, y);
            return ok;
        }

        // The screen point of the live button with that Buttons id on the page shown.
        static bool TryButton(string name, out Vector2 point)
        {
            point = Vector2.zero;
            Buttons id;
            if (!System.Enum.TryParse(name, true, out id))
            {
                Engine.Print("host: no button id '" + name + "'");
                return false;
            }
            // The list is ordered top row first, then left to right. When two buttons on screen
            // share an id, the first in that order is tapped.
            Button button = VisibleButtons().FirstOrDefault(b => b.ButtonID == id);
            if (button == null)
            {
                Engine.Print("host: no " + id + " button on the page shown");
                return false;
            }
            // The point is rounded through the same ScreenPoint that Show prints, so a printed
            // button point can be tapped back as numbers.
            point = ScreenPoint(GuiCamera(), button.transform.position);
            return true;
        }

        // Prints the page shown, the points (and the tutorial's stage while it runs), the texts on
        // screen and the buttons with their points.
        public static void Show()
        {
            GameMenu menu = GameMenu.instance;
            // With no menu or no active page, the page line reads "loading screen", but texts and
            // buttons are still listed below.
            if (menu != null && menu.AktywneMenu != null)
            {
                // TrimStart drops leading dashes and spaces from the page object's name, so "---
                // Standby" prints as "Standby".
                Engine.Print("page: " + menu.AktywneMenu.name.TrimStart('-', ' ') + ", state " + menu.menu_state);
                Engine.Print("points: " + SaveGame.Points);
                if (Tutorial.instance != null && SaveGame.CurrentStage < 21)
                {
                    Engine.Print("tutorial stage: " + SaveGame.CurrentStage);
                }
            }
            else
            {
                Engine.Print("page: loading screen");
            }
            foreach (KeyValuePair<Vector2, TextMesh> text in VisibleTexts())
            {
                // Newlines print as " / ", so each text stays on one output line.
                Engine.Print("text " + Format(text.Key) + ": " + text.Value.text.Replace("\n", " / ") + Faded(text.Value));
            }
            foreach (Button button in VisibleButtons())
            {
                // GuiCamera is not null here, because VisibleButtons returns an empty list without
                // it.
                Engine.Print("button " + button.ButtonID + " at " + Format(ScreenPoint(GuiCamera(), button.transform.position)) + Faded(button));
            }
            ShowTank();
            ShowItems();
        }

        // What the shop and the theme put in the aquarium: each item (where, how big), the time each
        // clock on screen shows, and the military theme's bombs and torpedoes.
        static void ShowItems()
        {
            // Only localScale.y is printed as the size. Removing "(Clone)" makes an instance print
            // under its prefab's name.
            foreach (Object found in Object.FindObjectsOfType(typeof(item_info)))
            {
                Transform item = ((item_info)found).transform;
                Vector3 p = item.position;
                Engine.Print(string.Format(CultureInfo.InvariantCulture, "item {0} at {1:0.0} {2:0.0} {3:0.0}, scale {4:0.00}",
                    item.name.Replace("(Clone)", ""), p.x, p.y, p.z, item.localScale.y));
            }
            foreach (Object found in Object.FindObjectsOfType(typeof(Zegar)))
            {
                Zegar clock = (Zegar)found;
                // A clock prints only when at least one screen camera sees its position.
                if (ScreenCameras().Any(c => OnScreen(c, clock.transform.position)))
                {
                    Engine.Print("clock " + clock.name.Replace("(Clone)", "") + " shows " + clock.H1.cyferka + clock.H2.cyferka + ":" + clock.M1.cyferka + clock.M2.cyferka);
                }
            }
            foreach (Object found in Object.FindObjectsOfType(typeof(MonoBehaviour)))
            {
                BombAI bomb = found as BombAI;
                TorpedoAI torpedo = found as TorpedoAI;
                // One pass over every MonoBehaviour finds both shot types. Bomb is tested first,
                // and a shot whose BulletMesh is null is skipped. An inactive mesh is printed as
                // exploded.
                GameObject mesh = bomb != null ? bomb.BulletMesh : torpedo != null ? torpedo.BulletMesh : null;
                if (mesh != null)
                {
                    Vector3 p = ((Component)found).transform.position;
                    Engine.Print(string.Format(CultureInfo.InvariantCulture, "{0} at {1:0.0} {2:0.0} {3:0.0}{4}",
                        bomb != null ? "bomb" : "torpedo", p.x, p.y, p.z, mesh.activeSelf ? "" : ", exploded"));
                }
            }
        }

        // The aquarium behind the menu: each fish (where, what it does, how fast, the skin drawn or
        // the two being blended), the food sinking, the fish's hunger and the bubbles a shake makes.
        static void ShowTank()
        {
            foreach (Object found in Object.FindObjectsOfType(typeof(FishAI)))
            {
                FishAI fish = (FishAI)found;
                FishTextureChanger changer = fish.GetComponentInChildren<FishTextureChanger>();
                // The skin is the first shared material of the changer's renderer. A fish without
                // a changer prints "none".
                Material skin = changer != null ? changer.renderer.sharedMaterials[0] : null;
                string drawn = skin == null ? "none" : Name(skin.GetTexture("_MainTex"));
                // A shader whose name ends in "Blend" is mixing two textures. Its second texture
                // and the _Color alpha print as a percentage, so alpha 0.25 prints "25%".
                if (skin != null && skin.shader != null && skin.shader.name.EndsWith("Blend"))
                {
                    drawn += " -> " + Name(skin.GetTexture("_MainTex2")) + " " + Mathf.RoundToInt(skin.GetColor("_Color").a * 100) + "%";
                }
                Vector3 p = fish.transform.position;
                Engine.Print(string.Format(CultureInfo.InvariantCulture, "fish {0} at {1:0.0} {2:0.0} {3:0.0}: {4}, speed {5:0.00}, skin {6}",
                    fish._FishID, p.x, p.y, p.z, fish.AkutalneAI, fish.Speeeed, drawn));
            }
            if (SaveGame.instance != null)
            {
                // Food types are joined by spaces into one line. An empty join prints "none".
                string food = string.Join(" ", Object.FindObjectsOfType(typeof(Jedzenie)).Select(f => ((Jedzenie)f)._FoodType.ToString()));
                Engine.Print("food: " + (food.Length > 0 ? food : "none") + ", hunger " + SaveGame.HungerMinutes + " min");
            }
            Shaker shaker = (Shaker)Object.FindObjectOfType(typeof(Shaker));
            if (shaker != null)
            {
                Engine.Print("bubbles: " + (shaker.Bubbles.emit ? "emitting" : "not emitting"));
            }
            DirtMaster dirt = (DirtMaster)Object.FindObjectOfType(typeof(DirtMaster));
            // The wiping finger's position prints only while the thumb's renderer is enabled.
            if (dirt != null && dirt._BaseDirt != null)
            {
                Texture mask = dirt._BaseDirt.renderer.sharedMaterial.mainTexture;
                Vector3 thumb = dirt._Thumb.localPosition;
                Engine.Print(string.Format(CultureInfo.InvariantCulture, "glass: saved mask {0}{1}", mask != null ? mask.width + "x" + mask.height : "none",
                    dirt._Thumb.renderer.enabled ? string.Format(CultureInfo.InvariantCulture, ", finger wiping at {0:0.0} {1:0.0}", thumb.x, thumb.y) : ""));
            }
        }

        static string Name(Texture texture)
        {
            return texture == null ? "none" : texture.name;
        }

        // Faded out (alpha 0) or not drawn, but still there: a tap on it still counts.
        static string Faded(Component component)
        {
            // A disabled renderer wins over fading. A material without _Color never counts as
            // faded. Faded means alpha below 0.01.
            Renderer renderer = component.renderer;
            if (renderer != null && !renderer.enabled)
            {
                return " (not drawn)";
            }
            Material material = renderer != null ? renderer.sharedMaterial : null;
            return material != null && material.HasProperty("_Color") && material.GetColor("_Color").a < 0.01f ? " (faded out)" : "";
        }

        static Camera GuiCamera()
        {
            // Null while there is no menu. VisibleButtons then returns nothing, so no button can
            // be shown or tapped by name.
            return GameMenu.instance != null ? GameMenu.instance.GUICamera : null;
        }

        // The cameras that draw to the screen: the GUI camera over the main one.
        static List<Camera> ScreenCameras()
        {
            List<Camera> cameras = new List<Camera>();
            // The GUI camera comes first, so a text both cameras see is placed by the GUI camera.
            // Null, disabled and render-to-texture cameras are skipped, and Contains stops one
            // camera from being listed twice.
            foreach (Camera camera in new Camera[] { GuiCamera(), Camera.main })
            {
                if (camera != null && camera.enabled && camera.targetTexture == null && !cameras.Contains(camera))
                {
                    cameras.Add(camera);
                }
            }
            return cameras;
        }

        static bool OnScreen(Camera camera, Vector3 position)
        {
            Vector3 p = camera.WorldToScreenPoint(position);
            // z is the depth in front of the camera and must lie within the clip range. x and y
            // must lie in the pixel rectangle, edges included.
            return p.z >= camera.nearClipPlane && p.z <= camera.farClipPlane
                && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
        }

        static Vector2 ScreenPoint(Camera camera, Vector3 position)
        {
            Vector3 p = camera.WorldToScreenPoint(position);
            // Rounds to whole pixels, so 123.6 becomes 124. The cast in Format then loses nothing.
            return new Vector2(Mathf.Round(p.x), Mathf.Round(p.y));
        }

        static string Format(Vector2 point)
        {
            return ((int)point.x).ToString(CultureInfo.InvariantCulture) + " " + ((int)point.y).ToString(CultureInfo.InvariantCulture);
        }

        // The texts and buttons on screen, top of the screen first, then left to right.
        static List<KeyValuePair<Vector2, TextMesh>> VisibleTexts()
        {
            List<KeyValuePair<Vector2, TextMesh>> texts = new List<KeyValuePair<Vector2, TextMesh>>();
            foreach (Object found in Object.FindObjectsOfType(typeof(TextMesh)))
            {
                TextMesh text = (TextMesh)found;
                // Empty texts and texts whose renderer is switched off are left out, even when
                // their object is on screen.
                if (string.IsNullOrEmpty(text.text) || (text.renderer != null && !text.renderer.enabled))
                {
                    continue;
                }
                // The first camera that sees the text gives its screen point. A text that no
                // camera sees is left out.
                Camera camera = ScreenCameras().FirstOrDefault(c => OnScreen(c, text.transform.position));
                if (camera != null)
                {
                    texts.Add(new KeyValuePair<Vector2, TextMesh>(ScreenPoint(camera, text.transform.position), text));
                }
            }
            // Screen y grows upward, so sorting by y descending puts the top of the screen first.
            return texts.OrderByDescending(t => t.Key.y).ThenBy(t => t.Key.x).ToList();
        }

        static List<Button> VisibleButtons()
        {
            Camera camera = GuiCamera();
            if (camera == null)
            {
                return new List<Button>();
            }
            List<KeyValuePair<Vector2, Button>> buttons = new List<KeyValuePair<Vector2, Button>>();
            foreach (Object found in Object.FindObjectsOfType(typeof(Button)))
            {
                Button button = (Button)found;
                // Buttons are only tested against the GUI camera, so a button that only the main
                // camera would see is not listed.
                if (OnScreen(camera, button.transform.position))
                {
                    buttons.Add(new KeyValuePair<Vector2, Button>(ScreenPoint(camera, button.transform.position), button));
                }
            }
            return buttons.OrderByDescending(b => b.Key.y).ThenBy(b => b.Key.x).Select(b => b.Value).ToList();
        }
    }
}
