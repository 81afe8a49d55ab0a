// Host's part, standing in for the game's Unity scene and prefabs (not written): builds in code
// what they would hold, with blank placeholder sprites, and runs the clients' frames.
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class SceneBuilder
{
    /// <summary>Each client's scene, in the order they were added.</summary>
    public readonly List<Scene> Clients = new List<Scene>();
    readonly GameObject playerPrefab;

    /// <summary>A fresh room, with the prefabs registered for PhotonNetwork.Instantiate.</summary>
    public SceneBuilder()
    {
        PhotonNetwork.Reset();
        // The cell sprites stand for states 0..5: 1 empty, 2 miss, 4 hit, 5 ship.
        GameObject field = new GameObject("Field");
        field.AddComponent<PhotonView>();
        field.AddComponent<SpriteRenderer>();
        field.AddComponent<FieldSyncScript>().Imeges = Sprites("?.o?X#");
        field.AddComponent<ClickOnField>();

        playerPrefab = new GameObject("Player");
        playerPrefab.AddComponent<PhotonView>();
        PlayerSript player = playerPrefab.AddComponent<PlayerSript>();
        player.player = playerPrefab;
        player.eShining = Shown("eShining", "abcdefghijklmnop");
        player.eShining.AddComponent<ShipCreateScript>();

        player.StartPoint = Child(playerPrefab, "StartPoint", true);
        CreateField board = player.StartPoint.AddComponent<CreateField>();
        board.eChar = Shown("Char", "ABCDEFGHIJ");
        board.eNumber = Shown("Number", "0123456789");
        board.eField = field;

        player.mySync = Child(playerPrefab, "Sync", true);
        player.mySync.AddComponent<PhotonView>();
        player.mySync.AddComponent<shotSync>();

        player.interFace = Child(playerPrefab, "Interface", false);
        player.label = Child(player.interFace, "label", true).AddComponent<Text>();
        player.scoreText = Child(player.interFace, "score", true).AddComponent<Text>();
        player.RandomShip = Child(player.interFace, "random", true);
        player.ManuelShip = Child(player.interFace, "manual", true);
        player.ButtonOne = Child(player.interFace, "ship1", false);
        player.ButtonTow = Child(player.interFace, "ship2", false);
        player.ButtonThree = Child(player.interFace, "ship3", false);
        player.ButtonFour = Child(player.interFace, "ship4", false);
        player.StartBattle = Child(player.interFace, "fight", true);
        player.Surrende = Child(player.interFace, "surrender", true);
        player.leaveButton = Child(player.interFace, "leave", true);
        player.panel = Child(player.interFace, "panel", false);
        player.YouWinText = Child(player.interFace, "win", false);
        player.YouLoseText = Child(player.interFace, "lose", false);

        PhotonNetwork.Prefabs[playerPrefab.name] = playerPrefab;
        PhotonNetwork.Prefabs[field.name] = field;
    }

    static Sprite[] Sprites(string names) => names.Select(c => new Sprite { name = c.ToString() }).ToArray();

    /// <summary>A prefab that shows one of these sprites by its StartScript's Index.</summary>
    static GameObject Shown(string name, string sprites)
    {
        GameObject shown = new GameObject(name);
        shown.AddComponent<SpriteRenderer>();
        shown.AddComponent<StartScript>().Imeges = Sprites(sprites);
        return shown;
    }

    static GameObject Child(GameObject parent, string name, bool active)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.SetActive(active);
        return child;
    }

    /// <summary>A client's scene: the main camera and the launcher that joins the room as this nickname.</summary>
    public Scene AddClient(string nickName)
    {
        Scene scene = new Scene();
        scene.Run(() =>
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            playerControlScript control = new GameObject("Launcher").AddComponent<playerControlScript>();
            control.nickName = nickName;
            control.playerPrefab = playerPrefab;
        });
        Clients.Add(scene);
        return scene;
    }

    /// <summary>Runs that many frames, each for every client in turn.</summary>
    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            foreach (Scene scene in Clients)
            {
                scene.Frame();
            }
        }
    }
}
