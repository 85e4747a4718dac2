/*
 * Turns config text into BuildCFG records, one per line with five '&'-separated fields, keyed by
 * name in dict and kept in row order in vec.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;


public class BuildCFG : MonoBehaviour
{
    public string name;
    public float buffx;
    public float buffy;
    public float buffz;
    public float time;

    static public Dictionary<string, BuildCFG> dict = new Dictionary<string, BuildCFG>();
    static public List<BuildCFG> vec = new List<BuildCFG>();
    /// <summary>
    /// A name already in dict skips its row, so the first one wins; every line, blank ones
    /// included, needs five fields, and the numbers use '.' as the decimal mark.
    /// </summary>
    public static void initCfg(string str)
    {
        string[] words = str.Split('\n');
        foreach (string w in words)
        {
            string[] info = w.Split('&');
            if (!dict.ContainsKey(info[0]))
            {
                BuildCFG wa = new BuildCFG();
                wa.name = info[0];
                wa.buffx = float.Parse(info[1], CultureInfo.InvariantCulture);
                wa.buffy = float.Parse(info[2], CultureInfo.InvariantCulture);
                wa.buffz = float.Parse(info[3], CultureInfo.InvariantCulture);
                wa.time = float.Parse(info[4], CultureInfo.InvariantCulture);
                dict.Add(wa.name, wa);
                vec.Add(wa);
            }
        }
    }

    
}
