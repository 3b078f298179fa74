/*
 * Checks that PlayerData saves coins and level statuses to prefs.gd and reads them back. Values
 * are changed in memory and Save or Load is called; then the fields or the file's JSON text are
 * checked. Coin changes are clamped, and finishing a level unlocks the ids listed on it.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Job 5: coins and level statuses kept in prefs.gd.</summary>
public class ProgressTests : GameTest
{
    /// <summary>
    /// Path of the save file in the test's data folder.
    /// </summary>
    string File => Path.Combine(dataPath, "prefs.gd");

    [Fact]
    public void SavedProgressComesBackOnTheNextLoad()
    {
        Start(1);
        PlayerData.data.coins = 42;
        PlayerData.data.GetLevelStatusById(2).unlocked = true;
        PlayerData.data.Save();
        // The in-memory values are wiped after Save, so only Load can bring back 42 coins and
        // level 2, while level 3 stays locked.
        PlayerData.data.coins = 0;
        PlayerData.data.levelStatus = new List<LevelStatus>();

        PlayerData.data.Load();

        Assert.Equal(42, PlayerData.data.coins);
        Assert.True(PlayerData.data.GetLevelStatusById(2).unlocked);
        Assert.False(PlayerData.data.GetLevelStatusById(3).unlocked);
    }

    [Fact]
    public void AnUnreadableFileGivesTheDefaultsAndIsWrittenBack()
    {
        Start(1);
        PlayerData.data.coins = 42;
        // Text that is not JSON makes Load fall back to 0 coins and write the defaults back to the
        // file.
        System.IO.File.WriteAllText(File, "{ not json");

        PlayerData.data.Load();

        Assert.Equal(0, PlayerData.data.coins);
        Assert.Contains("\"coins\":0", System.IO.File.ReadAllText(File));
    }

    [Fact]
    public void CoinsStayWithinZeroAnd999()
    {
        StartLevel(1);
        // Adding 995 and then 10 stops at 999, also on the coin label, and removing 1000 from 999
        // stops at 0.
        PlayerData.data.AddCoins(995);
        PlayerData.data.AddCoins(10);
        Assert.Equal(999, PlayerData.data.coins);
        Assert.Equal("999", TextOf("Coins"));

        PlayerData.data.RemoveCoins(1000);
        Assert.Equal(0, PlayerData.data.coins);
    }

    [Fact]
    public void FinishingALevelUnlocksEveryLevelItNames()
    {
        Start(1);
        // Level 1 is set to unlock ids 2 and 4, so level 3 must stay locked.
        PlayerData.data.GetLevelStatusById(1).unlockOnFinish = new List<int> { 2, 4 };

        PlayerData.data.UnlockNextLevels(1);

        Assert.True(PlayerData.data.GetLevelStatusById(2).unlocked);
        Assert.False(PlayerData.data.GetLevelStatusById(3).unlocked);
        Assert.True(PlayerData.data.GetLevelStatusById(4).unlocked);
    }
}
