using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using System;

/// <summary>
/// Index picks the cell sprite. The writing side sends it through Photon serialization and the
/// other side reads it.
/// </summary>
public class StartScript : MonoBehaviourPun, IPunObservable
{
    public Sprite[] Imeges;
    [PunRPC]
    public int Index;

    [PunRPC]
    public void ChangeImages()
    {
        // An Index past the end of Imeges keeps the current sprite.
        if (Index < Imeges.Length)
        {
            GetComponent<SpriteRenderer>().sprite = Imeges[Index];      //Индекс указывает, как будет выглядеть клетка
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(Index);
        }
        else
        {
            Index = (int)stream.ReceiveNext();
        }
        Debug.Log(info);
    }

    // Start is called before the first frame update
    void Start()
    {
        ChangeImages();
    }

    // Update is called once per frame
    void Update()
    {
        // Applied every frame so that an Index received over the network shows up.
        ChangeImages();
    }
}
