/*
 * Battle tests drive both clients through Match, where each command is followed by ten host
 * frames. Results are read from cell Index values, score, ship_counts and the turn label. As
 * checked below, Index 1 is an empty cell, 5 a deck, 2 a miss and 4 a hit.
 */
using System.Linq;
using Xunit;

public class BattleTests
{
    /// <summary>Both fleets placed at random (Bob's rolled that many times), and both sides in battle.</summary>
    static Match Battle(int bobsRolls = 1)
    {
        var match = new Match();
        match.Do(match.Alice, "random");
        for (int i = 0; i < bobsRolls; i++)
        {
            match.Do(match.Bob, "random");
        }
        match.Do(match.Alice, "fight");
        match.Do(match.Bob, "fight");
        return match;
    }

    static void Shoot(Match match, UnityEngine.Scene shooter, (int x, int y) cell) => match.Do(shooter, "shoot", cell.x.ToString(), cell.y.ToString());

    /// <summary>Alice shoots at the cell, then Bob misses, so the turn is Alice's again.</summary>
    static void Round(Match match, (int x, int y) cell)
    {
        Shoot(match, match.Alice, cell);
        // Bob aims at a cell of Alice's own grid that is still at Index 1, so his shot is a miss
        // and the turn returns to Alice.
        Shoot(match, match.Bob, Match.CellsAt(match.Alice, 1)[0]);
    }

    [Fact]
    public void BattleStartsWhenBothAreReadyAndTheMasterMovesFirst()
    {
        var match = new Match();
        match.Do(match.Alice, "random");
        match.Do(match.Bob, "random");
        match.Do(match.Alice, "fight");
        Assert.Equal("Ожидание начала боя...", Match.Player(match.Alice).label.text);

        match.Do(match.Bob, "fight");
        Assert.Equal("Ваш ход", Match.Player(match.Alice).label.text);
        Assert.Equal("Ход противника", Match.Player(match.Bob).label.text);

        // Bob fires at one of Alice's decks during Alice's turn. No cell turns to 4 and the label
        // does not change, so a shot out of turn is ignored.
        Shoot(match, match.Bob, Match.CellsAt(match.Alice, 5)[0]);
        Assert.Empty(Match.CellsAt(match.Alice, 4));
        Assert.Equal("Ваш ход", Match.Player(match.Alice).label.text);
    }

    [Fact]
    public void MissHitAndSinkMarkTheCellsScoreAndPassTheTurn()
    {
        Match match = Battle();
        PlayerSript alice = Match.Player(match.Alice), bob = Match.Player(match.Bob);
        // This is a two-deck ship, so two hits sink it. Its deck coordinates come from the model,
        // not from the grid.
        PlayerSript.Ship ship = bob.Armada.First(s => s.type == 2);
        var decks = ship.place.Select(p => (p.coord_x, p.coord_y)).ToArray();

        (int, int) empty = Match.CellsAt(match.Bob, 1)[0];
        Shoot(match, match.Alice, empty);
        // The miss shows as Index 2 on Bob's own grid and as the "o" sprite on Alice's copy.
        Assert.Equal(2, Match.Cell(match.Bob, true, empty.Item1, empty.Item2).Index);
        Assert.Equal("o", Match.Cell(match.Alice, false, empty.Item1, empty.Item2).GetComponent<UnityEngine.SpriteRenderer>().sprite.name);
        Assert.Equal(0, alice.score);
        Assert.Equal("Ход противника", alice.label.text);
        Assert.Equal("Ваш ход", bob.label.text);
        Shoot(match, match.Bob, Match.CellsAt(match.Alice, 1)[0]);

        Round(match, decks[0]);
        Assert.Equal(4, Match.Cell(match.Bob, true, decks[0].Item1, decks[0].Item2).Index);
        Assert.Equal(100, alice.score);
        // ship_counts[1] counts the two-deck ships. One hit leaves it at 3, while the score rises
        // by 100.
        Assert.Equal(3, bob.ship_counts[1]);
        Assert.Equal("Ваш ход", alice.label.text);

        Round(match, decks[1]);
        Assert.Equal(200, alice.score);
        Assert.Equal(2, bob.ship_counts[1]);
        // Every cell of Bob's grid within one step of a deck, diagonals included, must have left
        // Index 1, so sinking a ship also marks the ring around it.
        var around = Match.In(match.Bob, () => Program.Cells(true)
            .Where(c => decks.Any(d => System.Math.Abs(d.Item1 - c.NumberX) <= 1 && System.Math.Abs(d.Item2 - c.NumberY) <= 1))
            .Select(c => c.GetComponent<FieldSyncScript>().Index).ToArray());
        Assert.DoesNotContain(1, around);
    }

    [Fact]
    public void SinkingTheLastShipAfterAReRollLosesTheGame()
    {
        // Bob rolls twice, so only the second fleet's decks should be at Index 5.
        Match match = Battle(bobsRolls: 2);
        // The deck list is read once, before the loop. Hitting all 20 decks at 100 each gives the
        // 2000 score.
        foreach ((int, int) deck in Match.CellsAt(match.Bob, 5))
        {
            Round(match, deck);
        }

        PlayerSript bob = Match.Player(match.Bob);
        Assert.True(bob.YouLoseText.activeSelf);
        Assert.False(bob.fight);
        Assert.Equal(2000, Match.Player(match.Alice).score);
    }

    [Fact]
    public void SurrenderLosesAndTheBannerHidesAfterAHundredFrames()
    {
        Match match = Battle();
        match.Do(match.Bob, "surrender");
        PlayerSript bob = Match.Player(match.Bob);
        Assert.True(bob.YouLoseText.activeSelf);
        Assert.True(bob.leaveButton.activeSelf);
        Assert.False(bob.Surrende.activeSelf);
        Assert.Empty(Match.CellsAt(match.Bob, 5));

        // Do already ran 10 frames, so 100 frames after the surrender the banner still shows, and
        // it is gone at frame 101.
        match.Game.Frames(90);
        Assert.True(bob.YouLoseText.activeSelf);
        match.Game.Frames(1);
        Assert.False(bob.YouLoseText.activeSelf);
        Assert.False(bob.panel.activeSelf);
    }
}
