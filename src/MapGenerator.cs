/*
 * Builds a square board of area by area unit tiles just below y = 0, alternating two tile prefabs
 * like a checkerboard. It then places edge tiles along the x and z axes, each labelled with its
 * index through the text mesh on its first child.
 */
using UnityEngine;

public class MapGenerator : MonoBehaviour
{
    [SerializeField] public GameObject square1;
    [SerializeField] public GameObject square2;
    [SerializeField] public GameObject sideSquare;
    [SerializeField] private int area = 5;

    void Start()
    {
      
        for (int i = 0; i < area; i++)
        {
            for (int j = 0; j < area; j++)
            {
                // An even i + j picks square1, so (0,0) uses square1 and (1,0) uses square2.
                if ((i+j) % 2 == 0)
                {
                    Instantiate(square1, new Vector3(i, -0.5f, j), Quaternion.identity);
                } else
                {
                    Instantiate(square2, new Vector3(i, -0.5f, j), Quaternion.identity);
                }
            }
        }

        for (int i = 0; i < area; i++)
        {         
            var go = Instantiate(sideSquare, new Vector3(i, -0.5f, 0), Quaternion.identity);
            go.transform.GetChild(0).GetComponent<TextMesh>().text = i.ToString();
        }

        for (int j = 0; j < area; j++)
        {         
            // The z-axis edge also starts at j = 0, so the origin gets a second edge tile, also
            // labelled 0.
            var go = Instantiate(sideSquare, new Vector3(0, -0.5f, j), Quaternion.identity);
            go.transform.GetChild(0).GetComponent<TextMesh>().text = j.ToString();
        }
    }    
}
