/*
 * xUnit tests that start the game through a Host and check what it shows and saves. One test
 * checks a first start, one saves progress and restarts, and one saves repeatedly. Each test
 * reaches game state through static Host members, drives commands and restarts through its own
 * instance, and disposes it at the end of a using block.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsTheLoadingProgressThenTheMainMenuWithANewSave()
    {
        using (Host host = new Host())
        {
            string output = host.Output.ToString();
            Assert.Contains("LoadingProgress: 50%", output);
            Assert.Contains("LoadingText: Completed!", output);
            Assert.True(Host.On("CanvasMenu"));
            Assert.False(Host.On("CanvasUI"));
            // A new save has 45 levels, with the first unlocked and the second locked.
            Assert.Equal(45, Host.Data.levels.Count);
            Assert.False(Host.Data.levels[0].Locked);
            Assert.True(Host.Data.levels[1].Locked);
            Assert.Equal(5, Host.Data.lifes);
            Assert.True(Host.Data.sound && Host.Data.effect);
            Assert.True(Host.Audio("School_Theme").isPlaying);
            Assert.Equal("5", Host.Text("LifeValue"));
            Assert.True(Host.Get<Image>("Hearth5F").enabled);
            Assert.True(Host.Control.isAd());
        }
    }

    [Fact]
    public void ProgressIsSavedAndLoadedAgain()
    {
        using (Host host = new Host())
        {
            // Commands run in the order given; the checks after the restart expect a score of 3 on
            // level one and sound turned off by the click.
            host.Do("click Menu.CreateGame 1", Host.AtObjective, "wait 1", "click GameControl.SoundOnOf");
            Host.Control.CalculateCoins(2);
            Host.Control.UpdateHeart(-1);
            // The mark is read before the restart so that the check below shows it is loaded back
            // unchanged.
            DateTime mark = Host.Data.timeMark;

            host.Restart();

            Assert.Equal(4, Host.Data.lifes);
            Assert.Equal(2, Host.Data.coins);
            Assert.Equal(3, Host.Data.levels[0].Score);
            Assert.False(Host.Data.levels[1].Locked);
            Assert.False(Host.Data.sound);
            Assert.Equal(mark, Host.Data.timeMark);
            Assert.Equal("2", Host.Text("Coins"));

            // A save that can't be read is replaced by a new one.
            File.WriteAllText(Directory.GetFiles(Application.persistentDataPath).Single(), "not a save");
            // The Single call above throws unless the data folder holds exactly one file, so the
            // save must be the only file there.
            host.Restart();
            Assert.Equal(5, Host.Data.lifes);
            Assert.Equal(0, Host.Data.coins);
            Assert.True(Host.Data.levels[1].Locked);
        }
    }

    [Fact]
    public void SavingAgainKeepsFortyFiveLevels()
    {
        using (Host host = new Host())
        {
            // Saving twice, then again after a restart, must not add to the 45 levels.
            Host.Data.Save();
            Host.Data.Save();
            Assert.Equal(45, Host.Data.levels.Count);
            host.Restart();
            Host.Data.Save();
            Assert.Equal(45, Host.Data.levels.Count);
        }
    }
}
