// Host's part, standing in for the game's windows (the Unity player, not written): runs the clients'
// frames, turns typed lines into a player's clicks and button presses, and prints that client's
// screen as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Photon.Pun;
using UnityEngine;

public static class Program
{
    /// <summary>Each button's name and the PlayerSript method it calls.</summary>
    static readonly Dictionary<string, string> Buttons = new Dictionary<string, string>
    {
        ["random"] = "RandomShipGener",
        ["manual"] = "ManuelShipGener",
        ["ship1"] = "CreateShip1",
        ["ship2"] = "CreateShip2",
        ["ship3"] = "CreateShip3",
        ["ship4"] = "CreateShip4",
        ["fight"] = "StartWar",
        ["surrender"] = "ISurrende",
        ["leave"] = "leave",
    };

    const int FramesPerLine = 10;

    /// <summary>Starts a client for each nickname, then reads "nick [command]" lines.</summary>
    public static void Main(string[] nickNames)
    {
        Console.OutputEncoding = Encoding.UTF8;
        var game = new SceneBuilder();
        Dictionary<string, Scene> clients = nickNames.ToDictionary(nick => nick, game.AddClient);
        game.Frames(FramesPerLine);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || !clients.TryGetValue(words[0], out Scene scene))
            {
                Console.WriteLine("usage: <nick> [random|manual|ship1..ship4|rotate|click X Y|shoot X Y|fight|surrender|leave]");
                continue;
            }
            if (words.Length > 1)
            {
                Command(scene, words.Skip(1).ToArray());
            }
            game.Frames(FramesPerLine);
            Console.Write(Screen(scene));
        }
    }

    /// <summary>
    /// What the player does: presses a button (only while it is shown), right-clicks, or clicks a
    /// cell of its own grid (click) or of the opponent's (shoot).
    /// </summary>
    public static void Command(Scene scene, params string[] words) => scene.Run(() =>
    {
        PlayerSript player = Mine();
        if (Buttons.TryGetValue(words[0], out string method))
        {
            GameObject button = player?.interFace.transform.Find(words[0])?.gameObject;
            if (button != null && button.activeInHierarchy)
            {
                player.gameObject.SendMessage(method);
            }
        }
        else if (words[0] == "rotate")
        {
            scene.Press(1);
        }
        else if ((words[0] == "click" || words[0] == "shoot") && words.Length == 3)
        {
            Cells(words[0] == "click").FirstOrDefault(c => c.NumberX == int.Parse(words[1]) && c.NumberY == int.Parse(words[2]))?.gameObject.SendMessage("OnMouseUpAsButton");
        }
        else
        {
            Console.WriteLine("unknown command: " + string.Join(" ", words));
        }
    });

    /// <summary>The running client's own player.</summary>
    static PlayerSript Mine() => UnityEngine.Object.FindObjectsOfType<PlayerSript>().FirstOrDefault(p => p.photonView.IsMine);

    /// <summary>The running client's own cells, or the copies of the opponent's.</summary>
    public static IEnumerable<ClickOnField> Cells(bool own) => UnityEngine.Object.FindObjectsOfType<ClickOnField>().Where(c => c.GetComponent<PhotonView>().IsMine == own);

    /// <summary>Both grids as the client sees them, a character a cell from its sprite, then the texts and what is shown.</summary>
    public static string Screen(Scene scene)
    {
        var text = new StringBuilder();
        scene.Run(() =>
        {
            PlayerSript player = Mine();
            if (player == null)
            {
                text.AppendLine($"== {PhotonNetwork.NickName}: not in the room");
                return;
            }
            text.AppendLine($"== {PhotonNetwork.NickName}: {player.label.text} | score {player.scoreText.text}");
            char[,] own = Grid(true), opponent = Grid(false);
            text.AppendLine("  own           opponent");
            text.AppendLine("  0123456789    0123456789");
            for (int y = 0; y < 10; y++)
            {
                text.Append(y).Append(' ');
                for (int x = 0; x < 10; x++) text.Append(own[x, y]);
                text.Append("  ").Append(y).Append(' ');
                for (int x = 0; x < 10; x++) text.Append(opponent[x, y]);
                text.AppendLine();
            }
            text.AppendLine("shown: " + string.Join(" ", player.interFace.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name)));
        });
        return text.ToString();
    }

    static char[,] Grid(bool own)
    {
        var grid = new char[10, 10];
        for (int i = 0; i < grid.Length; i++) grid[i % 10, i / 10] = ' ';
        foreach (ClickOnField cell in Cells(own))
        {
            Sprite sprite = cell.GetComponent<SpriteRenderer>().sprite;
            grid[cell.NumberX, cell.NumberY] = sprite == null ? ' ' : sprite.name[0];
        }
        return grid;
    }
}
