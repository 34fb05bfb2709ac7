// The rules the jobs rest on, outside a level: route search, damage settings, unknown text keys and
// DLC bundles.
using System.Collections.Generic;
using System.IO;
using DLCSystem;
using GM.Localization;
using UnityEngine;
using Xunit;

public class RuleTests
{
    [Fact]
    public void PathFounderTakesTheShortestRouteNotTheFewestLinks()
    {
        World.Start();
        // Makes a NavPoint on a new GameObject at (x, 0, z) with an empty link list.
        NavPoint Point(float x, float z)
        {
            var point = new GameObject().AddComponent<NavPoint>();
            point.transform.position = new Vector3(x, 0f, z);
            point.navLinks = new List<NavPoint>();
            return point;
        }
        // Adds the link both ways, so the graph can be walked in either direction.
        void Link(NavPoint a, NavPoint b)
        {
            a.navLinks.Add(b);
            b.navLinks.Add(a);
        }
        // Via far the route has 2 links but is about 63.2 + 63.2 = 126.5 long. Via c and e it has
        // 3 links but is about 11.2 + 20 + 11.2 = 42.4 long.
        NavPoint start = Point(0f, 0f), far = Point(20f, 60f), c = Point(10f, 5f), e = Point(30f, 5f), end = Point(40f, 0f);
        var alone = Point(0f, 100f);
        Link(start, far);
        Link(far, end);
        Link(start, c);
        Link(c, e);
        Link(e, end);
        var founder = new PathFounder();
        // The unlinked point is in the graph too, so a search to it finds no route rather than a
        // missing node.
        founder.RefreshGraph(new[] { start, far, c, e, end, alone });

        founder.FoundPath(start, end, out var path);
        Assert.Equal(new[] { start, c, e, end }, path);
        // Without a route the path comes back null, and with the same start and end it holds just
        // that point.
        founder.FoundPath(start, alone, out path);
        Assert.Null(path);
        founder.FoundPath(e, e, out path);
        Assert.Equal(new[] { e }, path);
    }

    [Fact]
    public void DamageSettingsGiveTheSideByAngleAndTheDamageBySpeed()
    {
        World.Start();
        var settings = Resources.Load<SettingDamageSystem>("SettingDamageSystem");

        // Angles inside a range give that side, while each boundary checked below, positive or
        // negative, gives Front.
        Assert.Equal(SideEnum.Front, settings.GetSide(0f));
        Assert.Equal(SideEnum.FrontRight, settings.GetSide(60f));
        Assert.Equal(SideEnum.BackRight, settings.GetSide(135f));
        Assert.Equal(SideEnum.BackLeft, settings.GetSide(-135f));
        Assert.Equal(SideEnum.FrontLeft, settings.GetSide(-60f));
        foreach (var bound in new[] { 45f, 90f, 180f, -45f, -90f, -180f })
        {
            Assert.Equal(SideEnum.Front, settings.GetSide(bound));
        }
        // Below the last entry's speed: along the segment (20, 10) to (60, 40).
        Assert.Equal(0f, settings.Damage(0f));
        // 10 + (40 − 20) × 30 / 40 = 25.
        Assert.Equal(25f, settings.Damage(40f));
        // 120 and 300 both give 75, so the damage stops growing by 120.
        Assert.Equal(75f, settings.Damage(120f));
        Assert.Equal(75f, settings.Damage(300f));
    }

    [Fact]
    public void UnknownTextKeyGivesTheKey()
    {
        World.Start();
        // An unknown key comes back as the key itself, not as null or an empty string.
        Assert.Equal("No.Such.Key", LocalizationService.Instance.GetTextByKey("No.Such.Key"));
    }

    [Fact]
    public void DlcUrlIsTheServerInRelease()
    {
        World.Start();
        var dlc = DLCManager.Instance;
        // The URL joins the server, the folder and the bundle name, with an _Android suffix on the
        // name.
        dlc.CopyParams("https://dlc.example.com", "offroad", InitMode.On_Start, false);
        Assert.Equal("https://dlc.example.com/offroad/part1_Android", dlc.GetDLCUrl("part1"));
    }

    [Fact]
    public void DlcMapDoesNotLoadBeforeTheBundleIsDownloaded()
    {
        World.Start();
        Assert.False(DLCManager.Instance.IsDLCDownloaded("part1"));
        // Before the bundle is downloaded, the load returns false instead of opening the map.
        Assert.False(DLCManager.Instance.LoadSceneFromDLC("part1", "DlcMap1"));
    }

    /// <summary>
    /// Puts the debug bundle where a finished download leaves it.
    /// </summary>
    internal static void InstallDlc()
    {
        var folder = Path.Combine(Application.persistentDataPath, "dlc");
        Directory.CreateDirectory(folder);
        // Copies the editor-built bundle to persistentDataPath/dlc/part1. File.Copy without
        // overwrite throws IOException if the file is already there.
        File.Copy(Path.Combine(World.Root, "AssetBundles_Editor", "part1"), Path.Combine(folder, "part1"));
    }
}
