/*
 * Approx compares vectors within 1e-3 and builds expected arrays from flat number lists. MeshTests
 * builds quads, icons, nine-slice bars and spline strips, then reads back their vertices, UVs and
 * triangles. Most components are added to inactive objects and configured before activation or an
 * engine step creates their mesh. Worked coordinates in each test follow from the sizes, anchors
 * and UV rectangles they set.
 */
using UnityEngine;
using Xunit;

static class Approx
{
    public static void Equal(Vector3 expected, Vector3 actual)
    {
        // The check is on the distance between the two vectors, not on each axis separately.
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
    }

    public static void Equal(Vector3[] expected, Vector3[] actual)
    {
        Assert.Equal(expected.Length, actual.Length);
        for (int i = 0; i < expected.Length; i++)
            Equal(expected[i], actual[i]);
    }

    public static void Equal(Vector2[] expected, Vector2[] actual)
    {
        Assert.Equal(expected.Length, actual.Length);
        // Vector2 values are compared as Vector3 with z set to 0.
        for (int i = 0; i < expected.Length; i++)
            Equal((Vector3)expected[i], (Vector3)actual[i]);
    }

    static Vector3 V(float x, float y, float z = 0f) { return new Vector3(x, y, z); }
    /// <summary>
    /// Values are read in pairs into (x, y, 0), while Xz places them at (x, 0, z); an odd trailing
    /// value is dropped by the integer division.
    /// </summary>
    public static Vector3[] Xy(params float[] xy) { return Pairs(xy, false); }
    public static Vector3[] Xz(params float[] xz) { return Pairs(xz, true); }
    public static Vector2[] Uv(params float[] uv)
    {
        Vector2[] result = new Vector2[uv.Length / 2];
        for (int i = 0; i < result.Length; i++)
            result[i] = new Vector2(uv[2 * i], uv[2 * i + 1]);
        return result;
    }

    static Vector3[] Pairs(float[] values, bool xz)
    {
        Vector3[] result = new Vector3[values.Length / 2];
        for (int i = 0; i < result.Length; i++)
            result[i] = xz ? V(values[2 * i], 0f, values[2 * i + 1]) : V(values[2 * i], values[2 * i + 1]);
        return result;
    }
}

public class MeshTests
{
    static GameObject Inactive(string name)
    {
        // Components added while the object is inactive do not start until it is activated.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    // A path root at `root` whose children sit at the given local points.
    static GameObject Path(Vector3 root, params Vector3[] points)
    {
        // Only the root is inactive; the nodes are placed at local points under it.
        GameObject go = Inactive("Path");
        go.transform.position = root;
        foreach (Vector3 point in points)
        {
            GameObject node = new GameObject("Node");
            node.transform.parent = go.transform;
            node.transform.localPosition = point;
        }
        return go;
    }

    [Fact]
    public void MeshQuadBuildsItsQuadAroundTheAnchorAndTheIconSwitcherMovesItsUVs()
    {
        Engine.Reset();
        GameObject go = new GameObject("Quad");
        ZALNORIA_MeshQuad quad = go.AddComponent<ZALNORIA_MeshQuad>();
        quad._Axis = ZALNORIA_Enums.EWorldAxes.Z_MINUS;
        quad._Anchor = ZALNORIA_Enums.EMeshAnchor.BOTTOM_LEFT;
        quad._QuadSize = new Vector2(2f, 1f);
        quad._UVs = new Rect(0f, 0f, 0.5f, 0.25f);
        GUIIconSwitcherForIDTQ switcher = go.AddComponent<GUIIconSwitcherForIDTQ>();
        switcher.IconsStartUV = new[] { new Vector2(0.25f, 0.5f) };
        // A 2x1 quad anchored bottom-left spans x 0 to 2 and y 0 to 1 and faces -z. The switcher
        // moves the 0.5x0.25 UV rectangle to start at (0.25, 0.5), so u runs 0.25 to 0.75 and v
        // runs 0.5 to 0.75.
        Engine.Step(0.02f);

        Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
        Approx.Equal(Approx.Xy(0, 1, 2, 1, 0, 0, 2, 0), mesh.vertices);
        Approx.Equal(Approx.Uv(0.25f, 0.75f, 0.75f, 0.75f, 0.25f, 0.5f, 0.75f, 0.5f), mesh.uv);
        Assert.Equal(new[] { 0, 1, 2, 1, 3, 2 }, mesh.triangles);
        Approx.Equal(Vector3.back, mesh.normals[0]);
    }

    [Fact]
    public void FastGUITextureBuildsItsIconAroundTheAnchorAndFollowsUVsColorsAndSize()
    {
        Engine.Reset();
        GameObject go = Inactive("Icon");
        FastGUITextureC icon = go.AddComponent<FastGUITextureC>();
        icon.Zaczepienie = FastGUITextureC.eZaczepienie.Center;
        icon.Pozycja = new Vector2(1f, 1f);
        icon.Wymiary = new Vector2(2f, 1f);
        icon.UvWidth = new Vector2(0.5f, 0.25f);
        GUIIconSwitcher switcher = go.AddComponent<GUIIconSwitcher>();
        switcher.IconsStartUV = new[] { new Vector2(0.25f, 0.5f) };
        go.SetActive(true);
        Engine.Step(0.02f);

        Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
        // A centre anchor at (1, 1) with size 2x1 gives x 0 to 2 and y 0.5 to 1.5, in the order
        // top-left, top-right, bottom-right, bottom-left.
        Approx.Equal(Approx.Xy(0, 1.5f, 2, 1.5f, 2, 0.5f, 0, 0.5f), mesh.vertices);
        // The UVs start at (0.25, 0.5), add 0.5 to u, and go down by 0.25 in v toward the bottom
        // edge.
        Approx.Equal(Approx.Uv(0.25f, 0.5f, 0.75f, 0.5f, 0.75f, 0.25f, 0.25f, 0.25f), mesh.uv);
        Assert.Equal(new[] { 0, 1, 3, 1, 2, 3 }, mesh.triangles);

        icon.UpdateColors(0.5f);
        Assert.All(mesh.colors, c => Assert.Equal(new Color(1f, 1f, 1f, 0.5f), c));
        icon.Wymiary = new Vector2(4f, 1f);
        icon.UpdateSize();
        // Widening to 4 keeps the centre at x 1, so x runs from -1 to 3.
        Approx.Equal(Approx.Xy(-1, 1.5f, 3, 1.5f, 3, 0.5f, -1, 0.5f), mesh.vertices);
    }

    [Fact]
    public void BorderedGUIBuildsNineSlicesAndFollowsWidthAndUVs()
    {
        Engine.Reset();
        GameObject go = Inactive("Bar");
        BorderedGUI bar = go.AddComponent<BorderedGUI>();
        bar.Wymiary = new Vector2(4f, 2f);
        bar.BorderWidth = new Vector2(0.5f, 0.25f);
        bar.UvWidth = new Vector2(0.5f, 0.375f);
        bar.BorderWidthUV = new Vector2(0.125f, 0.0625f);
        go.SetActive(true);

        Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
        float[] xs = { 0f, 0.5f, 3.5f, 4f }, ys = { 0f, 0.25f, 1.75f, 2f };
        // v starts at 1 and goes down the 0.375-high rectangle: the border 0.0625 gives 0.9375,
        // and the far border gives 0.6875 and 0.625.
        float[] us = { 0f, 0.125f, 0.375f, 0.5f }, vs = { 1f, 0.9375f, 0.6875f, 0.625f };
        for (int i = 0; i < 16; i++)
        {
            // Vertex i sits in column i % 4 and row i / 4 of the 4x4 grid.
            Approx.Equal(new Vector3(xs[i % 4], ys[i / 4], 0f), mesh.vertices[i]);
            Approx.Equal(new Vector3(us[i % 4], vs[i / 4], 0f), (Vector3)mesh.uv[i]);
        }
        int[] triangles = mesh.triangles;
        // Nine quads of two triangles each make 54 indices.
        Assert.Equal(54, triangles.Length);
        Assert.Equal(new[] { 0, 5, 1, 0, 4, 5 }, triangles[0..6]);
        Assert.Equal(new[] { 10, 15, 11, 10, 14, 15 }, triangles[48..54]);

        // The progress bar widens by its width alone; a pressed button shifts its UVs.
        bar.Wymiary.x = 3f;
        bar.UpdateSize();
        // At width 3 the right column moves from 3.5 and 4 to 2.5 and 3, while the border width
        // stays 0.5.
        Approx.Equal(new Vector3(2.5f, 2f, 0f), mesh.vertices[14]);
        Approx.Equal(new Vector3(3f, 2f, 0f), mesh.vertices[15]);
        bar.UvStart = new Vector2(0.5f, 0.25f);
        bar.UpdateUVs();
        // uv[15] moves from (0.5, 0.625) by UvStart to 0.5 + 0.5 = 1 and 0.625 - 0.25 = 0.375.
        Approx.Equal(new Vector3(1f, 0.375f, 0f), (Vector3)mesh.uv[15]);
    }

    [Fact]
    public void RNSFollowsItsSplineAndLaysAStripAlongIt()
    {
        Engine.Reset();
        GameObject corner = Path(Vector3.zero, new Vector3(0, 0, 0), new Vector3(3, 0, 0), new Vector3(3, 4, 0));
        RNS spline = corner.AddComponent<RNS>();
        corner.SetActive(true);
        // MaxDistance is the sum of the segment lengths, 3 + 4.
        Assert.Equal(7f, spline.MaxDistance, 4);
        Approx.Equal(new Vector3(3, 4, 0), spline.GetPosition(1f));
        // Halfway along, the point lies outside the corner at x 3.29, so the path is a curve and
        // not the straight segments.
        Approx.Equal(new Vector3(3.2900f, 0.3799f, 0f), spline.GetPosition(0.5f));

        GameObject line = Path(new Vector3(10, 0, 5), new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(4, 0, 0));
        Mesh mesh = line.AddComponent<RNS>().Generate(1f, 2f, 2);
        // The vertices are local, starting at x 0 despite the root at (10, 0, 5). Each section's
        // ends sit at z ±0.5 for width 1, and the ends at x 2 appear twice, once per section.
        Approx.Equal(Approx.Xz(0, 0.5f, 0, -0.5f, 2, 0.5f, 2, -0.5f, 2, 0.5f, 2, -0.5f, 4, 0.5f, 4, -0.5f), mesh.vertices);
        Approx.Equal(Approx.Uv(0, 0.5f, 1, 0.5f, 0, 1, 1, 1, 0, 0, 1, 0, 0, 0.5f, 1, 0.5f), mesh.uv);
        Assert.Equal(new[] { 0, 3, 1, 2, 3, 0, 4, 7, 5, 6, 7, 4 }, mesh.triangles[0..12]);
    }

    [Fact]
    public void ZalnoriaRNSFollowsItsSplineAndGeneratesItsMeshOnStart()
    {
        Engine.Reset();
        GameObject corner = Path(Vector3.zero, new Vector3(0, 0, 0), new Vector3(3, 0, 0), new Vector3(3, 4, 0));
        ZALNORIA_RNS spline = corner.AddComponent<ZALNORIA_RNS>();
        corner.SetActive(true);
        Approx.Equal(new Vector3(3.2900f, 0.3799f, 0f), spline.GetPosition(0.5f));

        GameObject line = Path(new Vector3(10, 0, 5), new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(4, 0, 0));
        line.AddComponent<MeshFilter>();
        ZALNORIA_RNS strip = line.AddComponent<ZALNORIA_RNS>();
        strip._GenerateMeshOnStart = true;
        strip._MeshWidth = 1f;
        strip._MeshStep = 2f;
        line.SetActive(true);
        // With _GenerateMeshOnStart set, activating the object fills the MeshFilter added
        // beforehand.
        Mesh mesh = line.GetComponent<MeshFilter>().sharedMesh;
        Approx.Equal(Approx.Xz(0, 0.5f, 0, -0.5f, 2, 0.5f, 2, -0.5f, 2, 0.5f, 2, -0.5f, 4, 0.5f, 4, -0.5f), mesh.vertices);
        // By default v goes from 0 to 1 along the whole strip, in steps of 0.5 per section.
        Approx.Equal(Approx.Uv(0, 0, 1, 0, 0, 0.5f, 1, 0.5f, 0, 0.5f, 1, 0.5f, 0, 1, 1, 1), mesh.uv);
        Assert.Equal(new[] { 0, 3, 1, 2, 3, 0, 4, 7, 5, 6, 7, 4 }, mesh.triangles[0..12]);

        strip._TextureMapping = ZALNORIA_Enums.ERNSMapping.SECTIONS;
        strip._Section1UV = new Rect(0f, 0f, 1f, 0.5f);
        strip._Section2UV = new Rect(0f, 0.5f, 1f, 0.5f);
        strip._Section2Interval = 2;
        strip.GenerateMesh();
        // With sections, the first strip section gets v 0.5 to 1 and the second gets 0 to 0.5,
        // matching what RNS.Generate produced.
        Approx.Equal(Approx.Uv(0, 0.5f, 1, 0.5f, 0, 1, 1, 1, 0, 0, 1, 0, 0, 0.5f, 1, 0.5f),
            line.GetComponent<MeshFilter>().sharedMesh.uv);
    }
}
