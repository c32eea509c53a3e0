/*
 * Tests for GUI layout components on a fixed landscape 800x480 screen at 160 dpi, seen through an
 * orthographic camera. Each test resets the engine, builds its objects by hand, and then either
 * steps the engine or calls an update method directly. Resulting positions and scales are compared
 * with Approx.Equal.
 */
using UnityEngine;
using Xunit;

public class LayoutTests
{
    // A landscape 800x480 screen of 160 dpi: a 5.83-inch diagonal.
    static Camera GuiCamera(float size)
    {
        Screen.width = 800;
        Screen.height = 480;
        Screen.dpi = 160f;
        Camera camera = new GameObject("GUICamera").AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = size;
        camera.transform.position = new Vector3(0f, 0f, -10f);
        return camera;
    }

    // An icon of the given size centred on its object, as the GUI builds them.
    static IconGlue Icon(Transform parent, Vector2 size)
    {
        GameObject go = new GameObject("Icon");
        // The object stays inactive until Wymiary and the anchor are set, so its components enable
        // with those values already in place.
        go.SetActive(false);
        go.transform.parent = parent;
        FastGUITextureC quad = go.AddComponent<FastGUITextureC>();
        quad.Wymiary = size;
        quad.Zaczepienie = FastGUITextureC.eZaczepienie.Center;
        IconGlue glue = go.AddComponent<IconGlue>();
        go.SetActive(true);
        return glue;
    }

    [Fact]
    public void IconGlueMasterSizesTheGuiCameraByTheScreenAndGluesItsIcons()
    {
        Engine.Reset();
        GameObject page = new GameObject("Page");
        IconGlueMaster master = page.AddComponent<IconGlueMaster>();
        master.GUICamera = GuiCamera(5f);
        master.LandscapeSize = 10f;
        master.PortraitSize = 14f;
        IconGlue icon = Icon(page.transform, new Vector2(2f, 2f));
        icon.ParentDelta = new Vector2(1f, 0f);
        Engine.Step(0.02f);
        // UpdateMe is set only after a first step, so the second step is what runs the resize and
        // glue pass.
        master.UpdateMe = true;
        Engine.Step(0.02f);

        // The diagonal is sqrt(800² + 480²) / 160 = 5.831 inches, and (5.831 - 5) × 3.5 / 5 =
        // 0.582, so the size is about 10.582.
        float size = 10f + 3.5f * (Mathf.Sqrt(800f * 800f + 480f * 480f) / 160f - 5f) / 5f;
        Assert.Equal(size, master.GUICamera.orthographicSize, 3);
        // The 2x2 icon sits in the top-right corner, its centre one unit in from the right edge
        // (size × 800/480) and one unit down from the top (size).
        Approx.Equal(new Vector3(size * 800f / 480f - 1f, size - 1f, 0f), icon.transform.position);
    }

    [Fact]
    public void IconGlueSitsInsideItsParentAndShiftsByItsOwnSize()
    {
        Engine.Reset();
        Camera camera = GuiCamera(6f);
        IconGlue panel = Icon(null, new Vector2(4f, 2f));
        IconGlue button = Icon(panel.transform, new Vector2(1f, 1f));
        button.Parent = panel;
        button.ParentDelta = new Vector2(0f, 1f);
        button.LocalDelta = new Vector2(0.5f, 0.25f);

        button.UpdateLepy(camera);
        // At size 6 the left edge is at -10 and the top at 6, so the 4x2 panel is centred at -10 +
        // 2 and 6 - 1.
        Approx.Equal(new Vector3(-8f, 5f, 0f), panel.transform.position);
        // The panel's left edge (-10) and bottom (4) are shifted by half the 1x1 button (0.5) plus
        // LocalDelta times the button's size (0.5, 0.25).
        Approx.Equal(new Vector3(-10f + 0.5f + 0.5f, 4f + 0.5f + 0.25f, 0f), button.transform.position);
    }

    [Fact]
    public void AlignToScreenPutsItsObjectOnTheNamedScreenPointAndScalesForTheScreen()
    {
        Engine.Reset();
        GameObject go = new GameObject("Frame");
        AlignToScreen align = go.AddComponent<AlignToScreen>();
        align._ReferenceCamera = GuiCamera(5f);
        align._Coordinates = new Vector3(1f, 0.5f, 10f);
        align._MediumScreenScale = 2f;
        align._LargeScreenScale = 3f;
        Engine.Step(0.02f);

        // Coordinates (1, 0.5) are the right edge, 5 × 800/480 = 8.333, at mid-height; depth 10
        // from the camera at z -10 gives z 0.
        Approx.Equal(new Vector3(5f * 800f / 480f, 0f, 0f), go.transform.position);
        // The 5.83-inch screen gets the medium scale of 2.
        Approx.Equal(Vector3.one * 2f, go.transform.localScale);
    }
}
