/*
 * Tests the Util helpers: reading back times saved under a key, missing keys reading as the
 * current time, nine-digit score formatting, MD5 sums and their comparison, a signed angle, an
 * unclamped lerp and a curved blend.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class UtilTests
{
    [Fact]
    public void SavedTimesReadBackAndMissingOnesReadAsNow()
    {
        // A fresh temporary folder holds no saved "ExitTime" or "DateStartGame", so those reads
        // fall back to the current time.
        Engine.DataPath = Path.Combine(Path.GetTempPath(), "aq-util-" + Path.GetRandomFileName());
        DateTime fed = new DateTime(2024, 2, 29, 13, 45, 10);
        Util.SaveTime("LastFedTime", fed);

        Assert.Equal(fed, Util.LoadTime("LastFedTime"));
        Assert.Equal(fed, Util.GetDate("LastFedTime"));
        // 36 hours is 36 / 24 = 1.5 days.
        Assert.Equal(1.5, Util.GetPassedTime(fed, fed.AddHours(36)).TotalDays, 6);
        // Duration makes the check hold whichever side of now the fallback lands on.
        Assert.True((DateTime.Now - Util.LoadTime("ExitTime")).Duration().TotalSeconds < 2);
        Assert.True((DateTime.Now - Util.GetDate("DateStartGame")).Duration().TotalSeconds < 2);
    }

    [Fact]
    public void FormatScoreGroupsNineDigitsInThrees()
    {
        // 1234567 is padded to 001234567 and split into groups of three.
        Assert.Equal("001.234.567", Util.FormatScore(1234567));
        Assert.Equal("000.000.042", Util.FormatScore(42));
    }

    [Fact]
    public void GetCRCIsTheMd5OfTheDataAndCompareCRCMatchesOnlyEqualSums()
    {
        byte[] abc = System.Text.Encoding.ASCII.GetBytes("abc");
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Convert.ToHexString(Util.GetCRC(abc)).ToLowerInvariant());

        // A cloned array shows the sums are compared by content, not by reference.
        Assert.True(Util.CompareCRC(Util.GetCRC(abc), Util.GetCRC((byte[])abc.Clone())));
        Assert.False(Util.CompareCRC(Util.GetCRC(abc), Util.GetCRC(new byte[] { 1, 2, 3 })));
        Assert.False(Util.CompareCRC(Util.GetCRC(abc), null));
    }

    [Fact]
    public void AngleIsSignedAboutUpAndLerpSlerpBlend()
    {
        Assert.Equal(90f, Util.Angle(Vector3.forward, Vector3.right), 3);
        Assert.Equal(-90f, Util.Angle(Vector3.right, Vector3.forward), 3);
        // A factor of 2 gives 0 + 10 × 2 = 20, so the factor is not clamped.
        Assert.Equal(20f, Util.Lerp(0f, 10f, 2f), 4);
        Assert.Equal(7.5f, Util.Lerp(5f, 10f, 0.5f), 4);
        // Halfway gives about 7.07 rather than 5, so the blend is not linear.
        Assert.Equal(10f * Mathf.Sqrt(0.5f), Util.Slerp(0f, 10f, 0.5f), 3);
        Assert.Equal(10f, Util.Slerp(0f, 10f, 1f), 4);
    }
}
