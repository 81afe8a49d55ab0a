/*
 * Leave tests set the score server address to loopback before each test, because xUnit builds a
 * new instance for each test. With a ScoreServer running, leaving stores the score and gives Bob
 * the win. With no server, both clients keep their boards.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LeaveTests
{
    public LeaveTests()
    {
        Environment.SetEnvironmentVariable("SCORE_SERVER_ADDRESS", "127.0.0.1");
    }

    [Fact]
    public void LeavingSendsTheScoreThenTheOpponentWins()
    {
        var server = new ScoreServer();
        server.Start();
        try
        {
            var match = new Match();
            Match.Player(match.Alice).score = 300;
            match.Do(match.Alice, "leave");

            Assert.Equal(300, server.Best["Alice"]);
            // After Alice leaves, Bob's scene holds neither her grid copy nor her player, only his
            // own.
            Assert.Empty(Match.In(match.Bob, () => Program.Cells(false).ToArray()));
            Assert.Single(Match.In(match.Bob, () => UnityEngine.Object.FindObjectsOfType<PlayerSript>()));
            PlayerSript bob = Match.Player(match.Bob);
            Assert.True(bob.YouWinText.activeSelf);
            Assert.True(bob.leaveButton.activeSelf);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void LeavingWithNoScoreServerStaysInTheRoom()
    {
        var match = new Match();
        match.Do(match.Alice, "leave");

        Assert.Equal(100, Match.In(match.Bob, () => Program.Cells(false).Count()));
        Assert.False(Match.Player(match.Bob).YouWinText.activeSelf);
        Assert.Equal(100, Match.In(match.Alice, () => Program.Cells(true).Count()));
    }
}
