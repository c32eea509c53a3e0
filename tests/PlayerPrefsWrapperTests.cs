/*
 * Checks that SecurePrefs returns stored int and string values and reports the key, while plain
 * PlayerPrefs has no entry under the same names.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlayerPrefsWrapperTests
{
    [Fact]
    public void SecurePrefsReadBackAndHideThePlainKey()
    {
        // A new random temp folder gives the test an empty store.
        Engine.DataPath = Path.Combine(Path.GetTempPath(), "aq-prefs-" + Path.GetRandomFileName());

        PlayerPrefsWrapper.SecurePrefs.SetInt("Points", 1234);
        PlayerPrefsWrapper.SecurePrefs.SetString("FishName", "Nemo");

        Assert.Equal(1234, PlayerPrefsWrapper.SecurePrefs.GetInt("Points", 0));
        Assert.Equal("Nemo", PlayerPrefsWrapper.SecurePrefs.GetString("FishName", ""));
        Assert.True(PlayerPrefsWrapper.SecurePrefs.HasKey("Points"));
        Assert.False(PlayerPrefs.HasKey("Points"));
        Assert.False(PlayerPrefs.HasKey("FishName"));
    }
}
