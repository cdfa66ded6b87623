using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs of shared/JOBS.md, played on the example's scene the way the example plays them.</summary>
public class GameTests
{
    static Game fresh()
    {
        PlayerPrefs.DeleteAll();
        return new Game();
    }

    static GameObject[] pickups() => Engine.objects.Where(g => g.tag is "money" or "bullet" or "speed").ToArray();

    [Fact]
    public void StartARun()
    {
        var game = fresh();
        game.run("start");
        Assert.True(game.ui.gamePanel.activeSelf);
        Assert.False(game.ui.startPanel.activeSelf);
        Assert.Equal("12", game.ui.bulletText.text);
        Assert.Equal("0", game.ui.scoreText.text);
        Assert.Equal("gun 0(Clone)", game.manager.player.name);
        Assert.Equal(30, pickups().Count(p => p.transform.position.y > game.manager.player.transform.position.y));
    }
}
