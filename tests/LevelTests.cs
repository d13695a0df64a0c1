/*
 * Plays levels through Host commands and raw engine input and checks the HUD, the quiver, scoring
 * and the objects of each level. A test opens a level with "click Menu.CreateGame n" and shoots
 * with drags. It then moves time on with "wait" so that arrows can fly and land and the result
 * screens can open. The levels[] indexes on Data are zero-based, so levels[0] is level 1.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests
{
    [Fact]
    public void CreateGameStartsTheLevelWithItsQuiverAndTitle()
    {
        using (Host host = new Host())
        {
            host.Do("click Menu.CreateGame 2");
            Assert.True(Host.On("CanvasUI"));
            // The Camera default is 60, so 50 shows that starting the level set the field of view.
            Assert.Equal(50f, Camera.main.fieldOfView);
            Assert.Equal("2", Host.Text("Normal_Arrow_Count"));
            Assert.Equal("1", Host.Text("Fire_Arrow_Count"));
            // With no void arrows, the count text is empty and that button cannot be pressed.
            Assert.Equal("", Host.Text("Void_Arrow_Count"));
            Assert.True(Host.Get<Button>("fire").interactable);
            Assert.False(Host.Get<Button>("void").interactable);
            Assert.Equal("2", Host.Text("TextTitleMap"));
            Assert.Equal("hud archery school", Host.Get<Image>("TitleHUD").sprite.name);
        }
    }

    [Fact]
    public void DragAimsAndShootsAndAShortPullGivesTheArrowBack()
    {
        using (Host host = new Host())
        {
            host.Do("click Menu.CreateGame 1");
            // Each step is followed by a frame, so the game sees the press and then the held
            // pointer 125 pixels to the left.
            Engine.Press(640, 360);
            Engine.Frame();
            Engine.Move(515, 360);
            Engine.Frame();
            Assert.True(Host.Get<Image>("KnobCircle").enabled);
            Assert.True(Host.Get<Image>("Knob3").enabled);
            Assert.Equal("50", Host.Text("Angle"));
            Assert.Equal(2, Host.Player.c_normal);
            // On release one arrow is in flight, and the aiming knob is hidden again.
            Engine.Release();
            Engine.Frame();
            Assert.Equal(1, Arrow.arrows);
            Assert.False(Host.Get<Image>("KnobCircle").enabled);

            // After the first arrow has had time to land, a pull of only 40 pixels puts no arrow
            // in the air and leaves c_normal at 2.
            host.Do("wait 2", "drag 640 360 600 360");
            Assert.Equal(0, Arrow.arrows);
            Assert.Equal(2, Host.Player.c_normal);

            // A press on an arrow button does not draw the bow.
            host.Do("drag 100 58 10 58");
            Assert.Equal(2, Host.Player.c_normal);
        }
    }

    [Fact]
    public void HittingTheObjectiveCompletesTheLevelAndOpensTheNext()
    {
        using (Host host = new Host())
        {
            // Three seconds give the arrow time to reach the objective and the complete screen
            // time to open.
            host.Do("click Menu.CreateGame 1", Host.AtObjective, "wait 3");
            Assert.True(Host.On("CanvasComplete"));
            // A Star3 scale of one means the third star is shown, and zero (as in the next test)
            // means it is hidden.
            Assert.Equal(Vector3.one, GameObject.Find("Star3").transform.localScale);
            Assert.Equal(3, Host.Data.levels[0].Score);
            // Completing level 1 unlocks level 2, which is levels[1].
            Assert.False(Host.Data.levels[1].Locked);
            Assert.True(Host.Get<Button>("Next").interactable);

            // NextLevel moves GameControl.level from 1 to 2 and shows the new title.
            host.Do("click GameControl.NextLevel");
            Assert.Equal(2, GameControl.level);
            Assert.Equal("2", Host.Text("TextTitleMap"));
        }
    }

    [Fact]
    public void StarsCountTheArrowsUsedAndTheBestScoreStays()
    {
        using (Host host = new Host())
        {
            // Worked case: one arrow into the block and one into the objective use two arrows and
            // score 2 stars.
            host.Do("click Menu.CreateGame 1", Host.AtBlock, Host.AtObjective, "wait 3");
            Assert.Equal(2, Host.Data.levels[0].Score);
            Assert.Equal(Vector3.zero, GameObject.Find("Star3").transform.localScale);
            // A retry that hits with one arrow raises the best score to 3.
            host.Do("click GameControl.RetryGame", Host.AtObjective, "wait 1");
            Assert.Equal(3, Host.Data.levels[0].Score);
            // A later run with three arrows would score lower, but the saved score stays at its
            // best of 3.
            host.Do("click GameControl.RetryGame", Host.AtBlock, Host.AtBlock, Host.AtObjective, "wait 1");
            Assert.Equal(3, Host.Data.levels[0].Score);
        }
    }

    [Fact]
    public void LevelTenAsksForAReviewOnce()
    {
        using (Host host = new Host())
        {
            // The first completion of level 10 opens the review screen in place of the complete
            // screen.
            host.Do("click Menu.CreateGame 10", Host.Straight, "wait 1.5");
            Assert.True(Host.On("CanvasReview"));
            Assert.False(Host.On("CanvasComplete"));
            host.Do("click GameControl.Review");
            // The opened address is built from Application.productName, which answers ArcheryGame
            // here.
            Assert.Contains("OpenURL: market://details?id=ArcheryGame", host.Output.ToString());
            Assert.True(Host.On("CanvasComplete"));
            // A second completion skips the review screen, so the request is made only once.
            host.Do("click GameControl.RetryGame", Host.Straight, "wait 1.5");
            Assert.True(Host.On("CanvasComplete"));
        }
    }

    [Fact]
    public void ArrowSticksInABlockAndDropsOffABounceBlock()
    {
        using (Host host = new Host())
        {
            // An arrow that hits the block stays in it as one of its children.
            host.Do("click Menu.CreateGame 1", Host.AtBlock, "wait 1");
            Assert.NotNull(GameObject.Find("Block").GetComponentInChildren<Arrow>());
            // The straight shot hits the bounce block. After 0.6 s no arrow is in flight and
            // neither arrow counts as one of the block's children, but both Arrow objects still
            // exist.
            host.Do(Host.Straight, "wait 0.6");
            Assert.Equal(0, Arrow.arrows);
            Assert.Equal(2, Object.FindObjectsOfType<Arrow>().Length);
            Assert.Null(GameObject.Find("Bounce").GetComponentInChildren<Arrow>());
            // Two more seconds let the falling arrow drop away, and only the one in the block is
            // left.
            host.Do("wait 2");
            Assert.Single(Object.FindObjectsOfType<Arrow>());
        }
    }

    [Fact]
    public void CoinIsTakenOnceAndStaysTaken()
    {
        using (Host host = new Host())
        {
            // After the coin is taken, the total on Data goes up by one and the level's own coin
            // count drops to 0.
            host.Do("click Menu.CreateGame 1", Host.AtCoin, "wait 1");
            Assert.Null(GameObject.Find("Coin"));
            Assert.Equal(1, Host.Data.coins);
            Assert.Equal(0, Host.Data.levels[0].Coin_Count);
            Assert.Equal("1", Host.Text("CoinsGame"));

            // After a restart the save keeps the coin taken, so the level is built without it.
            host.Restart();
            host.Do("click Menu.CreateGame 1");
            Assert.Null(GameObject.Find("Coin"));
            Assert.Equal(1, Host.Data.coins);
        }
    }

    [Fact]
    public void FireArrowSetsOffTheBarrelChainAndTheCrateWrecks()
    {
        using (Host host = new Host())
        {
            // Picking the fire arrow moves the Skill_Equiped marker to x 26.
            host.Do("click Menu.CreateGame 2", "click GameControl.SelectArrow fire");
            Assert.Equal(26f, GameObject.Find("Skill_Equiped").transform.localPosition.x);
            // At 0.6 s the fire arrow is gone and the barrel chain has started, with one barrel
            // left.
            host.Do(Host.Straight, "wait 0.6");
            Assert.Single(Object.FindObjectsOfType<Barrel>());
            Assert.Empty(Object.FindObjectsOfType<Arrow>());
            Assert.Equal(0, Arrow.arrows);
            // Half a second later every barrel has gone off. The crate has become a Wreck that no
            // further explosion can destroy, and it is thrown to the right.
            host.Do("wait 0.5");
            Assert.Empty(Object.FindObjectsOfType<Barrel>());
            Assert.Null(GameObject.Find("Crate"));
            Wreck wreck = Object.FindObjectsOfType<Wreck>().Single();
            Assert.Null(wreck.GetComponent<DestroyOnExplosion>());
            Assert.True(wreck.GetComponent<Rigidbody2D>().velocity.x > 0);
            // Two more seconds and the wreck has been removed.
            host.Do("wait 2");
            Assert.Empty(Object.FindObjectsOfType<Wreck>());
        }
    }

    [Fact]
    public void KeyOpensTheDoorAndStartsTheMechanisms()
    {
        using (Host host = new Host())
        {
            host.Do("click Menu.CreateGame 3", Host.Straight, "wait 1");
            // The platform moves along its parent's x even when it is turned.
            GameObject.Find("Platform").transform.localRotation = Quaternion.Euler(0, 0, 90);
            // The straight shot sticks in the closed door. Before the key, the platform is at x -3
            // and the wheel has not turned, since its right vector has y 0.
            Transform door = GameObject.Find("Door").transform;
            Assert.NotNull(door.GetComponentInChildren<Arrow>());
            Assert.Equal(-3f, GameObject.Find("Platform").transform.position.x, 3);
            Assert.Equal(0f, GameObject.Find("Wheel").transform.right.y, 3);

            // Hitting the key sets the "Key" trigger. The door turns a quarter turn, so its right
            // vector points up. The platform moves right while its y stays at 4, even though it
            // was turned 90 degrees, and the wheel turns.
            host.Do(Host.AtKey, "wait 1.5");
            Assert.True(Host.Control.triggers["Key"].active);
            Assert.Equal(1f, door.right.y, 2);
            Assert.True(GameObject.Find("Platform").transform.position.x > -3f);
            Assert.Equal(4f, GameObject.Find("Platform").transform.position.y, 3);
            Assert.NotEqual(0f, GameObject.Find("Wheel").transform.right.y, 3);

            // With the door open, the same straight shot now reaches the objective.
            host.Do(Host.Straight, "wait 1");
            Assert.True(Host.On("CanvasComplete"));
        }
    }

    [Theory]
    [InlineData(4)] // Mirror
    [InlineData(5)] // Portal
    public void MirrorAndPortalTurnTheArrowToTheObjective(int level)
    {
        using (Host host = new Host())
        {
            // The same straight shot works on both levels, because the mirror or portal turns the
            // arrow to the objective, where it stays as a child.
            host.Do("click Menu.CreateGame " + level, Host.Straight, "wait 1.5");
            Assert.True(Host.On("CanvasComplete"));
            Assert.NotNull(GameObject.Find("Objective").GetComponentInChildren<Arrow>());
        }
    }

    [Fact]
    public void ShadowArrowsPassThroughBlocksAndPhantomArrowsAreSpent()
    {
        using (Host host = new Host())
        {
            // This is set before the level starts, and the void count then reads 2.
            Host.Data.phantomArrows = 1;
            host.Do("click Menu.CreateGame 6", "click GameControl.SelectArrow void");
            Assert.Equal("2", Host.Text("Void_Arrow_Count"));
            // The first void shot, aimed at the coin, spends the phantom arrow. The second goes
            // through the block, which keeps no arrow as a child, and sticks in the objective.
            host.Do(Host.AtCoin, "wait 0.2", Host.Straight, "wait 1.5");
            Assert.Equal(0, Host.Data.phantomArrows);
            Assert.True(Host.On("CanvasComplete"));
            Assert.NotNull(GameObject.Find("Objective").GetComponentInChildren<Arrow>());
            Assert.Null(GameObject.Find("Block").GetComponentInChildren<Arrow>());
        }
    }
}
