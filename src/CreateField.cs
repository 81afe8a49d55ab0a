/*
 * Builds one player's 10x10 board: row and column labels spawned locally, plus a grid of networked
 * cells that only the owning client instantiates. It also resets all cells to state 1 and resolves
 * single shots against the cell states that FieldSyncScript keeps in sync.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class CreateField : MonoBehaviour
{
    public GameObject eChar;
    public GameObject eNumber;
    public GameObject eField;

    private GameObject[] Chars;
    private GameObject[] Numbers;
    /// <summary>
    /// Indexed [column, row]. Only the owning client fills it; on the other client the freshly
    /// created array keeps null entries.
    /// </summary>
    public GameObject[,] Field = new GameObject[10,10];
    public int lenght_field = 10;


    public void CreateFields() {

        Vector3 WhereStart = transform.position;

        float Xsc = eField.GetComponent<Transform>().localScale.x; //размер клетки по горизонатали
        float Ysc = eField.GetComponent<Transform>().localScale.y; //размер клетки по вертикали

        // Labels and grid start one cell right of and below the origin. Cell [j,i] lands at origin
        // + ((j+1)·Xsc, −(i+1)·Ysc); with unit scale, [2,3] sits at (+3, −4).
        float X = WhereStart.x + Xsc;
        float Y = WhereStart.y - Ysc;

        //Создаем буковки

        Chars = new GameObject[lenght_field];
        Numbers = new GameObject[lenght_field];
        for (int i = 0; i < lenght_field; i++)
        {
            Chars[i] = Instantiate(eChar);
            Chars[i].transform.position = new Vector3(X, WhereStart.y, WhereStart.z);
            Chars[i].GetComponent<StartScript>().Index = i;
            X = X + Xsc;

            Numbers[i] = Instantiate(eNumber);
            Numbers[i].transform.position = new Vector3(WhereStart.x, Y, WhereStart.z);
            Numbers[i].GetComponent<StartScript>().Index = i;
            Y = Y - Ysc;
        }

        //наконец создаем гриду

        X = WhereStart.x + Xsc;
        Y = WhereStart.y - Ysc;
        

        Field = new GameObject[lenght_field, lenght_field];
        // Cells are network objects, so only the owner creates them; Photon spawns the copies on
        // the other client.
        if (GetComponentInParent<PlayerSript>().player.name != PhotonNetwork.NickName)
        {
            return;
        }

        for (int i = 0; i < lenght_field; i++)
        {
            for (int j = 0; j < lenght_field; j++)
            {
                // PhotonNetwork.Instantiate takes a prefab name, so eField's name must match a
                // prefab Photon can spawn.
                Field[j, i] = PhotonNetwork.Instantiate(eField.name, Vector3.one, Quaternion.identity);
                Field[j, i].transform.position = new Vector3(X, Y, WhereStart.z);
                Field[j, i].GetComponent<FieldSyncScript>().Index = 1;
                Field[j, i].GetComponent<ClickOnField>().WhoIsParent = gameObject;
                Field[j, i].GetComponent<ClickOnField>().NumberX = j;
                Field[j, i].GetComponent<ClickOnField>().NumberY = i;
                X = X + Xsc;
            }
            X = WhereStart.x + Xsc;
            Y = Y - Ysc;
        }
    }
    public void CLearField()
    {
        for (int i = 0; i < lenght_field; i++)
        {
            for (int j = 0; j < lenght_field; j++)
            {
                Field[j, i].GetComponent<FieldSyncScript>().Index = 1;
            }
        }
    }

    public bool Shoot(int X, int Y)
    {
        // Only two states change. State 1 becomes 2, a miss. State 5 becomes 4 and returns true, a
        // hit. Any other state, such as a cell already shot, stays as it is and returns false.
        int state = Field[X, Y].GetComponent<FieldSyncScript>().Index;
        bool hit = false;
        switch (state)
        {
            case 1:
                Field[X, Y].GetComponent<FieldSyncScript>().Index = 2; //нет корабля
                break;
            case 5:
                Field[X, Y].GetComponent<FieldSyncScript>().Index = 4; //корабль
                hit = true; //попадание
                break;
        }
        return hit;
    }

    // Start is called before the first frame update
    void Start()
    {
        CreateFields();
    }
}
