/*
 * Plays the host through Race.Do and checks scene, animator and static game state after each run
 * of frames. xUnit builds a new instance for each test, and the constructor points console output
 * at a fresh StringWriter before Race.Start resets time and input. Sounds and log lines land in
 * that writer, where Count looks for exact lines. The dog's private speed is read by reflection.
 * Each "wait" is whole frames of 1/30 s, so the times in the asserts are frame counts divided by
 * 30.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the host at the loading scene and plays the player's commands. The race scene
/// loads at 1.03 s and the dog's intro ends at 4.8 s.
/// </summary>
public class RaceTests
{
    StringWriter output = new StringWriter();

    public RaceTests ()
    {
        Console.SetOut(output);
        Race.Start();
    }

    void Play (params string[] commands)
    {
        foreach(string command in commands)
        {
            Race.Do(command);
        }
    }

    int Count (string line)
    {
        // Only whole lines equal to the text count, so "play walk" does not match a longer line
        // that starts with it.
        return output.ToString().Split('\n').Count(l => l == line);
    }

    static GameObject Dog => GameObject.Find("Dog");
    static string State => Dog.GetComponent<Animator>().state;
    /// <summary>
    /// Reads the private instance field named speed. If DogController loses or renames it, every
    /// test that uses Speed throws.
    /// </summary>
    static float Speed => (float)typeof(DogController).GetField("speed", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Dog.GetComponent<DogController>());

    [Fact]
    public void LoadingLoadsTheRaceAfterOneSecond ()
    {
        // 0.9 s is 27 frames, before the load; 0.3 s more makes 36 frames, past it.
        Play("wait 0.9");
        Assert.Equal(0, Application.loadedLevel);
        Play("wait 0.3");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void IntroStandsTwoSecondsThenRunsAtFour ()
    {
        Play("wait 2.5");
        Assert.Equal(4, gameplay.view);
        Assert.Equal("Base Layer.Idle", State);
        Play("wait 1");
        Assert.Equal("Base Layer.Run", State);
        Assert.True(GameObject.Find("Horse").transform.position.z > 0f);
        Play("wait 1.2");
        Assert.Equal(4, gameplay.view);
        // The dog animates Run during the intro but has not moved yet. Only after the intro ends
        // does startRace turn true and speed become 4.
        Assert.Equal(0f, Dog.transform.position.z);
        Assert.False(DogController.startRace);
        Assert.Null(GameObject.Find("Controls"));
        Play("wait 0.3");
        Assert.NotNull(GameObject.Find("Controls"));
        Assert.Equal(0, gameplay.view);
        Assert.Equal(4f, Speed);
        Assert.True(DogController.startRace);
    }

    [Fact]
    public void RunKeepsTheDogUprightOnTheTerrainUntilTheRaceEnds ()
    {
        Play("wait 5");
        // Lifts and tips the dog so that the next second shows it put back at y 0 with zero
        // angles. At speed 4 it goes from z 1 to about z 5 in that second.
        Dog.transform.position = new Vector3(0f, 2f, 1f);
        Dog.transform.eulerAngles = new Vector3(10f, 0f, 10f);
        Play("wait 1");
        Assert.Equal(0f, Dog.transform.position.y);
        Assert.Equal(new Vector3(), Dog.transform.eulerAngles);
        Assert.InRange(Dog.transform.position.z, 4.9f, 5.1f);
        GameOver.isFail = true;
        Play("wait 1");
        // Once isFail is set, a further second leaves z where it was.
        Assert.InRange(Dog.transform.position.z, 4.9f, 5.1f);
    }

    [Fact]
    public void SprintRisesToAbout10Point2AndDecaysWhenReleased ()
    {
        Play("wait 5", "press OnRaceDown", "wait 1.1");
        Assert.InRange(Speed, 10.1f, 10.3f);
        Play("press OnRaceUp", "wait 1");
        Assert.InRange(Speed, 9.6f, 9.8f);
    }

    [Fact]
    public void SteerTurnsTwentyDegreesASecondAndLeftWins ()
    {
        Play("wait 5", "press MoveLeftDown", "press MoveRightDown", "wait 1");
        // Left wins while both are held. One second at 20°/s takes yaw from 0 to −20, which Rotate
        // wraps to 340. Translate turned by that yaw gives a negative x.
        Assert.InRange(Dog.transform.eulerAngles.y, 339.9f, 340.1f);
        Assert.True(Dog.transform.position.x < 0f);
        Play("press MoveLeftUp", "wait 0.5");
        // With left released, right alone turns +10 in half a second, to 350.
        Assert.InRange(Dog.transform.eulerAngles.y, 349.9f, 350.1f);
        Play("press MoveRightUp", "wait 0.5");
        // With both released, the yaw holds.
        Assert.InRange(Dog.transform.eulerAngles.y, 349.9f, 350.1f);
    }

    [Fact]
    public void TiltControlTurnsByTheSignOfTheTilt ()
    {
        Play("wait 5", "tilt 0.5", "press TiltControl");
        // One call at tilt 0.5 turns about 0.667°, which is 20° times one frame's 1/30 s.
        Assert.InRange(Dog.transform.eulerAngles.y, 0.66f, 0.67f);
        Play("tilt -0.1", "press TiltControl", "press TiltControl");
        // Two calls with a negative tilt take off twice that: 0.667 − 1.333 = −0.667, stored as
        // 359.33.
        Assert.InRange(Dog.transform.eulerAngles.y, 359.33f, 359.34f);
    }

    [Fact]
    public void OneTapGivesALowJumpAfterTheWindow ()
    {
        // 0.2 s is 6 frames, still inside the window.
        Play("wait 5", "press Jump", "wait 0.2");
        Assert.Equal("Base Layer.Run", State);
        Play("wait 0.15");
        Assert.Equal("Base Layer.LowJump", State);
        Assert.Equal(4f, Speed);
        Play("wait 0.8");
        Assert.Equal("Base Layer.Run", State);
    }

    [Fact]
    public void DoubleTapGivesTheHighJumpAndABurst ()
    {
        // The second tap comes 3 frames after the first, inside the window, so the high jump comes
        // instead of a low one.
        Play("wait 5", "press Jump", "wait 0.1", "press Jump", "wait 0.1");
        Assert.Equal("Base Layer.Jump", State);
        Assert.InRange(Speed, 11.9f, 12f);
        Play("wait 0.5");
        Assert.Equal("Base Layer.Jump", State);
        Play("wait 0.3");
        Assert.Equal("Base Layer.Run", State);
        Assert.InRange(Speed, 3.5f, 4f);
        Play("press Jump", "wait 0.1", "press OnTouchJump", "wait 1", "press Jump", "wait 0.35");
        Assert.Equal("Base Layer.LowJump", State);
    }

    [Fact]
    public void SwipeUpStopsTheWalkSoundAndNeighsAndSwipeDownDoesNot ()
    {
        // The first touch goes from y 300 to y 100, so the only sound line is the walk loop that
        // GuiManager started. The second goes from 100 to 300 and stops the walk and neighs.
        Play("wait 2", "touch Began 300", "press OnTouchJump", "wait 0.1", "touch Ended 100", "press OnTouchJump", "wait 0.1");
        Assert.Equal(1, Count("play walk"));
        Assert.Equal(0, Count("stop walk"));
        Play("touch Began 100", "press OnTouchJump", "wait 0.1", "touch Ended 300", "press OnTouchJump", "wait 0.1");
        Assert.Equal(1, Count("stop walk"));
        Assert.Equal(1, Count("play neigh"));
    }

    [Fact]
    public void HurdleSlowsTheDogOnceInFiveSeconds ()
    {
        Play("wait 11.1");
        // Two hits 1.9 s apart: the second, outside five seconds, plays the sound but leaves Run
        // and speed 4.
        Assert.Equal(1, Count("play Punch Sound Effect"));
        Assert.Equal("Base Layer.Walk", State);
        Assert.Equal(2f, Speed);
        Play("wait 1");
        Assert.Equal("Base Layer.Run", State);
        Assert.Equal(4f, Speed);
        Play("wait 1");
        Assert.Equal(2, Count("play Punch Sound Effect"));
        Assert.Equal("Base Layer.Run", State);
        Assert.Equal(4f, Speed);
    }

    [Fact]
    public void PowerUpGivesSpeedFifteenForThreeSeconds ()
    {
        Play("wait 5", "press OnRaceDown", "wait 4.9");
        Assert.Null(GameObject.Find("PowerUp"));
        Assert.Equal(1, Count("play powerup"));
        Assert.NotNull(GameObject.Find("EnergyBall(Clone)"));
        Assert.Equal(15f, Speed);
        Play("wait 0.8");
        Assert.Null(GameObject.Find("EnergyBall(Clone)"));
        Assert.Equal(15f, Speed);
        Play("wait 2.4");
        Assert.InRange(Speed, 10f, 10.2f);
    }

    [Fact]
    public void HorseLosesFiveOnAHurdleOnceInTwoSecondsAndGetsEightBack ()
    {
        Play("wait 4");
        Assert.Equal(8f, HorseController.Hspeed);
        Play("wait 2.5");
        Assert.Equal(3f, HorseController.Hspeed);
        Play("wait 1.5");
        Assert.Equal(3f, HorseController.Hspeed);
        Assert.Equal(1, Count("Horse speed: 3"));
        Play("wait 1.5");
        Assert.Equal(8f, HorseController.Hspeed);
    }

    [Fact]
    public void DogFirstWinsAndHowls ()
    {
        Play("wait 5", "press OnRaceDown", "wait 9");
        Assert.Equal(1, Count("win"));
        // The win makes five sparkle clones. Each clone is a bare object holding just the name and
        // position.
        Assert.Equal(5, Engine.scene.Count(g => g.name == "Sparkle Rising(Clone)"));
        Assert.True(GameOver.isComplete);
        Assert.False(GameOver.isFail);
        Assert.Null(GameObject.Find("Finish"));
        Assert.Null(Dog.GetComponent<Rigidbody>());
        Assert.Equal("Base Layer.StartHowling", State);
        float z = Dog.transform.position.z;
        Play("wait 1");
        Assert.Equal("Base Layer.EndHowling", State);
        Play("wait 1");
        Assert.Equal("Base Layer.Idle", State);
        // The dog stays where it was while it howls.
        Assert.Equal(z, Dog.transform.position.z);
    }

    [Fact]
    public void HorseFirstMakesTheDogFail ()
    {
        // Without a sprint the horse reaches the finish first in 20 s.
        Play("wait 20");
        Assert.Equal(1, Count("fail"));
        Assert.Equal(0, Count("win"));
        Assert.True(GameOver.isFail);
        Assert.False(GameOver.isComplete);
        Assert.Null(GameObject.Find("Finish"));
    }

    [Fact]
    public void TiltPastPoint3HidesTheTiltGuide ()
    {
        Play("wait 2");
        // A timeScale of 0.5 makes each frame 1/60 s of game time. A tilt of 0.2 keeps the guide
        // and the slow time, and 0.5 hides the guide and restores 1.
        Time.timeScale = 0.5f;
        Play("tilt 0.2", "wait 0.1");
        Assert.NotNull(GameObject.Find("TiltGuide"));
        Assert.Equal(0.5f, Time.timeScale);
        Play("tilt 0.5", "wait 0.1");
        Assert.Null(GameObject.Find("TiltGuide"));
        Assert.Equal(1f, Time.timeScale);
    }
}
