/*
 * Parses config lines of the form id&value into GameCFG entries, keyed in dict by the numeric id
 * as a float and listed in row order in vec.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;


public class GameCFG : MonoBehaviour
{
	public float id;
public string value;


    static public Dictionary<float, GameCFG> dict = new Dictionary<float, GameCFG>();
    static public List<GameCFG> vec = new List<GameCFG>();
    public static void initCfg(string str)
    {
        string[] words = str.Split('\n');
        foreach (string w in words)
        {
            string[] info = w.Split('&');
            // A repeated id keeps the first row; value stays raw text for callers to interpret.
            if (!dict.ContainsKey(float.Parse(info[0], CultureInfo.InvariantCulture)))
            {
                GameCFG wa = new GameCFG();
wa.id = float.Parse(info[0], CultureInfo.InvariantCulture);
wa.value = (info[1]);
dict.Add(wa.id, wa);
                vec.Add(wa);
            }
        }
    }

    
}
