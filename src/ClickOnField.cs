/*
 * Handles clicks on one board cell and shots aimed at it, in a two-player ship-shooting game
 * synchronized with Photon. During setup, a click on one of your own cells goes to the ship being
 * placed. During battle, a click on an opponent's cell records the target in the local shotSync
 * and hands over the turn. Each frame, every cell on the defender's own board polls the opponent's
 * shotSync for a pending shot at its coordinates. The matching cell resolves the shot through
 * CreateField.Shoot, updates the struck ship in PlayerSript.Armada and, if the ship sinks, marks
 * the cells around it.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

public class ClickOnField : MonoBehaviour
{

    /// <summary>
    /// The board object holding CreateField that spawned this cell, assigned in
    /// CreateField.CreateFields; where it was never assigned, the null checks below skip all click
    /// and shot handling.
    /// </summary>
    public GameObject WhoIsParent;
    /// <summary>
    /// Column and row of the cell in the 10x10 grid, 0 to 9; FieldSyncScript also sends them over
    /// the network so remote copies of the cell know their position.
    /// </summary>
    public int NumberX;
    public int NumberY;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Any NullReferenceException raised while components or sync objects are not yet in place
        // is caught, so the whole check is skipped for that frame.
        try
        {
            // Only cells owned by the local player handle incoming shots. The opponent fires at
            // our board, and the result written into our own cells reaches the opponent through
            // FieldSyncScript serialization.
            if (GetComponent<FieldSyncScript>().photonView.Owner.NickName != PhotonNetwork.NickName)
            {
                return;
            }
            if (WhoIsParent != null) {
                // Every cell polls estProbitie on the opponent's shotSync as a pending-shot flag,
                // and only the cell whose coordinates match acts on it.
                if (WhoIsParent.GetComponentInParent<PlayerSript>().oppSync.GetComponent<shotSync>().estProbitie) {

                    Debug.Log("target locked" + NumberX + ", " + NumberY);
                    // Example: a pending shot at (3,7) passes this test only in the cell with
                    // NumberX 3 and NumberY 7. That cell clears the flag, so the shot is handled a
                    // single time.
                    if (WhoIsParent.GetComponentInParent<PlayerSript>().oppSync.GetComponent<shotSync>().NumberX == NumberX && WhoIsParent.GetComponentInParent<PlayerSript>().oppSync.GetComponent<shotSync>().NumberY == NumberY)
                    {
                        WhoIsParent.GetComponentInParent<PlayerSript>().oppSync.GetComponent<shotSync>().estProbitie = false; //естественно если мы тут остановились выстрела нет
                        if (WhoIsParent.GetComponentInParent<PlayerSript>().fight) { // мы стреляем!
                            Debug.Log("kill confipmed: " + NumberX + ", " + NumberY);
                            if (WhoIsParent.GetComponent<CreateField>().Shoot(NumberX, NumberY)) { //есть попадание нужно посчитать хп корабля если оно = 0 то определяем какой попал делаемостальное
                                // Placeholder values that the search below replaces when a ship
                                // segment matches this cell.
                                PlayerSript.Ship ship;
                                ship.hit_points = 0;
                                ship.type = 50;
                                ship.place = null;

                                int hitShipIndex = 50;
                                bool found = false;
                                // Linear search of Armada. A ship of a given type fills that many
                                // entries of place, so j runs up to type. The ship that matches
                                // loses one hit point.
                                for (int i = 0; i < WhoIsParent.GetComponentInParent<PlayerSript>().Armada.Count; i++)
                                {
                                    for (int j = 0; j < WhoIsParent.GetComponentInParent<PlayerSript>().Armada[i].type; j++)
                                    {
                                        if (WhoIsParent.GetComponentInParent<PlayerSript>().Armada[i].place[j].coord_x == NumberX && WhoIsParent.GetComponentInParent<PlayerSript>().Armada[i].place[j].coord_y == NumberY)
                                        {
                                            // Ship is a struct, so Armada[i] gives a copy. The
                                            // copy is changed and written back; without the
                                            // write-back the decrement would be lost.
                                            ship = WhoIsParent.GetComponentInParent<PlayerSript>().Armada[i];
                                            ship.hit_points--;
                                            WhoIsParent.GetComponentInParent<PlayerSript>().Armada[i] = ship;
                                            found = true;
                                            hitShipIndex = i;
                                            break;
                                        }
                                    }
                                    // The break above leaves only the inner loop; the found flag
                                    // stops the outer loop as well.
                                    if (found)
                                    {
                                        break;
                                    }
                                }
                                // At zero hit points the ship is sunk: its size count drops, and
                                // every neighbour of each of its segments is marked.
                                if (WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].hit_points == 0)
                                {
                                    // ship_counts is indexed by size minus one, so a type 3 ship
                                    // decrements ship_counts[2]. When every entry reaches zero
                                    // during battle, PlayerSript.Update calls YouLost.
                                    WhoIsParent.GetComponentInParent<PlayerSript>().ship_counts[WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].type - 1]--;
                                    for (int j = 0; j < WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].type; j++)
                                    {
                                        // Nine candidates: the eight neighbours of the segment
                                        // plus the segment itself at entry 4. The segment was
                                        // already hit, so it no longer has Index 1 and the check
                                        // below leaves it unchanged.
                                        int[] Xs = new int[9];
                                        int[] Ys = new int[9];
                                        Xs[0] = WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].place[j].coord_x + 1; Ys[0] = WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].place[j].coord_y + 1;
                                        Xs[1] = WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].place[j].coord_x; Ys[1] = WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].place[j].coord_y + 1;
                                        Xs[2] = WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].place[j].coord_x - 1; Ys[2] = WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].place[j].coord_y + 1;
                                        Xs[3] = WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].place[j].coord_x + 1; Ys[3] = WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].place[j].coord_y;
                                        Xs[4] = WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].place[j].coord_x; Ys[4] = WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].place[j].coord_y;
                                        Xs[5] = WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].place[j].coord_x - 1; Ys[5] = WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].place[j].coord_y;
                                        Xs[6] = WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].place[j].coord_x + 1; Ys[6] = WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].place[j].coord_y - 1;
                                        Xs[7] = WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].place[j].coord_x; Ys[7] = WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].place[j].coord_y - 1;
                                        Xs[8] = WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].place[j].coord_x - 1; Ys[8] = WhoIsParent.GetComponentInParent<PlayerSript>().Armada[hitShipIndex].place[j].coord_y - 1;

                                        //помечаем вокруг
                                        for (int i = 0; i < Xs.Length; i++)
                                        {
                                            Debug.Log(i);
                                            // Neighbours off the 10x10 board are skipped. For a
                                            // segment at (0,3), the three candidates with x = -1
                                            // are dropped and six remain.
                                            if (Xs[i] > -1 && Ys[i] > -1 && Xs[i] < 10 && Ys[i] < 10)
                                            {
                                                int PointX = Xs[i];
                                                int PointY = Ys[i];

                                                // Only untouched cells (Index 1) become 2, the value
                                                // Shoot gives a miss; cells already hit or missed
                                                // keep their state. The board used is the
                                                // CreateField on this player's StartPoint.
                                                if (WhoIsParent.GetComponentInParent<PlayerSript>().StartPoint.GetComponent<CreateField>().Field[PointX, PointY].GetComponent<FieldSyncScript>().Index == 1)
                                                {
                                                    WhoIsParent.GetComponentInParent<PlayerSript>().StartPoint.GetComponent<CreateField>().Field[PointX, PointY].GetComponent<FieldSyncScript>().Index = 2;
                                                }
                                            }
                                        }


                                    }


                                }
                                // GameObject.Find looks up the object named after the local
                                // nickname, a name PlayerSript.Start gives to mySync. plusSotochka
                                // is called while mypopal is true, and the flag is cleared right
                                // after.
                                GameObject.Find(PhotonNetwork.NickName).GetComponentInParent<PlayerSript>().mySync.GetComponent<shotSync>().mypopal = true;
                                GameObject.Find(PhotonNetwork.NickName).GetComponentInParent<PlayerSript>().mySync.GetComponent<shotSync>().plusSotochka();
                                GameObject.Find(PhotonNetwork.NickName).GetComponentInParent<PlayerSript>().mySync.GetComponent<shotSync>().mypopal = false;

                            }
                            // Once an incoming shot is resolved, the defender takes the turn. The
                            // shooter gave up its own my_turn when it fired, so the turns
                            // alternate.
                            WhoIsParent.GetComponentInParent<PlayerSript>().my_turn = true; //отправляем ход даже если попали
                            WhoIsParent.GetComponentInParent<PlayerSript>().label.text = "Ваш ход";
                        }
                    }
                }
            }
        }
        catch (System.NullReferenceException)
        { }
    }

    //ОСНОЙНОЙ КЛИК
    private void OnMouseUpAsButton()
    {
        try
        {
            // Clicks on your own board count only during setup (fight false), and only when the
            // board belongs to the local player.
            if (GetComponent<FieldSyncScript>().photonView.Owner.NickName == PhotonNetwork.NickName)
            {
                if (WhoIsParent != null)
                {
                    if (!WhoIsParent.GetComponentInParent<PlayerSript>().fight)
                    {
                        if (WhoIsParent.GetComponentInParent<PlayerSript>().player.name != PhotonNetwork.NickName)
                        {
                            return;
                        }
                        // WhoDidClick receives this cell's coordinates for the ship currently
                        // being placed.
                        WhoIsParent.GetComponentInParent<PlayerSript>().ship.GetComponent<ShipCreateScript>().WhoDidClick(NumberX, NumberY);
                    }
                }
            }
            else
            {
                // A click on the opponent's board fires only while both players are in battle and
                // it is the local player's turn.
                if (GameObject.Find(PhotonNetwork.NickName).GetComponentInParent<PlayerSript>().fight &&
                    GameObject.Find(PhotonNetwork.NickName).GetComponentInParent<PlayerSript>().oppSync.GetComponent<shotSync>().fight &&
                    GameObject.Find(PhotonNetwork.NickName).GetComponentInParent<PlayerSript>().my_turn)
                {
                    // The target is published through myestProbitie and myNumberX/Y around the Da
                    // call. Afterwards the flag is reset and my_turn cleared, so further clicks
                    // are refused until an opponent's shot is resolved on our board.
                    GameObject.Find(PhotonNetwork.NickName).GetComponentInParent<PlayerSript>().mySync.GetComponent<shotSync>().myestProbitie = true;

                    GameObject.Find(PhotonNetwork.NickName).GetComponentInParent<PlayerSript>().mySync.GetComponent<shotSync>().myNumberX = NumberX;
                    GameObject.Find(PhotonNetwork.NickName).GetComponentInParent<PlayerSript>().mySync.GetComponent<shotSync>().myNumberY = NumberY;
                    GameObject.Find(PhotonNetwork.NickName).GetComponentInParent<PlayerSript>().mySync.GetComponent<shotSync>().Da(); //сообщаем синхроскрипту что пора стрелять
                    GameObject.Find(PhotonNetwork.NickName).GetComponentInParent<PlayerSript>().mySync.GetComponent<shotSync>().myestProbitie = false;
                    GameObject.Find(PhotonNetwork.NickName).GetComponentInParent<PlayerSript>().my_turn = false;
                    GameObject.Find(PhotonNetwork.NickName).GetComponentInParent<PlayerSript>().label.text = "Ход противника";
                }
            }
         }
        catch (System.NullReferenceException)
        { }

    }
}
