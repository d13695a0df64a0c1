/*
 * Checks how lives are spent and given back. Data.lifes starts at 5 in a fresh save, and the tests
 * count down from there through failing, retrying and leaving a level. They also cover video
 * offers, refills from time away, bonus-hour and infinite lives, and the screen for having no
 * lives. Host(adsFail: true) makes ad requests fail, and Engine.Online makes the game act as if it
 * were offline.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LivesTests
{
    /// <summary>
    /// Three shots into the block use up level 1's arrows without reaching the objective, and the 2
    /// s wait lets the failure screen open.
    /// </summary>
    static void FailLevelOne(Host host)
    {
        host.Do("click Menu.CreateGame 1", Host.AtBlock, Host.AtBlock, Host.AtBlock, "wait 2");
    }

    [Fact]
    public void FailureOffersAVideoForTwoArrowsThenCostsALife()
    {
        using (Host host = new Host())
        {
            FailLevelOne(host);
            Assert.True(Host.On("CanvasFailureAds"));
            // No life is taken while the video offer is on screen.
            Assert.Equal(5, Host.Data.lifes);
            // The video gives two arrows and play goes on. Failing a second time gives the plain
            // failure screen and costs a life, taking it from 5 to 4.
            host.Do("click GameControl.WatchAds");
            Assert.True(Host.On("CanvasUI"));
            Assert.Equal("2", Host.Text("Normal_Arrow_Count"));
            host.Do(Host.AtBlock, Host.AtBlock, "wait 2");
            Assert.True(Host.On("CanvasFailure"));
            Assert.Equal(4, Host.Data.lifes);
        }
    }

    [Fact]
    public void TheFailureMenuDependsOnALoadedVideoAndOfflineNothingIsGiven()
    {
        // The ad failed to load, so only the failure screen without the video offer opens.
        using (Host host = new Host(adsFail: true))
        {
            FailLevelOne(host);
            Assert.True(Host.On("CanvasFailure"));
            Assert.False(Host.On("CanvasFailureAds"));
        }
        using (Host host = new Host())
        {
            FailLevelOne(host);
            // Going offline only after the offer is shown makes watching give nothing. No blocker
            // opens, the offer stays on screen, and no arrows are added.
            Engine.Online = false;
            host.Do("click GameControl.WatchAds");
            Assert.False(Host.On("CanvasBlocker"));
            Assert.True(Host.On("CanvasFailureAds"));
            Assert.Equal(0, Host.Player.c_normal);
        }
    }

    [Fact]
    public void RetryCostsALifeUnlessTheLevelWasComplete()
    {
        using (Host host = new Host())
        {
            // A retry from the pause menu of an unfinished level costs a life, taking it from 5 to
            // 4.
            host.Do("click Menu.CreateGame 1", "click GameControl.OpenPauseMenu", "click GameControl.RetryGame");
            Assert.Equal(4, Host.Data.lifes);
            Assert.True(Host.On("CanvasUI"));
            // A retry after completing the level is free, so lives stay at 4.
            host.Do(Host.AtObjective, "wait 1", "click GameControl.RetryGame");
            Assert.Equal(4, Host.Data.lifes);
            // A retry after failing costs one, taking lives from 4 to 3.
            host.Do(Host.AtBlock, Host.AtBlock, Host.AtBlock, "wait 2", "click GameControl.RetryGame");
            Assert.Equal(3, Host.Data.lifes);

            // With lives at 1, the next paid retry brings them to 0 and disables the Retry button.
            Host.Control.UpdateHeart(-2);
            host.Do("click GameControl.OpenPauseMenu", "click GameControl.RetryGame");
            Assert.Equal(0, Host.Data.lifes);
            Assert.False(Host.Get<Button>("Retry").interactable);
            // A retry with no lives opens the no-life screen, and the count does not go below 0.
            host.Do("click GameControl.RetryGame");
            Assert.True(Host.On("CanvasNoLife"));
            Assert.Equal(0, Host.Data.lifes);
        }
    }

    [Fact]
    public void PausingStopsPlayAndLeavingAPlayedLevelCostsALife()
    {
        using (Host host = new Host())
        {
            // Level 17 belongs to Arrow Valley. While paused, a drag fires nothing, so the count
            // stays at 2.
            host.Do("click Menu.CreateGame 17", Host.AtBlock, "wait 1", "click GameControl.OpenPauseMenu");
            Assert.True(Host.On("CanvasPause"));
            host.Do(Host.AtBlock);
            Assert.Equal(2, Host.Player.c_normal);

            // Leaving a level that was played costs a life, taking it from 5 to 4. The level is
            // removed, the map for its world opens, and the hearts and value show 4.
            host.Do("click GameControl.OpenMenu");
            Assert.True(Host.On("CanvasMapArrowValley"));
            Assert.Null(GameObject.Find("Level"));
            Assert.Equal(4, Host.Data.lifes);
            Assert.Equal("4", Host.Text("LifeValue"));
            Assert.True(Host.Get<Image>("Hearth4P").enabled);
            Assert.False(Host.Get<Image>("Hearth5P").enabled);

            // Level 1 is left without a shot, so no life is taken and its own map opens.
            host.Do("click Menu.CreateGame 1", "click GameControl.OpenPauseMenu", "click GameControl.OpenMenu");
            Assert.True(Host.On("CanvasMapArcherySchool"));
            Assert.Equal(4, Host.Data.lifes);
        }
    }

    [Fact]
    public void TimeAwayRefillsALifeAnIntervalUpToFive()
    {
        using (Host host = new Host())
        {
            // With lives at 1, a refill countdown starts, and 0.1 s later it reads 01:5 and some
            // seconds.
            Host.Control.UpdateHeart(-4);
            host.Do("wait 0.1");
            Assert.StartsWith("Next life in 01:5", Host.Text("NextLifeTxF"));

            // The earlier time mark must be saved before the restart, because the restart reads it
            // back from the folder.
            Host.Data.timeMark = DateTime.Now.AddMinutes(-5);
            Host.Data.Save();
            host.Restart();
            // Five minutes away adds two lives, taking them from 1 to 3.
            Assert.Equal(3, Host.Data.lifes);

            // Sixty-one minutes away fills lives to the cap of 5, and the countdown text reads
            // FULL.
            Host.Data.timeMark = DateTime.Now.AddMinutes(-61);
            Host.Data.Save();
            host.Restart();
            Assert.Equal(5, Host.Data.lifes);
            Assert.Equal("FULL", Host.Text("NextLifeTxN"));

            // Gains stop at 5 and losses stop at 0, so a change of +3 and then -9 gives 5 and then
            // 0.
            Host.Control.UpdateHeart(3);
            Assert.Equal(5, Host.Data.lifes);
            Host.Control.UpdateHeart(-9);
            Assert.Equal(0, Host.Data.lifes);
        }
    }

    [Fact]
    public void InfiniteAndBonusHourLivesKeepFiveUntilTheHourEnds()
    {
        using (Host host = new Host())
        {
            // While the bonus hour runs, a lost life is put back at once and the text shows when
            // the hour expires.
            Host.Data.hourLife = true;
            Host.Data.hourLife_Start = DateTime.Now;
            Host.Control.UpdateHeart(-1);
            Assert.Equal(5, Host.Data.lifes);
            Assert.StartsWith("Bonus Life, expires", Host.Text("NextLifeTxP"));

            // Once the hour has passed, the next change ends the bonus and the loss counts, taking
            // lives from 5 to 4.
            Host.Data.hourLife_Start = DateTime.Now.AddMinutes(-61);
            Host.Control.UpdateHeart(-1);
            Assert.False(Host.Data.hourLife);
            Assert.Equal(4, Host.Data.lifes);

            // Infinite lives bring the count back to 5, and the life value text is left empty.
            Host.Data.infinityLife = true;
            Host.Control.UpdateHeart(-1);
            Assert.Equal(5, Host.Data.lifes);
            Assert.Equal("Infinite Lives", Host.Text("NextLifeTxF"));
            Assert.Equal("", Host.Text("LifeValue"));
        }
    }

    [Fact]
    public void NoLifeMenuTradesAVideoForALifeOrOpensTheStore()
    {
        using (Host host = new Host())
        {
            // With 0 lives, starting a level opens the no-life screen.
            Host.Control.UpdateHeart(-5);
            host.Do("click Menu.CreateGame 1");
            Assert.True(Host.On("CanvasNoLife"));
            // The first video is offered as free. It gives 1 life, and then the button is
            // disabled.
            Assert.Equal("free", Host.Text("AdsLifeText"));
            host.Do("click GameControl.WatchAdsLife");
            Assert.Equal(1, Host.Data.lifes);
            Assert.Equal("You earned 1 life!", Host.Text("NoLifeText"));
            Assert.False(Host.Get<Button>("AdsLife").interactable);

            // After that the button reads More and opens the store, scrolled to 0.86.
            Host.Control.UpdateHeart(-1);
            host.Do("click Menu.CreateGame 1");
            Assert.Equal("More", Host.Text("AdsLifeText"));
            host.Do("click GameControl.WatchAdsLife");
            Assert.True(Host.On("CanvasStore"));
            Assert.Equal(0.86f, Host.Get<ScrollRect>("StoreScroll").horizontalNormalizedPosition);
        }
    }
}
