using System;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;

// The clients of a match share the one room and the running scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Alice (the master client) and Bob in one room, as the host starts them.</summary>
public class Match
{
    public readonly SceneBuilder Game = new SceneBuilder();
    public readonly Scene Alice;
    public readonly Scene Bob;

    public Match()
    {
        Alice = Game.AddClient("Alice");
        Bob = Game.AddClient("Bob");
        Game.Frames(5);
    }

    /// <summary>A player's command, then the frames the host runs after it.</summary>
    public void Do(Scene client, params string[] command)
    {
        Program.Command(client, command);
        Game.Frames(10);
    }

    public static T In<T>(Scene client, Func<T> look)
    {
        T value = default;
        client.Run(() => value = look());
        return value;
    }

    public static PlayerSript Player(Scene client) => In(client, () => UnityEngine.Object.FindObjectsOfType<PlayerSript>().First(p => p.photonView.IsMine));

    /// <summary>The cells of the client's own grid (own) or of its copy of the opponent's, by coordinates.</summary>
    public static FieldSyncScript Cell(Scene client, bool own, int x, int y) =>
        In(client, () => Program.Cells(own).First(c => c.NumberX == x && c.NumberY == y).GetComponent<FieldSyncScript>());

    public static (int x, int y)[] CellsAt(Scene client, int index) =>
        In(client, () => Program.Cells(true).Where(c => c.GetComponent<FieldSyncScript>().Index == index).Select(c => (c.NumberX, c.NumberY)).ToArray());
}
