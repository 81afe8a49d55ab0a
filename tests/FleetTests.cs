/*
 * Fleet tests check that each client builds its own 10 by 10 grid and a networked copy of the
 * opponent's grid. They cover random and manual placement and what the opponent's copy reveals.
 * Grids are read inside each client's scene through Program.Cells and the Match helpers.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;

public class FleetTests
{
    [Fact]
    public void EachClientBuildsItsBoardAndReceivesTheOpponentsCells()
    {
        var match = new Match();
        foreach (Scene client in new[] { match.Alice, match.Bob })
        {
            Scene other = client == match.Alice ? match.Bob : match.Alice;
            client.Run(() =>
            {
                ClickOnField[] own = Program.Cells(true).ToArray();
                // The count of distinct in-range pairs reaches 100 only when every cell of the
                // grid is present.
                Assert.Equal(100, own.Select(c => (c.NumberX, c.NumberY)).Distinct().Count(c => c.NumberX is >= 0 and < 10 && c.NumberY is >= 0 and < 10));
                Assert.All(own, c => Assert.Equal(1, c.GetComponent<FieldSyncScript>().Index));
                Assert.Equal(20, Object.FindObjectsOfType<StartScript>().Count(s => s.name == "Char(Clone)"));
                Assert.Equal(20, Object.FindObjectsOfType<StartScript>().Count(s => s.name == "Number(Clone)"));
                Assert.True(Object.FindObjectOfType<playerControlScript>().gameStart);
            });
            // Copies are matched to the opponent's cells by PhotonView ViewID, so each copy must
            // carry the same id and coordinates as the cell it mirrors.
            var owners = Match.In(other, () => Program.Cells(true).ToDictionary(c => c.GetComponent<PhotonView>().ViewID, c => (c.NumberX, c.NumberY)));
            var copies = Match.In(client, () => Program.Cells(false).ToDictionary(c => c.GetComponent<PhotonView>().ViewID, c => (c.NumberX, c.NumberY)));
            Assert.Equal(owners.OrderBy(p => p.Key), copies.OrderBy(p => p.Key));
        }
    }

    [Fact]
    public void RandomFleetRolledAgainHoldsTenShipsThatDoNotTouch()
    {
        var match = new Match();
        match.Do(match.Alice, "random");
        match.Do(match.Alice, "random");

        PlayerSript player = Match.Player(match.Alice);
        Assert.True(player.ready_to_fight);
        // After a second roll the fleet is replaced, not added to. The counts are indexed by type
        // minus one: four one-deck, three two-deck, two three-deck and one four-deck ship.
        Assert.Equal(new[] { 4, 3, 2, 1 }, player.ship_counts);
        Assert.Equal(new[] { 4, 3, 3, 2, 2, 2, 1, 1, 1, 1 }, player.Armada.Select(s => s.type).OrderByDescending(t => t));
        var decks = player.Armada.SelectMany((s, n) => s.place.Select(p => (n, p.coord_x, p.coord_y))).ToArray();
        // The model's 20 decks and the grid cells at Index 5 must be the same set.
        Assert.Equal(decks.Select(d => (d.coord_x, d.coord_y)).OrderBy(d => d), Match.CellsAt(match.Alice, 5).OrderBy(d => d));
        Assert.Equal(20, decks.Length);
        // Decks of different ships may not lie within one cell of each other, diagonals included.
        Assert.DoesNotContain(decks, a => decks.Any(b => a.n != b.n && System.Math.Abs(a.coord_x - b.coord_x) <= 1 && System.Math.Abs(a.coord_y - b.coord_y) <= 1));
    }

    [Fact]
    public void NoFleetBeforeTheOpponentIsInTheRoom()
    {
        // Only one client joins, so the game never starts and the random command places nothing.
        var game = new SceneBuilder();
        Scene alone = game.AddClient("Alice");
        game.Frames(5);
        Program.Command(alone, "random");
        game.Frames(10);

        Assert.False(Match.In(alone, () => Object.FindObjectOfType<playerControlScript>().gameStart));
        Assert.Empty(Match.CellsAt(alone, 5));
        Assert.Equal(new[] { 0, 0, 0, 0 }, Match.Player(alone).ship_counts);
    }

    [Fact]
    public void ManualShipIsTurnedPlacedAndRefusedBesideAnother()
    {
        var match = new Match();
        match.Do(match.Alice, "manual");
        // The second-to-last line of Program.Screen, with its "shown: " prefix removed, lists the
        // controls on screen.
        Assert.Equal("label score ship1 ship2 ship3 ship4 fight surrender", Program.Screen(match.Alice).Split('\n')[^2].Replace("shown: ", ""));

        match.Do(match.Alice, "ship3");
        match.Do(match.Alice, "rotate");
        // After rotate, a three-deck ship clicked at (2, 2) runs along y to (2, 4). Once it is
        // placed, its ShipCreateScript is gone.
        match.Do(match.Alice, "click", "2", "2");
        Assert.Equal(new[] { (2, 2), (2, 3), (2, 4) }, Match.CellsAt(match.Alice, 5).OrderBy(c => c));
        Assert.Equal(1, Match.Player(match.Alice).ship_counts[2]);
        Assert.Null(Match.In(match.Alice, () => Object.FindObjectOfType<ShipCreateScript>()));

        match.Do(match.Alice, "ship3");
        // A ship starting at (3, 5) touches (2, 4) diagonally in either orientation. It is
        // refused, so the count stays at one and the ShipCreateScript remains.
        match.Do(match.Alice, "click", "3", "5");
        Assert.Equal(3, Match.CellsAt(match.Alice, 5).Length);
        Assert.Equal(1, Match.Player(match.Alice).ship_counts[2]);
        Assert.NotNull(Match.In(match.Alice, () => Object.FindObjectOfType<ShipCreateScript>()));
    }

    [Fact]
    public void OpponentSeesAnUnhitShipAsAnEmptyCell()
    {
        var match = new Match();
        match.Do(match.Alice, "random");
        (int x, int y) = Match.CellsAt(match.Alice, 5)[0];

        Assert.Equal("#", Match.Cell(match.Alice, true, x, y).GetComponent<SpriteRenderer>().sprite.name);
        FieldSyncScript copy = Match.Cell(match.Bob, false, x, y);
        // The copy carries the deck's Index 5 but draws the "." sprite instead of the owner's "#".
        Assert.Equal(5, copy.Index);
        Assert.Equal(".", copy.GetComponent<SpriteRenderer>().sprite.name);
    }
}
