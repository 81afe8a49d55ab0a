/*
 * Drives ship placement on a 10 by 10 player grid, either by hand through a cursor-following
 * object or by random fill. Start caches the grid cells from the PlayerSript on batya, Update
 * moves this object under the mouse and turns it on right click, and WhoDidClick places the ship
 * at a clicked cell with the current heading. Placement goes through TestNewShipCoord, which
 * checks each cell with TestField, then marks the cells with Index 5, raises ship_counts and adds
 * a Ship to Armada. EnterShipRandom follows the same path through EnterShip with random cells
 * until the fleet is full.
 */
using System;
using UnityEngine;

public class ShipCreateScript : MonoBehaviour
{
    
    public GameObject batya;
    /// <summary>
    /// Holds the same array reference as CreateField.Field once Start runs, so EnterShipManuel
    /// writes to the very cells that TestField reads through batya.
    /// </summary>
    GameObject[,] Field = new GameObject[10, 10];
    /// <summary>
    /// Snapshot of each cell's Index taken once in Start; placements made later do not update it.
    /// </summary>
    int[,] indexes = new int[10, 10];


    Vector3 mousePos;
    /// <summary>
    /// Ship length from 1 to 4, also used as hit points and, minus one, as the ship_counts index.
    /// </summary>
    public int shipType;

    /// <summary>
    /// Current heading as a unit step; starts along +x, matching part_of_circle 0.
    /// </summary>
    int shipDirection_x = 1;
    int shipDirection_y = 0;

    /// <summary>
    /// Sprite frame for StartScript on this object; Update passes it on only while it is in 0 to
    /// 15, otherwise it passes frame 0.
    /// </summary>
    public int shining_index = 0;
    /// <summary>
    /// Quarter turns since the last full circle, 0 to 3 after ChangeDirection runs.
    /// </summary>
    public int part_of_circle = 0;

    /// <summary>
    /// One grid cell of a ship, stored in PlayerSript.Ship.place.
    /// </summary>
    public struct TestCoord
    {
        public int coord_x;
        public int coord_y;
    }


    void Start()
    {
        // Must run before any manual placement, because EnterShipManuel writes through this cached
        // array.
        Field = batya.GetComponent < PlayerSript>().StartPoint.GetComponent<CreateField>().Field;
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                indexes[j, i] = Field[j, i].GetComponent<FieldSyncScript>().Index;
            }
        }

    }

    void Update()
    {
        // The z value is the distance from the camera, so the object follows the cursor on a plane
        // 834 units in front of it.
        mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 834);
        transform.position = Camera.main.ScreenToWorldPoint(mousePos);

        if (Input.GetMouseButtonDown(1) == true)
        {
            part_of_circle += 1;
            ChangeDirection();
        }

        if (shining_index > -1 && shining_index < 16)
        {
            GetComponent<StartScript>().Index = shining_index;
        }
        else
        {
            GetComponent<StartScript>().Index = 0;
        }
    }

    /// <summary>
    /// Turns the heading a quarter turn per right click: 0 gives +x, 1 gives +y, 2 gives -x, 3
    /// gives -y. shining_index rises by one on turns 1 to 3 and drops by 3 when the counter wraps,
    /// so starting from 0 it runs 0, 1, 2, 3, 0, one sprite per heading.
    /// </summary>
    void ChangeDirection()
    {
        // The wrap happens before the switch so that a fourth click lands in case 0 and undoes the
        // three increments.
        if (part_of_circle == 4)
        {
            part_of_circle = 0;
            shining_index -= 3;
        }

        switch (part_of_circle)
        {
            case 0:
                shipDirection_x = 1;
                shipDirection_y = 0;
                break;

            case 1:
                shipDirection_x = 0;
                shipDirection_y = 1;
                shining_index += 1;
                break;

            case 2:
                shipDirection_x = -1;
                shipDirection_y = 0;
                shining_index += 1;
                break;

            case 3:
                shipDirection_x = 0;
                shipDirection_y = -1;
                shining_index += 1;
                break;

        }
    }

    /// <summary>
    /// A cell is usable only if it is on the board and every on-board cell of the 3 by 3 block
    /// around it, itself included, has Index 1, so ships can neither overlap nor touch, even
    /// diagonally. For example, at (0,0) only (0,0), (1,0), (0,1) and (1,1) are checked, and the
    /// off-board neighbours are skipped.
    /// </summary>
    bool TestField(int X, int Y)      //Проверка, можно ли установить корабль
    {
        Debug.Log("TestField start");
        if (X > -1 && Y > -1 && X < 10 && Y < 10)       //Если вообще координата в поле
        {
            Debug.Log("Coordinate is avalibele");
            // Offsets are in row order: y+1, then y, then y-1, each with x+1, x and x-1.
            int[] p_x = new int[9];                     //Сюда пойдут координаты вокруг
            int[] p_y = new int[9];

            p_x[0] = X + 1;
            p_x[1] = X + 0;
            p_x[2] = X - 1;
            p_y[0] = Y + 1;
            p_y[1] = Y + 1;
            p_y[2] = Y + 1;

            p_x[3] = X + 1;
            p_x[4] = X + 0;
            p_x[5] = X - 1;
            p_y[3] = Y + 0;
            p_y[4] = Y + 0;
            p_y[5] = Y + 0;

            p_x[6] = X + 1;
            p_x[7] = X + 0;
            p_x[8] = X - 1;
            p_y[6] = Y - 1;
            p_y[7] = Y - 1;
            p_y[8] = Y - 1;
            Debug.Log("Coordinate around is remembered");
            for (int i = 0; i < 9; i++)
            {
                
                Debug.Log(i);
                if (p_x[i] > -1 && p_y[i] > -1 && p_x[i] < 10 && p_y[i] < 10)           //Если координаты вокруг в поле
                {
                    int x = p_x[i];
                    int y = p_y[i];
                    Debug.Log("Coordinate around is avalievle: " + p_x[i] + ", " + p_y[i]);
                    // Reads the live grid, so cells marked 5 by earlier placements block this one.
                    if (batya.GetComponent < PlayerSript >().StartPoint.GetComponent<CreateField>().Field[x, y].GetComponent<FieldSyncScript>().Index != 1)       //Если там что-то есть, значит поле занято
                    {
                        Debug.Log("Field is ocuppated");
                        return false;
                    }
                    else
                    {
                        Debug.Log("Field is free");
                    }

                }
            }
            Debug.Log("Field is avalieble");
            return true;
        }
        Debug.Log("Field is not avalieble");
        return false;
    }

    /// <summary>
    /// Walks ShipType cells from (x, y), one step of (x_direction, y_direction) at a time, and
    /// returns them all, or null at the first cell TestField rejects. Example: length 3 heading +x
    /// from x = 8 tests 8 and 9, then 10 fails the bounds check, so the result is null.
    /// </summary>
    TestCoord[] TestNewShipCoord(int ShipType, int x_direction, int y_direction, int x, int y)      //проверка координаты корабля
    {
        
        var coords = new TestCoord[ShipType];
        for (int i = 0; i < ShipType; i++)
        {
            if (TestField(x, y))            //Если устанавливать корабль по этой оси и туда можно, то добавим эти координаты в список для проверки и двигаемся дальше
            {
                coords[i].coord_x = x;
                coords[i].coord_y = y;
                Debug.Log("Coordinate checked: " + x + ", " + y);
            }
            else
            {
                return null;                    //Если тут не можно, то пути отсюда нет.
            }
            x = x + x_direction;
            y = y + y_direction;
            Debug.Log("Next coordinate to checked: " + x + ", " + y);
        
        }
        return coords;
    }

    /// <summary>
    /// direction 0 tries +y and then -y, and any other value tries +x and then -x, keeping the
    /// first run that fits. The start cell is tested here first so that a blocked start returns
    /// null without either walk.
    /// </summary>
    TestCoord[] TestNewShipDiretion(int ShipType, int direction, int x, int y )
    {
        Debug.Log("Start creating direction");
        TestCoord[] test;
        Debug.Log("Start creating direction continue");

        if (TestField(x, y))        //Если корабль можно поставить на эту клетку
        {
            Debug.Log("checked coordinate");
            if (direction == 0)
            {
                Debug.Log("its vertical up");
                test = TestNewShipCoord(ShipType, 0, 1, x, y);      //То подготовим для проверки координаты вертикальная вверх
                if (test == null)
                {
                    Debug.Log("no, its vertical down");
                    test = TestNewShipCoord(ShipType, 0, -1, x, y);         //Или вертикаль вниз
                }
            }
            else
            {
                Debug.Log("its vertical horisontal right");
                test = TestNewShipCoord(ShipType, 1, 0, x, y);  //Подготовим для прверки координаты горизонтально вправо
                if (test == null)
                {
                    Debug.Log("no, its vertical horisontal left");
                    test = TestNewShipCoord(ShipType, -1, 0, x, y);     //Или горизонталью в левую сторону
                }
            }
            return test;
        }
        else { return null; }           //Если сюда не пускают, то и туда пути нет
    }
    /// <summary>
    /// Random-fill placement; a null from TestNewShipDiretion leaves the grid and the counts
    /// untouched and returns false.
    /// </summary>
    bool EnterShip(int ShipType, int direction, int x, int y)
    {
        Debug.Log("Start creating1");
        var test = TestNewShipDiretion(ShipType, direction, x, y);            //ПРоверка, можно ли тут поставить корабль
        Debug.Log("Start creating");
        if (test != null)
        {
            Debug.Log("ship not null");
            
            int i = 0;
            // EnterShipRandom reads this count right after a true return to decide when a ship
            // type has its quota.
            batya.GetComponent<PlayerSript>().ship_counts[ShipType - 1] += 1;

            PlayerSript.Ship ship = new PlayerSript.Ship();
            ship.type = ShipType;                                  //Первый параметр - тип корабля, по нему и понимаем,
            ship.hit_points = ShipType;                            //сколько жизней этот корабль. ИДА: 4, линкор: 3, крейсер: 2, эсминец: 1
            ship.place = new TestCoord[ShipType];      //Устанавливаем его местоположение по проверенным координатам, создаём их место в структуре!
            foreach (var testedCoords in test)          //Для каждой клетки из возможных
            {
                Debug.Log("New ship coord: " + testedCoords.coord_x + ", " + testedCoords.coord_y);
                // Marking 5 makes these cells and their neighbours fail TestField for later ships,
                // which keeps a one-cell gap between ships.
                batya.GetComponent<PlayerSript>().StartPoint.GetComponent<CreateField>().Field[testedCoords.coord_x, testedCoords.coord_y].GetComponent<FieldSyncScript>().Index = 5;         //Тык, и вместо синих клеток мы получаем корабль
                Debug.Log("I draw");
                ship.place[i] = testedCoords;          //и все новые координаты записываем в структуру
                Debug.Log("Coordinate added");
                i++;                    //Переходим к новой клетке
                Debug.Log("Time to next coordinate");
            }
            batya.GetComponent<PlayerSript>().Armada.Add(ship);    //А теперь эту инфу о корабле добавляем во флотилию
            return true;
        }
        Debug.Log("Nope");
        return false;
    }

    /// <summary>
    /// Same steps as EnterShip, but with the fixed heading from the cursor and no fallback to the
    /// opposite side; writes through the cached Field.
    /// </summary>
    bool EnterShipManuel(int ShipType, int direction_x, int direction_y, int x, int y)
    {
        var test = TestNewShipCoord(ShipType, direction_x, direction_y, x, y);
        if (test != null)
        {
            int i = 0;
            batya.GetComponent<PlayerSript>().ship_counts[ShipType - 1] += 1;

            PlayerSript.Ship ship = new PlayerSript.Ship();
            ship.type = ShipType;
            ship.hit_points = ShipType;
            ship.place = new TestCoord[ShipType];
            foreach (var testedCoords in test)
            {
                Debug.Log("New ship coord: " + testedCoords.coord_x + ", " + testedCoords.coord_y);
                Field[testedCoords.coord_x, testedCoords.coord_y].GetComponent<FieldSyncScript>().Index = 5;
                Debug.Log("I draw");
                ship.place[i] = testedCoords;
                Debug.Log("Coordinate added");
                i++;
                Debug.Log("Time to next coordinate");
            }
            batya.GetComponent<PlayerSript>().Armada.Add(ship);
            return true;
        }
        Debug.Log("ship null ");
        return false;
    }

    /// <summary>
    /// Fills the fleet from the longest ship down: type 4 until ship_counts holds 5 - 4 = 1, then
    /// type 3 until 2, type 2 until 3 and type 1 until 4, after which ready_to_fight is set. Random
    /// cells that fail are simply retried.
    /// </summary>
    public void EnterShipRandom()
    {
        int ShipType = 4;
        Debug.Log("Selected Ship");
            try
            {
            Debug.Log(batya.GetComponent<PlayerSript>().ready_to_fight);
                // The loop exits only once ready_to_fight is true.
                while (!batya.GetComponent<PlayerSript>().ready_to_fight)
                {
                    // The integer overload of Range excludes the upper bound, so x and y fall in 0
                    // to 9 and direction is 0 or 1.
                    int x = UnityEngine.Random.Range(0, 10);
                    int y = UnityEngine.Random.Range(0, 10);
                    int direction = UnityEngine.Random.Range(0, 2);
                    Debug.Log("Coordiante: " + x + ", " + y + ", " + direction);
                    if (EnterShip(ShipType, direction, x, y))
                    {
                        Debug.Log("Added ");
                        if (batya.GetComponent<PlayerSript>().ship_counts[ShipType - 1] == (5 - ShipType))
                        {
                            ShipType--;
                            if (ShipType == 0)
                            {
                                batya.GetComponent<PlayerSript>().ready_to_fight = true;
                            }
                        }
                    }
                }
            }
            catch (System.NullReferenceException)
            {
            }
        
    }

    /// <summary>
    /// Called with a clicked grid cell; on success the cursor object is destroyed, ending manual
    /// placement of this ship, and on failure it stays for another try.
    /// </summary>
    public void WhoDidClick(int X, int Y)
    {
        if (EnterShipManuel(shipType, shipDirection_x, shipDirection_y, X, Y))
        {
            Destroy(gameObject);
        }
    }
}
