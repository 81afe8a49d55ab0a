/*
 * Keeps a cell's state number in step between clients and redraws the matching sprite every frame,
 * showing the owner's ship cells (state 5) to the opponent as state 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Realtime;
using Photon.Pun;
using Photon.Chat;



public class FieldSyncScript : MonoBehaviourPun, IPunObservable
{
    public Sprite[] Imeges;

    [PunRPC]
    public int Index; //состояние

    [PunRPC]
    public void ChangeImages()
    {
        if (photonView.Owner.NickName == PhotonNetwork.NickName)
        {
            if (Index < Imeges.Length)
            {
                GetComponent<SpriteRenderer>().sprite = Imeges[Index]; //Да мутим
            }
        }
        else
        {
            // On either client, an Index at or beyond the sprite array length leaves the current
            // sprite unchanged.
            if (Index < Imeges.Length)
            {
                if (Index != 5) //пать чтобы у противника не было видно корабля
                {
                    GetComponent<SpriteRenderer>().sprite = Imeges[Index]; //Да мутим
                }
                else
                {
                    GetComponent<SpriteRenderer>().sprite = Imeges[1]; //нет - нет
                }
            }

        }
    }


    /// <summary>
    /// The owner writes Index and the coordinates, and remote copies read them in the same order.
    /// The SendNext and ReceiveNext sequences must stay matched.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(Index);
            stream.SendNext(GetComponent<ClickOnField>().NumberX);
            stream.SendNext(GetComponent<ClickOnField>().NumberY);
        }
        else
        {
            Index = (int)stream.ReceiveNext();
            GetComponent<ClickOnField>().NumberX = (int)stream.ReceiveNext();
            GetComponent<ClickOnField>().NumberY = (int)stream.ReceiveNext();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
        ChangeImages();
    }

    // Update is called once per frame
    void Update()
    {
        ChangeImages();
    }
}
