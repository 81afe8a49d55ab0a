using UnityEngine;
using Photon.Pun;

/// <summary>
/// A player's shot channel, on the player's Sync object. The my* fields are what this client sets
/// on its own sync object; the plain fields are what the opponent's copy of it receives.
/// </summary>
public class shotSync : MonoBehaviourPun
{
    public bool myestProbitie;
    public int myNumberX;
    public int myNumberY;
    public bool myfight;
    public bool mypopal;

    public bool estProbitie;
    public int NumberX;
    public int NumberY;
    public bool fight;
    public bool popal;

    /// <summary>
    /// Sends the shot, as the my* fields hold it at the call, to the opponent's copy.
    /// </summary>
    public void Da()
    {
        photonView.RPC("GetShot", RpcTarget.Others, myestProbitie, myNumberX, myNumberY);
    }

    [PunRPC]
    void GetShot(bool shot, int x, int y)
    {
        estProbitie = shot;
        NumberX = x;
        NumberY = y;
    }

    /// <summary>
    /// Tells the opponent's copy whether this side is ready for battle.
    /// </summary>
    public void fightSync()
    {
        photonView.RPC("GetFight", RpcTarget.Others, myfight);
    }

    [PunRPC]
    void GetFight(bool ready)
    {
        fight = ready;
    }

    /// <summary>
    /// Tells the shooter whether its shot hit; a hit adds 100 to the shooter's score.
    /// </summary>
    public void plusSotochka()
    {
        photonView.RPC("GetHit", RpcTarget.Others, mypopal);
    }

    [PunRPC]
    void GetHit(bool hit)
    {
        popal = hit;
        if (hit)
        {
            GameObject.Find(PhotonNetwork.NickName).GetComponentInParent<PlayerSript>().score += 100;
        }
    }
}
