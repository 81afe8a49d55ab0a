/*
 * Runs one player's side of the match: fleet setup, battle start with the opponent's sync object,
 * turn labels, win and loss handling, and reporting the score before leaving the room. Most
 * methods return early unless the player object carries the local nickname, so each client drives
 * only its own side. Per-size ship counts gate placement, readiness and defeat. Update polls these
 * counts every frame and starts the battle once both sync objects report fighting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon.Realtime;
using Photon.Pun;
using Photon.Chat;

using System.Net;
using System.Net.Sockets;
using System.Text;
using System;

public class PlayerSript : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// Port of the server that leave reports the score to. The host comes from an environment
    /// variable when it is set, otherwise from the built-in default.
    /// </summary>
    private const int port = 8005;
    private const string address = "203.0.113.10";
    IPEndPoint ipPoint;
    Socket socket;

    public GameObject player;
    [SerializeField] PhotonView photonView;
    public GameObject interFace;
    public GameObject StartPoint;
    public GameObject mySync;
    public GameObject oppSync;
    public Text label;
    public Text scoreText;
    public bool my_turn;
    public string opp;
    public playerControlScript control;
    public GameObject leaveButton;

    public GameObject YouLoseText;
    public GameObject YouWinText;
    public GameObject panel;


    public GameObject ship;

    //flags
    public int[] ship_counts = new int[4];
    public bool fight;
    public bool ready_to_fight;
    private bool you_lost;
    private bool you_win;
    /// <summary>
    /// Cleared when the battle starts, so WarStartSync runs once.
    /// </summary>
    private bool warStartPending = true;

    public int score;
    private int delta_time;
    /// <summary>
    /// Number of frames a win or loss message stays visible before Update hides it.
    /// </summary>
    private int time = 100;

    public List<Ship> Armada = new List<Ship>();


    public Time game_time;

    //ships button
    public GameObject eShining;
    public GameObject ButtonFour;
    public GameObject ButtonThree;
    public GameObject ButtonTow;
    public GameObject ButtonOne;
    public GameObject StartBattle;
    public GameObject Surrende;
    public GameObject RandomShip;
    public GameObject ManuelShip;

    

    /// <summary>
    /// One ship: type is both its size class and the number of place entries it uses; hit_points is
    /// decremented per hit, and the ship sinks at zero.
    /// </summary>
    public struct Ship
    {
        public int type;
        public int hit_points;
        public ShipCreateScript.TestCoord[] place;
    }

    // Start is called before the first frame update
    void Start()
    {

        if (player.name != PhotonNetwork.NickName)
        {
            return;
        }

        // Naming mySync after the nickname lets ClickOnField find the local sync object with
        // GameObject.Find.
        mySync.name = PhotonNetwork.NickName;
        control = GetComponentInParent<playerControlScript>();

        interFace.SetActive(true);

        for (int i = 0; i < 4; i++)
        {
            ship_counts[i] = 0;
        }
    }

    // Update is called once per frame
    void Update()
    {

        if (player.name != PhotonNetwork.NickName)
        {
            return;
        }

        // ship_counts holds ships per size, index = size − 1. The full fleet is 4, 3, 2 and 1
        // ships of sizes 1 to 4. Each size button hides once its quota is reached, and the counts
        // fall again as ships sink.
        if (ship_counts[0] == 4)
        {
            ButtonOne.gameObject.SetActive(false);
        }
        if (ship_counts[1] == 3)
        {
            ButtonTow.gameObject.SetActive(false);
        }
        if (ship_counts[2] == 2)
        {
            ButtonThree.gameObject.SetActive(false);
        }
        if (ship_counts[3] == 1)
        {
            ButtonFour.gameObject.SetActive(false);
        }

        if (ship_counts[0] == 4 && ship_counts[1] == 3 && ship_counts[2] == 2 && ship_counts[3] == 1)
        {//если флот собран то можно бить!
            ready_to_fight = true;
        }

        //определяем поражение
        if (fight && ship_counts[0] == 0 && ship_counts[1] == 0 && ship_counts[2] == 0 && ship_counts[3] == 0)
        { //если мы бпли и победил опонент то мы проиграли
            // Zero ships of every size while fighting means the fleet is gone. YouLost clears
            // fight, so this fires once.
            YouLost();

           //выключится тексты и в случае выигрыша и в случае проигрыша не только тут,
           //у метода youlost тоже есть
        }
        if (you_lost)
        {
            // delta_time counts frames; once it passes time, the result text and panel close.
            delta_time++;
            if (delta_time > time)
            {
                YouLoseText.gameObject.SetActive(false);
                panel.gameObject.SetActive(false);
            }
        }
        if (you_win)
        {
            delta_time++;
            if (delta_time > time)
            {
                YouWinText.gameObject.SetActive(false);
                panel.gameObject.SetActive(false);
            }
        }

        //Бой у нас так что
        //если мы готовы к бою и опонент готов и мы бились давай отправлять!
        if (ready_to_fight && fight && oppSync.GetComponent<shotSync>().fight && warStartPending)
        {
            // Start requires a full local fleet, our own fight flag and the opponent's fight flag
            // read through oppSync; the pending flag is cleared first so this happens once.
            warStartPending = false;
            WarStartSync();
        }
        scoreText.text = Convert.ToString(score);
}

    public void RandomShipGener() //рандом
    {
        if (!control.gameStart)
        {
            return;
        }

        if (player.name != PhotonNetwork.NickName)
        {
            return;
        }
        Debug.Log("signal2");
        ManuelShip.gameObject.SetActive(false);
        // Board, counts and Armada are reset before EnterShipRandom, so random placement starts
        // from an empty fleet. The temporary placer is destroyed straight after.
        StartPoint.GetComponent<CreateField>().CLearField();
        ready_to_fight = false;
        leaveButton.SetActive(false);




        for (int i = 0; i < 4; i++)
        {
            ship_counts[i] = 0;
        }
        Armada.Clear();

        ship = Instantiate(eShining);
        ship.GetComponent<ShipCreateScript>().batya = player;
        Debug.Log("Shinig!");
        ship.GetComponent<ShipCreateScript>().EnterShipRandom();
        Destroy(ship.gameObject);
        Debug.Log("signal3");
    }

    public void ManuelShipGener()//не рандом
    {
        if (!control.gameStart)
        {
            return;
        }
        if (player.name != PhotonNetwork.NickName)
        {
            return;
        }
        leaveButton.SetActive(false);

        RandomShip.gameObject.SetActive(false);
        ManuelShip.gameObject.SetActive(false);
        //нужно высветисть кнопочки выбора!
        ButtonOne.gameObject.SetActive(true);
        ButtonTow.gameObject.SetActive(true);
        ButtonThree.gameObject.SetActive(true);
        ButtonFour.gameObject.SetActive(true);
    }

    public void StartWar()
    {
        if (player.name != PhotonNetwork.NickName)
        {
            return;
        }

        // Only a complete fleet can start. This marks our side as fighting through mySync; the
        // actual start then waits in Update for the opponent.
        if (ready_to_fight)
        {
            //сообщить нашему скрипту что пошла пора стрелять
            mySync.GetComponent<shotSync>().myfight = true;
            mySync.GetComponent<shotSync>().fightSync();
            StartBattle.gameObject.SetActive(false);
            RandomShip.gameObject.SetActive(false);
            label.text = "Ожидание начала боя...";
            fight = true;
        }
    }

    public void WarStartSync()
    {
        if (player.name != PhotonNetwork.NickName)
        {
            return;
        }

        if (ready_to_fight)
        {
            // The master client always moves first; the other side waits for an incoming shot.
            if (PhotonNetwork.IsMasterClient)
            {
                my_turn = true;
                label.text = "Ваш ход";
            }
            else
            {
                label.text = "Ход противника";
            }
        }
        // Result flags are reset whenever a battle starts.
        you_lost = false;
        you_win = false;
    }

    public void ISurrende()
    {
        YouLost();
    }

    /// <summary>
    /// The opponent leaving the room counts as a win for us, unless we have already lost.
    /// </summary>
    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        if (!you_lost)
        {
            YouWin();
        }
    }

    //опонент сдался или нам отправлен сигнал о поражении
    private void YouLost()
    {
        Debug.Log("The game is over. You lost");
        StartBattle.gameObject.SetActive(false);
        Surrende.gameObject.SetActive(false);
        RandomShip.gameObject.SetActive(false);
        ManuelShip.gameObject.SetActive(false);
        YouLoseText.gameObject.SetActive(true);


        panel.gameObject.SetActive(true);
        // Besides showing the result, this clears the board, flags, counts and Armada so a new
        // fleet can be set, and shows the leave button again.
        you_lost = true;
        StartPoint.GetComponent<CreateField>().CLearField();
        ready_to_fight = false;
        fight = false;
        for (int i = 0; i < 4; i++)
        {
            ship_counts[i] = 0;
        }
        Armada.Clear();
        leaveButton.SetActive(true);
    }

    //Победа!
    private void YouWin()
    {
        StartBattle.gameObject.SetActive(false);
        Surrende.gameObject.SetActive(false);
        RandomShip.gameObject.SetActive(false);
        ManuelShip.gameObject.SetActive(false);

        YouWinText.gameObject.SetActive(true);

        panel.gameObject.SetActive(true);
        you_win = true;
        StartPoint.GetComponent<CreateField>().CLearField();
        ready_to_fight = false;
        fight = false;
        for (int i = 0; i < 4; i++)
        {
            ship_counts[i] = 0;
        }
        Armada.Clear();
        leaveButton.SetActive(true);
    }

    public void leave()
    {
        // Sends UTF-16 text of the form nickname?score?s; player Ann with 30 points sends
        // Ann?30?s. The reply is read in 256-byte chunks while more data is available, then the
        // socket closes and the room is left. If Connect or Send throws, LeaveRoom is not reached.
        ipPoint = new IPEndPoint(IPAddress.Parse(Environment.GetEnvironmentVariable("SCORE_SERVER_ADDRESS") ?? address), port);

        socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        socket.Connect(ipPoint);

        string message = PhotonNetwork.NickName + "?" + Convert.ToString(score) + "?s";
        byte[] data = Encoding.Unicode.GetBytes(message);
        socket.Send(data);

        // получаем ответ
        data = new byte[256]; // буфер для ответа
        StringBuilder builder = new StringBuilder();
        int bytes = 0; // количество полученных байт

        do
        {
            bytes = socket.Receive(data, data.Length, 0);
            builder.Append(Encoding.Unicode.GetString(data, 0, bytes));
        }
        while (socket.Available > 0);

        // закрываем сокет
        socket.Shutdown(SocketShutdown.Both);
        socket.Close();

        PhotonNetwork.LeaveRoom(true);
    }

    public void CreateShip1()
    {
        if (player.name != PhotonNetwork.NickName)
        {
            return;
        }

        if (ship_counts[0] < 4)
        {
            // Only one preview ship exists at a time: any previous one is destroyed before a
            // size-1 placer spawns at the mouse position. The quota check matches the limit in
            // Update.
            if (ship != null)
            {
                Destroy(ship.gameObject);
            }
            ship = Instantiate(eShining, new Vector3(Input.mousePosition.x, Input.mousePosition.y, 834), transform.rotation);
            ship.GetComponent<ShipCreateScript>().batya = player;
            ship.GetComponent<ShipCreateScript>().shipType = 1;
        }
    }
    public void CreateShip2()
    {
        if (player.name != PhotonNetwork.NickName)
        {
            return;
        }


        // Same flow as CreateShip1 for size 2 with a cap of 3, also setting shining_index;
        // CreateShip3 and CreateShip4 follow it with caps 2 and 1.
        if (ship_counts[1] < 3)
        {
            if (ship != null)
            {
                Destroy(ship.gameObject);
            }
            ship = Instantiate(eShining, new Vector3(Input.mousePosition.x, Input.mousePosition.y, 834), transform.rotation);
            ship.GetComponent<ShipCreateScript>().shipType = 2;
            ship.GetComponent<ShipCreateScript>().batya = player;
            ship.GetComponent<ShipCreateScript>().shining_index = 4;
        }
    }
    public void CreateShip3()
    {
        if (player.name != PhotonNetwork.NickName)
        {
            return;
        }

        if (ship_counts[2] < 2)
        {
            if (ship != null)
            {
                Destroy(ship.gameObject);
            }
            ship = Instantiate(eShining, new Vector3(Input.mousePosition.x, Input.mousePosition.y, 834), transform.rotation);
            ship.GetComponent<ShipCreateScript>().shipType = 3;
            ship.GetComponent<ShipCreateScript>().batya = player;
            ship.GetComponent<ShipCreateScript>().shining_index = 8;

        }
    }
    public void CreateShip4()
    {
        if (player.name != PhotonNetwork.NickName)
        {
            return;
        }

        if (ship_counts[3] < 1)
        {
            if (ship != null)
            {
                Destroy(ship.gameObject);
            }
            ship = Instantiate(eShining, new Vector3(Input.mousePosition.x, Input.mousePosition.y, 834), transform.rotation);
            ship.GetComponent<ShipCreateScript>().shipType = 4;
            ship.GetComponent<ShipCreateScript>().batya = player;
            ship.GetComponent<ShipCreateScript>().shining_index = 12;
        }
    }
}
