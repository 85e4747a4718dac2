/*
 * Parses lines of id&type&value&weight into LotteryCFG records, stored by integer id in dict and
 * in row order in vec.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;


public class LotteryCFG : MonoBehaviour
{
    public int id;
    public float type;
    public string value;
    public float weight;
    static public Dictionary<int, LotteryCFG> dict = new Dictionary<int, LotteryCFG>();
    static public List<LotteryCFG> vec = new List<LotteryCFG>();
    /// <summary>
    /// A repeated id keeps its first row; type and weight parse as floats with '.' as the decimal
    /// mark, while value stays unparsed text.
    /// </summary>
    public static void initCfg(string str)
    {
        string[] words = str.Split('\n');
        foreach (string w in words)
        {
            string[] info = w.Split('&');
            if (!dict.ContainsKey(int.Parse(info[0])))
            {
                LotteryCFG wa = new LotteryCFG();
                wa.id = int.Parse(info[0]);
                wa.type = float.Parse(info[1], CultureInfo.InvariantCulture);
                wa.value = (info[2]);
                wa.weight = float.Parse(info[3], CultureInfo.InvariantCulture);
                dict.Add(wa.id, wa);
                vec.Add(wa);
            }
        }
    }
}
