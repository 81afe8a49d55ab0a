using UnityEngine;
using Photon.Pun;

/// <summary>
/// The start, on the scene's launcher object: connects with the nickname, joins or creates the
/// room and instantiates this client's player as its child; once the opponent's player is in the
/// scene, hands our player the opponent's sync object and starts the game.
/// </summary>
public class playerControlScript : MonoBehaviourPunCallbacks
{
    public string nickName;
    public GameObject playerPrefab;
    public bool gameStart;

    private PlayerSript myPlayer;

    void Start()
    {
        PhotonNetwork.NickName = nickName;
        PhotonNetwork.ConnectUsingSettings();
    }

    public override void OnConnectedToMaster()
    {
        PhotonNetwork.JoinRandomOrCreateRoom();
    }

    public override void OnJoinedRoom()
    {
        GameObject player = PhotonNetwork.Instantiate(playerPrefab.name, transform.position, Quaternion.identity);
        player.name = PhotonNetwork.NickName;
        player.transform.SetParent(transform);
        myPlayer = player.GetComponent<PlayerSript>();
    }

    void Update()
    {
        if (gameStart || myPlayer == null)
        {
            return;
        }
        foreach (PlayerSript other in FindObjectsOfType<PlayerSript>())
        {
            if (!other.photonView.IsMine)
            {
                myPlayer.oppSync = other.mySync;
                gameStart = true;
            }
        }
    }
}
