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
        Console.SetOut(output);
        UnityEngine.Random.InitState(7);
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

    [Fact]
    public void StartShowsTimerTargetAndPlaysMusic()
    {
        Assert.Equal("60", game.timer.text);
        Assert.Contains(game.target.text, game.celebrities.Select(c => c.name));
        Assert.True(game.people.GetComponent<AudioSource>().isPlaying);
    }
}
