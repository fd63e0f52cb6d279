/*
 * Plays the game through the host with typed commands such as click, press, hold, mouse and wait,
 * then checks object positions, component state and the screen text the host returns. Each test
 * makes its own Game, a fresh launch with its own data folder, and disposes it at the end. Started
 * also clicks Start, and tests that need later levels pass Game.AllLevels so that Level can open
 * them. The checks cover movement, the weapons, dice settling and their faces, damage costs and
 * rewards, level goals, pausing, ambience and fracturing.
 */
using System.Linq;
using DinoFracture;
using TMPro;
using UnityEngine;
using Xunit;

public class LevelTests
{
    private static Vector3 Position(string name) => Game.Find(name).transform.position;

    private static string Text(string name) => Game.Get<TextMeshProUGUI>(name).text;

    /// <summary>
    /// Scene loads act at the end of a frame, so the 0.1 s wait lets Living_Room, the level that
    /// Game.Start names, finish loading before the test acts.
    /// </summary>
    private static Game Started(string save = null)
    {
        Game game = new Game(save);
        game.Do("click Start", "wait 0.1");
        return game;
    }

    [Fact]
    public void PlayerMovesLooksJumpsAndCrouches()
    {
        using Game game = Started();
        game.Do("hold W 1");
        Assert.True(Position("Player").z > 2);
        float x = Position("Player").x;
        game.Do("hold A 0.5");
        Assert.True(Position("Player").x < x - 0.5f);
        game.Do("wait 1", "mouse 100 0");
        // Game.Start sets the mouse sensitivity to 0.1, so 100 units of horizontal mouse movement
        // turn the player 100 × 0.1 = 10 degrees, checked to 2 decimal places.
        Assert.Equal(10, Game.Find("Player").transform.eulerAngles.y, 2);
        game.Do("mouse 0 -1000");
        // A vertical move of 1000 × 0.1 = 100 degrees would pass the limit, so the camera's local
        // pitch is expected to stop at 80.
        Assert.Equal(80, Game.Find("Camera").transform.localEulerAngles.x, 2);
        float height = Position("Player").y;
        game.Do("press Space", "wait 0.3");
        Assert.True(Position("Player").y > height + 0.3f);
        // The 3 s wait lets the jump land before crouching. Legs must still be hidden right after
        // the key is let go, and must be back within 0.1 s.
        game.Do("wait 3", "hold C 0.5");
        Assert.False(Game.Find("Legs").activeSelf);
        game.Do("wait 0.1");
        Assert.True(Game.Find("Legs").activeSelf);
    }

    [Fact]
    public void FingerPushesTheDieItsHitboxTouches()
    {
        using Game game = Started();
        // The screen is expected to name the finger's attack state and an impact state, Impact 1
        // or Impact 2 by the pattern. The die ahead must be pushed past z 2.3.
        string screen = game.Do("press Mouse0", "wait 0.2");
        Assert.Contains("Finger Attack", screen);
        Assert.Matches("Impact [12]", screen);
        Assert.True(Position("Die 1").z > 2.3f);
    }

    [Fact]
    public void BatPushesBothDice()
    {
        using Game game = new Game(Game.AllLevels);
        game.Level(3);
        game.Do("press Mouse0", "wait 1");
        // One swing is expected to send the two dice forward and apart: die 1 to negative x and
        // die 2 to positive x.
        Assert.True(Position("Die 1").z > 2.3f && Position("Die 1").x < -0.6f);
        Assert.True(Position("Die 2").z > 2.3f && Position("Die 2").x > 0.6f);
    }

    [Fact]
    public void ShotgunLeavesDecalsOnSurfacesButNotOnDice()
    {
        using Game game = new Game(Game.AllLevels);
        game.Level(4);
        // Looking 200 × 0.1 = 20 degrees down points the pellets at the floor. The impacts are
        // looked up with no wait, so they must exist in the frame of the shot.
        game.Do("mouse 0 -200", "press Mouse0");
        BulletImpact[] impacts = Object.FindObjectsOfType<BulletImpact>();
        Assert.NotEmpty(impacts);
        Assert.All(impacts, i => Assert.NotEqual("Dice", i.transform.parent.tag));
        Assert.Contains(impacts, i => i.transform.parent.name == "Floor");
        game.Do("wait 1");
        // No decal sits on a die, yet die 1 is expected to end at least 0.2 away from this point,
        // so the pellets still push dice.
        Assert.True(Vector3.Distance(Position("Die 1"), new Vector3(-0.6f, 0.5f, 3)) > 0.2f);
    }

    [Fact]
    public void RocketFliesExplodesAndPushesWhatIsNear()
    {
        using Game game = new Game(Game.AllLevels);
        game.Level(5);
        // The rocket must pass z 1 within 0.1 s and be gone 0.5 s later. All three dice are then
        // awake, and the blast adds nothing to the damages.
        game.Do("mouse 0 -150", "press Mouse0", "wait 0.1");
        Assert.True(Position("Rocket").z > 1);
        game.Do("wait 0.5");
        Assert.Null(Game.Find("Rocket"));
        Assert.Equal(3, Object.FindObjectsOfType<Dice>().Count(d => !d.GetComponent<Rigidbody>().IsSleeping()));
        Assert.Contains("Damages: $ 0", game.Screen);
    }

    [Fact]
    public void PushedDieRollsSleepsAndReportsItsTopFace()
    {
        using Game game = Started();
        Quaternion before = Game.Find("Die 1").transform.rotation;
        game.Do("press Mouse0", "wait 0.5");
        Rigidbody body = Game.Get<Rigidbody>("Die 1");
        Assert.False(body.IsSleeping());
        game.Do("wait 4");
        Assert.True(body.IsSleeping());
        Transform die = Game.Find("Die 1").transform;
        Assert.NotEqual(before.eulerAngles, die.eulerAngles);
        // Each face number matches a local axis: up 6, down 1, right 5, left 2, forward 3, back 4.
        // The top face is the one whose world normal has the largest y, so a die whose up axis
        // points skyward gives 6.
        int[] faces = { 6, 1, 5, 2, 3, 4 };
        Vector3[] normals = { die.up, -die.up, die.right, -die.right, die.forward, -die.forward };
        int top = faces[Enumerable.Range(0, 6).OrderByDescending(i => normals[i].y).First()];
        Assert.Equal(top, Game.Get<Dice>("Die 1").SideFacingUp);
        // The host's show command is expected to print the same face.
        Assert.Contains($"face {top}", game.Do("show Die 1"));
    }

    [Fact]
    public void BreakingThingsChargesTheirCostOnce()
    {
        using Game game = Started();
        // A turn of 900 × 0.1 = 90 degrees faces the vase, which costs 100. The screen prints each
        // text as its object's name followed by its content.
        string screen = game.Do("mouse -900 0", "press Mouse0", "wait 0.1");
        Assert.Contains("text Damages: Damages: $ 100\n", screen);
        Assert.Contains("text Cost: - $100\n", screen);
        Assert.Null(Game.Find("Vase"));
        // A turn of 1800 × 0.1 = 180 degrees faces the table, and the 0.6 s wait outlasts the
        // attack's cooldown. The broken table is hidden and replaced by four pieces.
        game.Do("mouse 1800 0", "wait 0.6", "press Mouse0", "wait 1");
        Assert.False(Game.Find("Table").activeSelf);
        Assert.Equal(4, Game.Find("Table Pieces").transform.childCount);
        Assert.True(Position("Table Piece 1").x > 2.3f);
        // Striking the pieces again adds nothing: 100 for the vase plus 150 for the table gives
        // 250.
        screen = game.Do("press Mouse0", "wait 1");
        Assert.Contains("text Damages: Damages: $ 250\n", screen);
    }

    [Fact]
    public void ShotgunChargesAnObjectReachedBySeveralPelletsOnce()
    {
        using Game game = new Game(Game.AllLevels);
        game.Level(4);
        // This aims the spread with a turn of −45 degrees and a pitch of −9 degrees. Several
        // pellets reach the shelf, yet its cost counts once, for a total of 250.
        game.Do("mouse -450 -90", "press Mouse0", "wait 0.1");
        Assert.Null(Game.Find("Shelf"));
        Assert.Contains("text Damages: Damages: $ 250\n", game.Screen);
    }

    [Fact]
    public void CompletedLevelPaysTheRewardLessTheDamages()
    {
        using Game game = Started();
        // The tests imply a full reward of 250 for this level. Here 250 − 100 for the vase = 150,
        // which is saved as the funds, and in the next test two completions without damage give
        // 500.
        game.Do("mouse -900 0", "press Mouse0", "wait 0.1");
        game.Land("Die 1", 6);
        Assert.Equal("After paying $<color=#E02700>100</color> in damages you received a reward of $<color=#18E000>150</color>", Text("Reward"));
        Assert.Equal(150, ES3.Load<int>("PlayerFunds", game.SavePath));
        Assert.DoesNotContain("text Goal", game.Screen);
        // On completion the cursor is freed and shown, and Escape no longer opens the pause menu.
        // Next loads Kitchen and locks the cursor again.
        Assert.Contains("cursor: None, visible\n", game.Screen);
        Assert.DoesNotContain("button Resume", game.Do("press Escape"));
        Assert.Contains("button Next: \"Next\"\n", game.Screen);
        Assert.StartsWith("scenes: Kitchen (active)\ncursor: Locked\n", game.Do("click Next", "wait 0.1"));
    }

    [Fact]
    public void CompletedLevelRestartsOrGoesBackToTheMenu()
    {
        using Game game = Started();
        game.Land("Die 1", 6);
        // Restart reloads the same level, so its goal text shows again.
        Assert.Contains("text Goal: Roll a 6\n", game.Do("click Restart", "wait 0.1"));
        game.Land("Die 1", 6);
        Assert.StartsWith("scenes: Main_Menu (active) Living_Room\n", game.Do("click Main Menu", "wait 0.1"));
        Assert.Contains("text Funds: Funds: $500\n", game.Screen);
    }

    [Fact]
    public void RewardIsClampedAtZero()
    {
        using Game game = Started("{\"PlayerFunds\":40}");
        // Damage of 300 is added directly, and 250 − 300 = −50 is clamped to 0, so the saved funds
        // of 40 stay unchanged.
        Object.FindObjectOfType<LevelManager>().ChangeEnvironmentDamageCost(300);
        game.Land("Die 1", 6);
        Assert.EndsWith("in damages you received a reward of $0", Text("Reward"));
        Assert.Equal(40, ES3.Load<int>("PlayerFunds", game.SavePath));
    }

    [Fact]
    public void SumGoalCountsEveryDie()
    {
        using Game game = new Game(Game.AllLevels);
        game.Level(3);
        // Die 1 is landed on the face it already shows and die 2 on the face that makes 7: with 3
        // showing, die 2 lands on 4. Only the second landing completes the level.
        int first = Game.Get<Dice>("Die 1").SideFacingUp;
        game.Land("Die 1", first);
        Assert.False(Game.Find("Level Complete Container").activeSelf);
        game.Land("Die 2", 7 - first);
        Assert.True(Game.Find("Level Complete Container").activeSelf);
    }

    [Fact]
    public void SpecificValuesNeedEveryDieInTheTargetArea()
    {
        using Game game = new Game(Game.AllLevels);
        game.Level(4);
        // Die 1 is placed in the target area near z 7. Die 2 then shows 5 outside the area, which
        // must not count until it is moved in too.
        Game.Find("Die 1").transform.position = new Vector3(-0.6f, 0.5f, 7);
        game.Land("Die 1", 3);
        game.Land("Die 2", 5);
        Assert.True(Game.Get<Dice>("Die 1").IsInTargetArea);
        Assert.False(Game.Find("Level Complete Container").activeSelf);
        Game.Find("Die 2").transform.position = new Vector3(0.6f, 0.5f, 7);
        game.Land("Die 2", 5);
        Assert.True(Game.Find("Level Complete Container").activeSelf);
    }

    [Fact]
    public void SpecificValuesAreMetByAnyDie()
    {
        using Game game = new Game(Game.AllLevels);
        game.Level(5);
        // The extra entry means the list holds 6 twice. The faces 6, 2, 2 lack a 4, while 4, 2, 6
        // complete the goal, so one die showing 6 meets both entries.
        Object.FindObjectOfType<LevelManager>().SpecificValues.Add(6);
        game.Land("Die 1", 6);
        game.Land("Die 2", 2);
        game.Land("Die 3", 2);
        Assert.False(Game.Find("Level Complete Container").activeSelf);
        game.Land("Die 1", 4);
        game.Land("Die 3", 6);
        Assert.True(Game.Find("Level Complete Container").activeSelf);
    }

    [Fact]
    public void GoalTextTakesEachFormAndNoLevelStartsSolved()
    {
        using Game game = new Game(Game.AllLevels);
        game.Level(3);
        Assert.Equal("Get a combined score of 7", Text("Goal"));
        // Each level's starting faces must not already meet its goal: here the sum is not 7, and
        // below no die shows 3 or 5.
        Assert.NotEqual(7, Object.FindObjectsOfType<Dice>().Sum(d => d.SideFacingUp));
        game.Level(4);
        Assert.Equal("Roll a 3 and a 5 in the target area", Text("Goal"));
        Assert.DoesNotContain(Object.FindObjectsOfType<Dice>(), d => d.SideFacingUp == 3 || d.SideFacingUp == 5);
        game.Level(5);
        Assert.Equal("Roll a 2, 4 and a 6", Text("Goal"));
        Assert.False(Game.Find("Level Complete Container").activeSelf);
    }

    [Fact]
    public void HitboxIsLiveOnlyDuringTheAttackAndNotAgainInTheCooldown()
    {
        using Game game = Started();
        Collider hitbox = Game.Get<Collider>("Hitbox");
        // Timeline from the first press: the hitbox is live at 0.1 s and off by 0.55 s. A press at
        // 0.55 s stays off within the cooldown, a press while paused does nothing, and a press at
        // 0.75 s after unpausing enables it again.
        Assert.False(hitbox.enabled);
        game.Do("press Mouse0", "wait 0.1");
        Assert.True(hitbox.enabled);
        game.Do("wait 0.45");
        Assert.False(hitbox.enabled);
        game.Do("press Mouse0", "wait 0.1");
        Assert.False(hitbox.enabled);
        game.Do("wait 0.1", "press Escape", "press Mouse0", "press Escape");
        Assert.False(hitbox.enabled);
        game.Do("press Mouse0");
        Assert.True(hitbox.enabled);
    }

    [Fact]
    public void PauseStopsTheGameUntilResumed()
    {
        using Game game = Started();
        string screen = game.Do("press Escape");
        Assert.StartsWith("scenes: Living_Room (active)\ncursor: None, visible\n", screen);
        Assert.Contains("button Resume: \"Resume\"\n", screen);
        Assert.DoesNotContain("text Goal", screen);
        // The timer text must not change during the paused second, and it must change after
        // resuming.
        string timer = Text("Timer");
        game.Do("wait 1");
        Assert.Equal(timer, Text("Timer"));
        screen = game.Do("click Resume", "wait 1");
        Assert.DoesNotContain("button Resume", screen);
        Assert.Contains("cursor: Locked\n", screen);
        Assert.NotEqual(timer, Text("Timer"));
        // A second Escape closes the pause menu. Restarting from pause reloads the level, so the
        // damages return to 0 and the vase is back.
        Assert.DoesNotContain("button Resume", game.Do("press Escape", "press Escape"));
        Assert.Contains("text Damages: Damages: $ 0\n", game.Do("mouse -900 0", "press Mouse0", "press Escape", "click Restart", "wait 0.1"));
        Assert.Contains("cursor: Locked\n", game.Screen);
        Assert.NotNull(Game.Find("Vase"));
        Assert.StartsWith("scenes: Main_Menu (active) Kitchen\n", game.Do("press Escape", "click Main Menu", "wait 0.1"));
    }

    [Fact]
    public void AmbienceReplaysAfterItsDelay()
    {
        using Game game = Started();
        // The host lists playing sounds on the screen. Ambience is expected to play at the start,
        // be gone at 3.5 s, play again at 8.5 s, stop by 11.5 s and play again at 16.5 s.
        Assert.Contains(" Ambience (", game.Screen);
        Assert.DoesNotContain(" Ambience (", game.Do("wait 3.5"));
        Assert.Contains(" Ambience (", game.Do("wait 5"));
        Assert.DoesNotContain(" Ambience (", game.Do("wait 3"));
        Assert.Contains(" Ambience (", game.Do("wait 5"));
    }

    /// <summary>
    /// OnAttack does nothing, so the test reaches TryFracture only through Hit, at the named
    /// object's position, pushing along +x with the given force.
    /// </summary>
    private class TestWeapon : Weapon
    {
        protected override void OnAttack()
        {
        }

        public bool Hit(string name, float force) => TryFracture(Game.Get<Rigidbody>(name), Position(name), Vector3.right, force);
    }

    [Fact]
    public void TryFractureBreaksOnlyDestructablesWithTheFractureParts()
    {
        using Game game = Started();
        TestWeapon weapon = new GameObject("Test Weapon").AddComponent<TestWeapon>();
        // A die and the vase give false even at force 100, and the table gives false at 4.9 but
        // true at 5. The vase is still gone after the next frames. Two table hits leave the cost
        // at 250, 100 for the vase plus 150 for the table.
        Assert.False(weapon.Hit("Die 1", 100));
        Assert.False(weapon.Hit("Vase", 100));
        Assert.False(weapon.Hit("Table", 4.9f));
        Assert.True(Game.Find("Table").activeSelf);
        Assert.True(weapon.Hit("Table", 5));
        Assert.True(weapon.Hit("Table", 5));
        game.Do("wait 0.1");
        Assert.Null(Game.Find("Vase"));
        Assert.True(Position("Table Piece 1").x > 2.3f);
        Assert.Equal(250, Object.FindObjectOfType<LevelManager>().EnvironmentDamageCost);
    }
}
