/*
 * Checks the menus and the services reached from them. It covers opening each canvas, star totals
 * and locks on the world maps, achievements and interstitials, the skins in the store, and sound
 * settings that are saved. It also checks the Play Games reports, outside links, and the loading
 * scene that hands back to the game. Most checks click through Host and read object state or the
 * captured console output.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests
{
    [Fact]
    public void EachMenuShowsItsCanvasAloneAndSlidesItsPanelDown()
    {
        using (Host host = new Host())
        {
            string[] canvases = { "CanvasMenu", "CanvasStore", "CanvasOptions", "CanvasMapSelector", "CanvasMapArcherySchool", "CanvasMapArrowValley", "CanvasMapForestTemple" };
            string[] opens = { "OpenMenu", "OpenStore", "OpenOptions", "OpenMapSelector", "OpenMapArcherySchool", "OpenMapArrowValley", "OpenMapForestTemple" };
            string[] panels = { "ExpandMenu", "ExpandStore", "ExpandOptions", "ExpandMaps", "ExpandAS", "ExpandAV", "ExpandFT" };
            // The three arrays are read by the same index, so opens[i] must show canvases[i] alone
            // and slide panels[i] down to y 0 or below.
            for (int i = 0; i < opens.Length; i++)
            {
                host.Do("click Menu." + opens[i]);
                Assert.True(GameObject.Find(panels[i]).transform.localPosition.y <= 0);
                for (int j = 0; j < canvases.Length; j++)
                    Assert.Equal(i == j, Host.On(canvases[j]));
            }
            // When OpenOptions is called directly and only one frame runs, the panel is still at y
            // 575, so the slide seen above takes more than one frame.
            Host.Control.GetComponent<Menu>().OpenOptions();
            Engine.Frame();
            Assert.Equal(575f, GameObject.Find("ExpandOptions").transform.localPosition.y);
        }
    }

    [Fact]
    public void WorldMapsShowOpenAndLockedSquaresStarTotalsAndAchievements()
    {
        using (Host host = new Host())
        {
            // Worked case: levels 1 to 9 at 3 stars each and level 10 at 2 give 27 + 2 = 29 stars.
            for (int i = 0; i < 10; i++)
            {
                Host.Data.levels[i].Score = i == 9 ? 2 : 3;
                Host.Data.levels[i].Locked = false;
            }
            host.Do("click Menu.OpenMapArcherySchool");
            Assert.Equal("10", Host.Text("Square_Level_10"));
            Assert.True(Host.Get<Button>("Square_Level_10").interactable);
            // Level 11 is still locked, so it has no number, cannot be pressed and shows the
            // locked sprite.
            Assert.Equal("", Host.Text("Square_Level_11"));
            Assert.False(Host.Get<Button>("Square_Level_11").interactable);
            Assert.Equal("flecha bloqueada", Host.Get<Image>("Square_Level_11").sprite.name);
            // For level 10's 2 stars, stars[2] holds the star sprite and stars[3] holds none.
            Image[] stars = GameObject.Find("Star_Level_10").GetComponentsInChildren<Image>();
            Assert.Equal("estrela", stars[2].sprite.name);
            Assert.Null(stars[3].sprite);
            Assert.Equal("29/48", Host.Text("StarsArcherySchool_In"));
            // At 29 stars the Archery School achievement has not been reported.
            Assert.False(PlayGamesPlatform.Instance.reported.ContainsKey("ACHIEVEMENT_ID_ARCHERY_SCHOOL"));

            // Adding 2 stars on level 11 brings Archery School to 31, which does report the
            // achievement when the map selector opens. The 1 star on level 17 counts only for
            // Arrow Valley.
            Host.Data.levels[10].Score = 2;
            Host.Data.levels[10].Locked = false;
            Host.Data.levels[16].Score = 1;
            Host.Data.levels[16].Locked = false;
            host.Do("click Menu.OpenMapSelector");
            Assert.Equal("31/48", Host.Text("StarsArcherySchool"));
            Assert.Equal("1/48", Host.Text("StarsArrowValley"));
            Assert.Equal("0/39", Host.Text("StarsForestTemple"));
            Assert.True(PlayGamesPlatform.Instance.reported.ContainsKey("ACHIEVEMENT_ID_ARCHERY_SCHOOL"));
            Assert.False(PlayGamesPlatform.Instance.reported.ContainsKey("ACHIEVEMENT_ID_ARROW_VALLEY"));

            // A map shows an interstitial; the next one loads 30 s after it is closed.
            host.Do("wait 31", "click Menu.OpenMapArrowValley");
            // Split gives one more piece than there are matches. The two interstitials come from
            // the first map and from the map opened after the 31 s wait.
            Assert.Equal(2, host.Output.ToString().Split("[ad] InterstitialAd shown").Length - 1);
        }
    }

    [Fact]
    public void StoreShowsTheSkinsOwnedAndTheOneEquipped()
    {
        using (Host host = new Host())
        {
            // With the elf skin owned and equipped set to 2, the elf shows as Equipped. Red shows
            // as Owned with no flag set here, and Ninja stays locked.
            Host.Data.elf = true;
            Host.Data.equipped = 2;
            Host.Data.Save();
            host.Restart();
            host.Do("click Menu.OpenStore");
            Assert.Equal("Equipped", Host.Text("SkinElf"));
            Assert.Equal("Owned", Host.Text("SkinRed"));
            Assert.Equal("Locked", Host.Text("SkinNinja"));
            Assert.False(Host.Get<Button>("SkinNinja").interactable);
            Assert.True(Host.Get<Button>("SkinElf").interactable);
        }
    }

    [Fact]
    public void SoundAndEffectsTurnOffAndOnAndAreSaved()
    {
        using (Host host = new Host())
        {
            // Turning sound off stops the School_Theme music and marks the button and the label.
            host.Do("click GameControl.SoundOnOf");
            Assert.False(Host.Audio("School_Theme").isPlaying);
            Assert.Equal("X", Host.Text("Button_Audio"));
            Assert.Equal("off", Host.Text("Audio"));
            // The setting is saved, so after a restart the music stays off until it is turned back
            // on.
            host.Restart();
            Assert.False(Host.Data.sound);
            Assert.False(Host.Audio("School_Theme").isPlaying);
            host.Do("click GameControl.SoundOnOf");
            Assert.True(Host.Audio("School_Theme").isPlaying);

            host.Do("click GameControl.EffectOnOf");
            Assert.Equal("X", Host.Text("Button_Effect"));
            // With effects off, opening a menu adds no click one-shot.
            int shots = Host.Audio("Click").oneShots;
            host.Do("click Menu.OpenOptions");
            Assert.Equal(shots, Host.Audio("Click").oneShots);
            host.Restart();
            Assert.False(Host.Data.effect);
            host.Do("click GameControl.EffectOnOf", "click Menu.OpenOptions");
            Assert.Equal("", Host.Text("Button_Effect"));
            // The restart made a new Click source with a count of 0, so turning effects back on
            // and opening options gives exactly 1.
            Assert.Equal(1, Host.Audio("Click").oneShots);
        }
    }

    [Fact]
    public void PlayGamesSignsInAndGetsTheTotalScore()
    {
        using (Host host = new Host())
        {
            // Signing in happens at start-up. Completing level 1 with 3 stars then reports 3 to
            // the leaderboard.
            Assert.True(PlayGamesPlatform.Instance.localUser.authenticated);
            host.Do("click Menu.CreateGame 1", Host.AtObjective, "wait 1");
            Assert.Equal(3, PlayGamesPlatform.Instance.reported["YOUR_LEADERBOARD_ID"]);
            host.Do("click Menu.OpenRanking", "click Menu.OpenArchivements");
            // Carriage returns are removed so the expected newline also matches where WriteLine
            // writes CRLF.
            Assert.Contains("[play games] leaderboard screen:\n  YOUR_LEADERBOARD_ID = 3", host.Output.ToString().Replace("\r", ""));
            Assert.Contains("[play games] achievements screen:", host.Output.ToString());
        }
    }

    [Fact]
    public void LinksOpenTheirAddresses()
    {
        using (Host host = new Host())
        {
            // OpenMoreGames with no argument opens the developer page, and with an app id it opens
            // that app's store page.
            host.Do("click Menu.OpenFacebook", "click Menu.OpenInstagram", "click Menu.OpenMoreGames", "click Menu.OpenMoreGames com.example.game");
            string output = host.Output.ToString();
            Assert.Contains("OpenURL: https://social.example/gamestudio/", output);
            Assert.Contains("OpenURL: https://photos.example/gamestudio/", output);
            Assert.Contains("OpenURL: https://apps.example/store/apps/dev?id=0000000000000000000", output);
            Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.game", output);
        }
    }

    [Fact]
    public void LoaderGoesBackToTheGameSceneAndThePlayerTakesItsPlace()
    {
        using (Host host = new Host())
        {
            // While the loading scene runs, the game controller is gone. A second later the menu
            // is back, with only one Data object, and the completion line has been written twice.
            host.Do("click Scene.LoadScene 1");
            Assert.NotNull(GameObject.Find("Loading"));
            Assert.Null(GameObject.Find("GameController"));
            host.Do("wait 1");
            Assert.Null(GameObject.Find("Loading"));
            Assert.True(Host.On("CanvasMenu"));
            Assert.Single(Object.FindObjectsOfType<Data>());
            Assert.Equal(2, host.Output.ToString().Split("LoadingText: Completed!").Length - 1);

            // The player takes the given position, and an angle of 30 degrees makes its right
            // vector's y equal to sin 30° = 0.5.
            host.Do("click Menu.CreateGame 1", "click Player.SetInformation -5 0 0 0 30");
            Assert.Equal(new Vector3(-5, 0, 0), Host.Player.transform.position);
            Assert.Equal(0.5f, Host.Player.transform.right.y, 3);
        }
    }
}
