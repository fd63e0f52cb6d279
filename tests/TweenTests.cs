/*
 * Checks the timing of menu and in-game animations by advancing the Game harness with waits and
 * sampling scale, position, colour, alpha and audio at set moments. Each expected value depends on
 * the total time waited, so changing a tween's duration or delay changes which check fails.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TweenTests
{
    /// <summary>
    /// Only the x scale is read, and the tests treat it as the object's uniform scale.
    /// </summary>
    private static float Scale(string name) => Game.Find(name).transform.localScale.x;

    [Fact]
    public void TitleGrowsShakesShrinksPausesAndAgain()
    {
        using Game game = new Game();
        // At 0.5 s the title has grown to 1.5 and then shakes. At 2.1 s it is back at the origin
        // at scale 1, it stays there for the 0.15 s pause, and 0.45 s after that it is growing
        // again.
        game.Do("wait 0.5");
        Assert.Equal(1.5f, Scale("Title"), 2);
        game.Do("wait 0.5");
        Assert.NotEqual(Vector3.zero, Game.Find("Title").transform.position);
        game.Do("wait 1.1");
        Assert.Equal(Vector3.zero, Game.Find("Title").transform.position);
        Assert.Equal(1, Scale("Title"), 2);
        game.Do("wait 0.15");
        Assert.Equal(1, Scale("Title"), 2);
        game.Do("wait 0.3");
        Assert.True(Scale("Title") > 1.2f);
    }

    [Fact]
    public void PausedButtonsStillAnimateAndAHiddenOneIsReset()
    {
        using Game game = new Game();
        // Hover tweens still run while the pause menu is open.
        game.Do("click Start", "wait 0.1", "press Escape", "hover Resume", "wait 0.5");
        Assert.Equal(1.2f, Scale("Resume"), 3);
        // Hiding the pause menu resets the hovered Restart button: its colour comes back at once
        // and its scale returns to 1 within 0.1 s.
        game.Do("hover Restart", "wait 0.2", "press Escape");
        Assert.Equal(Color.white.g, Game.Get<Image>("Restart").color.b);
        game.Do("wait 0.1");
        Assert.Equal(1, Scale("Restart"), 3);
    }

    [Fact]
    public void DamagePopupFliesToTheTotalAndFades()
    {
        using Game game = new Game();
        // Turning the player 900 units left and attacking hits something worth $100, which spawns
        // a cost popup.
        game.Do("click Start", "wait 0.1", "mouse -900 0", "press Mouse0");
        game.Until(() => Game.Find("Cost Popup") != null);
        Assert.Equal("Damages: $ 100", Game.Get<TMPro.TextMeshProUGUI>("Damages").text);
        // 0.75 s later the popup sits under the Damages total, near y -50, and is half faded. It
        // is gone after a further 0.8 s.
        game.Do("wait 0.75");
        Transform popup = Game.Find("Cost Popup").transform;
        Assert.Equal(Game.Find("Damages").transform, popup.parent);
        Assert.InRange(popup.position.y, -52, -48);
        Assert.InRange(popup.GetComponent<CanvasGroup>().alpha, 0.48f, 0.52f);
        game.Do("wait 0.8");
        Assert.Null(Game.Find("Cost Popup"));
    }

    [Fact]
    public void LevelCompleteMenuAnimatesAndPlaysTheVictory()
    {
        using Game game = new Game();
        game.Do("click Start", "wait 0.1");
        // Setting this rotation and a small forward velocity rolls the die so that the level
        // completes.
        Game.Get<Dice>("Die 1").InitialiseRotation(new[] { 1, 2, 3, 4, 5 });
        Game.Get<Rigidbody>("Die 1").velocity = new Vector3(0, 0, 0.3f);
        game.Until(() => Game.Find("Level Complete Container").activeSelf);
        // The Victory clip plays while the music is paused. The music resumes in the 0.95 s after
        // the banner has settled at y 300.
        Assert.Contains(" Victory (1)", game.Do("wait 0.25"));
        Assert.Contains(" Music (0)", game.Screen);
        game.Do("wait 0.6");
        Assert.Equal(300, Game.Find("Banner").transform.position.y);
        Assert.Equal(0, Scale("Buttons"));
        Assert.Contains(" Music (1)", game.Do("wait 0.95"));
        // Rewards and buttons grow together from 0 and reach scale 1 within a further 1.1 s.
        Assert.InRange(Scale("Rewards"), 0.4f, 0.6f);
        Assert.Equal(Scale("Rewards"), Scale("Buttons"));
        game.Do("wait 1.1");
        Assert.Equal(1, Scale("Rewards"));
        // The banner then pulses between 1.2 and 1 every 2.5 s.
        Assert.Equal(1.2f, Scale("Banner"), 2);
        game.Do("wait 2.5");
        Assert.Equal(1, Scale("Banner"), 2);
        game.Do("wait 2.5");
        Assert.Equal(1.2f, Scale("Banner"), 2);
    }

    [Fact]
    public void AttackShakesTheCameraAndLeavesItWhereItWas()
    {
        using Game game = new Game();
        game.Do("click Start", "wait 0.1");
        Transform camera = Game.Find("Camera").transform;
        Vector3 start = camera.localPosition;
        // The attack shakes the camera, and 0.4 s later it is back exactly at its starting local
        // position.
        game.Do("press Mouse0", "wait 0.1");
        Assert.NotEqual(start, camera.localPosition);
        game.Do("wait 0.3");
        Assert.Equal(start, camera.localPosition);
    }

    [Fact]
    public void ImpactWaitsForAPlayingOneButAClickStopsIt()
    {
        using Game game = new Game();
        game.Do("click Start", "wait 0.1", "press Escape");
        AudioSource click = Object.FindObjectOfType<UISoundManager>().GetComponent<AudioSource>();
        click.clip = new AudioClip("Long", 10);
        click.Play();
        // A click cuts off any clip playing on the UI source and plays Click instead.
        game.Do("click Resume");
        Assert.Equal("Click", click.clip.name);
        Assert.True(click.isPlaying);
        AudioSource impact = Game.Get<AudioSource>("Hitbox");
        impact.clip = new AudioClip("Long", 10);
        impact.Play();
        // An impact sound that is still playing is not replaced, yet the hit still pushes the die
        // past z 2.3.
        game.Do("press Mouse0", "wait 0.2");
        Assert.True(Game.Find("Die 1").transform.position.z > 2.3f);
        Assert.Equal("Long", impact.clip.name);
    }
}
