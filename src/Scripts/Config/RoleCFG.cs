/*
 * Holds the playable role settings read from '&'-separated config lines: movement values, need,
 * icon and rolename. Records are indexed by id in dict and kept in file order in vec, and
 * DataManager resolves owned role ids through dict.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;


public class RoleCFG : MonoBehaviour
{
	public int id;
public string name;
public float speed;
	public Vector3 frontjump;
	public Vector3 leftjump;
	public Vector3 rightjump;
public float upclimb;
	public Vector3 slideclimb;
public float getState;
	public int need;
	public string icon;
    public float gravity;
    public string rolename;
    /// <summary>
    /// Parses the part of name after the first '_' as an int, so "r_2" gives 2; GameController uses
    /// it to pick the role shown in the skin panel.
    /// </summary>
    public int getNameId()
    {
        string[] m_Strs = name.Split('_');
        int id = int.Parse(m_Strs[1]);
        return id;
    }
static public Dictionary<int, RoleCFG> dict = new Dictionary<int, RoleCFG>();

    static public List<RoleCFG> vec = new List<RoleCFG>();
    /// <summary>
    /// Needs thirteen fields per line; the id in field 0 decides duplicates, and only the first row
    /// for an id is kept.
    /// </summary>
    public static void initCfg(string str)
    {
        string[] words = str.Split('\n');
        foreach (string w in words)
        {
            string[] info = w.Split('&');
            if (!dict.ContainsKey(int.Parse(info[0])))
            {
                RoleCFG wa = new RoleCFG();
                wa.id = int.Parse(info[0]);
                wa.name = (info[1]);
                wa.speed = float.Parse(info[2], CultureInfo.InvariantCulture);
                wa.frontjump = JsonUtility.FromJson<Vector3>(info[3]);
                wa.leftjump = JsonUtility.FromJson<Vector3>(info[4]);
                wa.rightjump = JsonUtility.FromJson<Vector3>(info[5]);
                wa.upclimb = float.Parse(info[6], CultureInfo.InvariantCulture);
                wa.slideclimb = JsonUtility.FromJson<Vector3>(info[7]);
                wa.getState = float.Parse(info[8], CultureInfo.InvariantCulture);
                wa.need = int.Parse(info[9]);
                wa.icon = info[10];
                wa.gravity = float.Parse(info[11], CultureInfo.InvariantCulture);
                wa.rolename = (info[12]);
                dict.Add(wa.id, wa);
                vec.Add(wa);
            }
        }
    }

}
