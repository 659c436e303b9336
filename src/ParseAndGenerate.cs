/*
 * Rebuilds a block structure from input.csv. build clears earlier blocks and starts a coroutine
 * that reads one row per block and spawns a coloured, sized and rotated cube for it with gravity
 * off. The coroutine waits half a second between cubes unless FinishBuild has been called. When
 * the file ends, every object tagged Player gets gravity turned on so the finished structure can
 * settle.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ParseAndGenerate : MonoBehaviour
{

    string path = "input.csv";
    StreamReader reader;
    string content;
    string line;

    /// <summary>
    /// Footprint per block id: x is the width along world x and y is the depth along world z. A
    /// row's id indexes this array directly.
    /// </summary>
    Vector2[] types =
    {  
        new Vector2(1, 1),
        new Vector2(1, 2),
        new Vector2(1, 3),
        new Vector2(1, 4),
        new Vector2(1, 6),
        new Vector2(1, 8),
        new Vector2(2, 2),
        new Vector2(2, 3),
        new Vector2(2, 4),
        new Vector2(2, 6),
        new Vector2(2, 8)
    };

    public Material material;

    private bool finishBuildNow;

    public void build()
    {
        // Stopping the running coroutine and closing its reader first lets build restart mid-run
        // before the old blocks are cleared.
        StopAllCoroutines();
        reader?.Close();
        clearScene();
        StartCoroutine(StartGenerator());
    }

    private void clearScene()
    {
        foreach (GameObject block in GameObject.FindGameObjectsWithTag("Player"))
        {
            Destroy(block);
        }

    }

    private void enableGravity()
    {
        GameObject[] blocks = GameObject.FindGameObjectsWithTag("Player");

        print(blocks.Length);
        foreach (GameObject block in blocks)
        {
            block.GetComponent<Rigidbody>().useGravity = true;
        }
    }

    IEnumerator StartGenerator()
    {
        reader = new StreamReader(path);
        while ((line = reader.ReadLine()) != null)
        {
            content += line;
            content += '\n'; 

            // Expected columns are id, x, y, z, an HTML colour and a quarter-turn count; a number
            // that fails to parse becomes 0.
            string[] data = line.Split(',');
            int id;
            int.TryParse(data[0], out id);
            int x;
            int.TryParse(data[1], out x);
            int y;
            int.TryParse(data[2], out y);
            int z;
            int.TryParse(data[3], out z);

            int orientation;
            int.TryParse(data[5], out orientation);

            var cube = GameObject.CreatePrimitive(PrimitiveType.Cube);

            Color newColor;

            ColorUtility.TryParseHtmlString(data[4].Trim(), out newColor);

            cube.GetComponent<MeshRenderer>().material = material;
            cube.GetComponent<MeshRenderer>().material.color = newColor;
            cube.tag = "Player";
            cube.transform.eulerAngles = new Vector3(0, 90 * orientation, 0);
            // Offsets the centre by half the footprint plus half a unit. For id 2, which is (1,3),
            // at x = 2 and z = 4, the centre lands at (3, y, 6).
            cube.transform.position = new Vector3(x + 0.5f * types[id].x + 0.5f, y, z + 0.5f * types[id].y + 0.5f);
            cube.transform.localScale = new Vector3(types[id].x, 1, types[id].y);

            cube.AddComponent<Rigidbody>();
            cube.GetComponent<Rigidbody>().useGravity = false;

            if (!finishBuildNow)
            {
                yield return new WaitForSeconds(0.5f);
            }
        }

        reader.Close();
        // This is reset only here, so a fast-finish request stays in force for the rest of the
        // current run.
        finishBuildNow = false;
        enableGravity();

    }



    public void FinishBuild()
    {
        finishBuildNow = true;
    }

    private void AppendText(string row, string file)
    {
        try
        {
            using (StreamWriter outputFile = new FileInfo(file).AppendText())
            {
                outputFile.WriteLine(row);
            }
        } catch(FileNotFoundException e)
        {
            print(e);
        }
    }

}
