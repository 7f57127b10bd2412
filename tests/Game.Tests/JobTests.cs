/*
 * xUnit tests that play the game through Game.Do and Engine.Step and read the texts, transforms,
 * statics and printed sound lines. xUnit builds a new instance for each test, so the constructor
 * gives every test a fresh start. It captures console output, seeds Random with 7, resets the
 * GameManager statics, builds a Game and steps one frame. Dispose destroys every engine object and
 * clears the PeopleBehavior statics, because that state is static and would otherwise reach the
 * next test. Until, Click, Sounds and IsCelebrity are the shared helpers that the tests call
 * between commands.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests : IDisposable
{
    readonly Game game;
    readonly StringWriter output = new StringWriter();

    public JobTests()
    {
        // Every console line goes into output, including the stub's "sound: name" lines that
        // Sounds counts.
        Console.SetOut(output);
        // A fixed seed makes spawns, targets and music picks the same on every run.
        UnityEngine.Random.InitState(7);
        GameManager.currentScore = 0;
        GameManager.selectedTargetId = -1;
        game = new Game();
        Engine.Step(Game.Frame);
    }

    public void Dispose()
    {
        Engine.Clear();
        PeopleBehavior.aPersonIsSelected = false;
        PeopleBehavior.CurrentCelebrities.Clear();
    }

    bool Until(Func<bool> condition, float seconds)
    {
        // Steps frames until the condition holds or the time runs out, then checks once more. For
        // 3 seconds that is about 150 frames.
        for (float t = 0; t < seconds && !condition(); t += Game.Frame)
            Engine.Step(Game.Frame);
        return condition();
    }

    void Click(Func<Person, bool> which)
    {
        Assert.True(Until(() => Game.Persons().Any(which), 60));
        // Picks the last matching person and turns its index into the 1-based number that Do
        // expects.
        game.Do("click " + (Array.FindLastIndex(Game.Persons(), p => which(p)) + 1));
    }

    /// <summary>
    /// Counts whole lines equal to "sound: " plus the name, written since this test began.
    /// </summary>
    int Sounds(string name) => output.ToString().Split('\n').Count(line => line == "sound: " + name);

    bool IsCelebrity(Person person) => game.celebrities.Any(c => c.name == person.gameObject.name);

    [Fact]
    public void StartShowsTimerTargetAndPlaysMusic()
    {
        Assert.Equal("60", game.timer.text);
        Assert.Contains(game.target.text, game.celebrities.Select(c => c.name));
        Assert.True(game.people.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void HudFollowsScoreTimeAndTarget()
    {
        GameManager.currentScore = 12;
        GameManager.currentTargetName = "Nobody";
        // 1.1 seconds is 55 frames, enough for the timer to fall from 60 to 59 and for the texts
        // to show the changed statics.
        game.Do("wait 1.1");
        Assert.Equal(new[] { "12", "59", "Nobody" }, new[] { game.score.text, game.timer.text, game.target.text });
    }

    [Fact]
    public void PeopleSpawnOnEveryLaneAndWalkAwayFromTheirSide()
    {
        // Waits up to 20 seconds for people under all six spawner parents before measuring.
        Assert.True(Until(() => Game.Persons().Select(p => p.transform.parent).Distinct().Count() == 6, 20));
        Person[] persons = Game.Persons();
        float[] before = persons.Select(p => p.transform.position.x).ToArray();
        game.Do("wait 0.5");
        for (int i = 0; i < persons.Length; i++)
        {
            bool fromLeft = persons[i].transform.parent.gameObject.name.StartsWith("Left");
            Assert.Equal(persons[i].transform.parent.position.y, persons[i].transform.position.y);
            // A left-lane walker must move right and face right, with a positive x scale; a
            // right-lane walker does the reverse.
            Assert.Equal(fromLeft, persons[i].transform.position.x > before[i]);
            Assert.Equal(fromLeft, persons[i].transform.localScale.x > 0);
        }
    }

    [Fact]
    public void MouseOverZoomsAPersonAndLeavingPutsItBack()
    {
        game.Do("wait 4");
        Transform first = Game.Persons()[0].transform;
        game.Do("click 1");
        game.Do("wait 0.1");
        // Zoomed means z = -1 and a scale of 3. Once click 2 moves the hover away, the first
        // person returns to z = 0 and a scale of 2.
        Assert.Equal((-1f, 3f), (first.position.z, Math.Abs(first.localScale.x)));
        game.Do("click 2");
        game.Do("wait 0.1");
        Assert.Equal((0f, 2f), (first.position.z, Math.Abs(first.localScale.x)));
    }

    [Fact]
    public void PhotographingTheTargetScoresAndNamesANewTargetAnyoneElseCosts()
    {
        string target = game.target.text;
        Click(p => p.gameObject.name == target);
        Person photographed = Game.Persons().First(p => p.gameObject.name == target);
        float speed = photographed.speed;
        Assert.True(Until(() => GameManager.currentScore != 0, 3));
        // The right photo gives +5, raises that person's speed by 3 and plays the correct sound
        // once.
        Assert.Equal((5, speed + 3, 1), (GameManager.currentScore, photographed.speed, Sounds("correct")));
        game.Do("wait 2.1");
        Assert.NotEqual(target, game.target.text);
        int score = GameManager.currentScore;
        Click(p => p.gameObject.name != game.target.text);
        Assert.True(Until(() => GameManager.currentScore != score, 3));
        // A wrong photo costs 5 and plays the failure sound once.
        Assert.Equal((score - 5, 1), (GameManager.currentScore, Sounds("failure")));
    }

    [Fact]
    public void WhoShowsTheTargetOnThePhoneOnceThenPutsItBack()
    {
        game.Do("who");
        game.Do("wait 0.3");
        game.Do("who");
        game.Do("wait 1");
        // Two presses 0.3 seconds apart still end with the target's sprite visible and the phone
        // at the origin.
        Assert.Equal(game.celebrities[GameManager.currentTargetId].referenceImage, game.reference.sprite);
        Assert.Equal((1f, 0f, 0f), (Math.Sign(game.reference.color.a), game.phone.localPosition.x, game.phone.localPosition.y));
        game.Do("wait 3");
        Assert.Equal((0f, 300f, -200f), (game.reference.color.a, game.phone.localPosition.x, game.phone.localPosition.y));
    }

    [Fact]
    public void CountdownSoundsTheAlarmAt10And5ThenEnds()
    {
        // 61 seconds runs the 60-second count to -1. Low time must sound twice, and end music and
        // time out once each.
        game.Do("wait 61");
        Assert.Equal("-1", game.timer.text);
        Assert.Equal((2, 1, 1), (Sounds("low time"), Sounds("end music"), Sounds("time out")));
        Assert.Equal((0f, 0f), (game.phone.localPosition.x, game.phone.localPosition.y));
    }

    [Fact]
    public void ResetStartsANewRoundWithOtherTargetAndMusic()
    {
        Click(p => p.gameObject.name != game.target.text);
        game.Do("wait 61");
        string target = game.target.text;
        AudioSource music = game.people.GetComponent<AudioSource>();
        string lastMusic = music.clip.name;
        game.Do("reset");
        game.Do("wait 1.1");
        Assert.Equal(new[] { "0", "59" }, new[] { game.score.text, game.timer.text });
        Assert.NotEqual(target, game.target.text);
        Assert.NotEqual(lastMusic, music.clip.name);
        Assert.True(music.isPlaying);
        Assert.Equal((300f, -200f), (game.phone.localPosition.x, game.phone.localPosition.y));
    }

    [Fact]
    public void HandTurnsWithTheMouseUpTo50Degrees()
    {
        game.Do("mouse 1");
        game.Do("wait 1");
        // Mouse X of 1 for one second turns the hand to -20 degrees, and it stops at -50. Then -1
        // for six seconds turns it to +50.
        Assert.Equal(-20, game.hand.localEulerAngles.z, 1);
        game.Do("wait 3");
        Assert.Equal(-50, game.hand.localEulerAngles.z);
        game.Do("mouse -1");
        game.Do("wait 6");
        Assert.Equal(50, game.hand.localEulerAngles.z);
    }

    [Fact]
    public void HandTouchingAPersonScoresOnlyWhileTheTargetIsSelected()
    {
        // Hand contact must score nothing for 15 seconds until the selected id matches the target,
        // and then 1 to 4 points.
        Assert.False(Until(() => GameManager.currentScore != 0, 15));
        GameManager.selectedTargetId = GameManager.currentTargetId;
        Assert.True(Until(() => GameManager.currentScore != 0, 15));
        Assert.InRange(GameManager.currentScore, 1, 4);
    }

    [Fact]
    public void FarEdgeDestroysACelebrityAndItLeavesCurrentCelebrities()
    {
        Assert.True(Until(() => Game.Persons().Any(IsCelebrity), 60));
        Person celebrity = Game.Persons().First(IsCelebrity);
        Assert.True(Until(() => !Game.Persons().Contains(celebrity), 40));
        // The last position tells the side: a celebrity from the left ends beyond x = 10, and one
        // from the right does not.
        Assert.Equal(celebrity.transform.parent.gameObject.name.StartsWith("Left"), celebrity.transform.position.x > 10);
        Assert.DoesNotContain(PeopleBehavior.CurrentCelebrities, c => c.gameObject.name == celebrity.gameObject.name);
    }

    [Fact]
    public void NoZeroRatePersonAndNoCelebrityTwiceOnScreen()
    {
        // Rate 0 must keep that walker from spawning. The same 60 seconds also checks that no
        // celebrity name shows twice at once.
        game.walkers[0].rate = 0;
        Assert.False(Until(() => Game.Persons().Any(p => p.gameObject.name == game.walkers[0].name)
            || Game.Persons().Where(IsCelebrity).GroupBy(p => p.gameObject.name).Any(g => g.Count() > 1), 60));
    }

    [Fact]
    public void ResetNeverRepeatsTheTargetOrTheMusic()
    {
        AudioSource music = game.people.GetComponent<AudioSource>();
        // Each of the ten resets is compared only with the round just before it.
        for (int i = 0; i < 10; i++)
        {
            (string, string) last = (game.target.text, music.clip.name);
            game.Do("reset");
            game.Do("wait 0.1");
            Assert.NotEqual(last.Item1, game.target.text);
            Assert.NotEqual(last.Item2, music.clip.name);
        }
    }

    [Fact]
    public void SecondClickWhileAPersonIsSelectedDoesNothing()
    {
        Click(p => !IsCelebrity(p));
        Click(p => !IsCelebrity(p));
        Assert.True(Until(() => GameManager.currentScore != 0, 3));
        // Clicks after the first photo, the second Click and click 2, must leave the score at that
        // photo's -5.
        game.Do("click 2");
        game.Do("wait 3.5");
        Assert.Equal(-5, GameManager.currentScore);
    }
}
