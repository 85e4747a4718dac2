/*
 * Holds per-NPC movement settings read from '&'-separated config lines, with the three jump
 * vectors and the slide climb given as JSON objects; records are indexed by id in dict and kept in
 * file order in vec.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;


public class NpcCFG : MonoBehaviour
{
    public int id;
    public string name;
    public float speed;
    public Vector3 frontjump;
    public Vector3 leftjump;
    public Vector3 rightjump;
    public float upclimb;
    public Vector3 slideclimb;
    // 人物 目前最高管道下边 距离左右管道高度 管道高度大于人物高度才有意义
    public float jump_left;
    public float jump_right;

    public float start_ahead;// 左右 管道进入 时状态

    public float distance;// 中间 管道 距离 进入两边 管道范围

    public float gravity;
    /// <summary>
    /// Returns the number after the first '_' in name, so a name like "a_3" gives 3; a name without
    /// '_' or with a non-numeric second part throws.
    /// </summary>
    public int getNameId() 
    {
        string[] m_Strs = name.Split('_');
        int id = int.Parse(m_Strs[1]);
        return id;
    }


    static public Dictionary<int, NpcCFG> dict = new Dictionary<int, NpcCFG>();
    static public List<NpcCFG> vec = new List<NpcCFG>();
    /// <summary>
    /// Each line must supply thirteen fields, indexes 0 to 12; a repeated id is skipped so the
    /// first row stays.
    /// </summary>
    public static void initCfg(string str)
    {
        string[] words = str.Split('\n');
        foreach (string w in words)
        {
            string[] info = w.Split('&');
            if (!dict.ContainsKey(int.Parse(info[0])))
            {
                NpcCFG wa = new NpcCFG();
                wa.id = int.Parse(info[0]);
                wa.name = (info[1]);

                wa.speed = float.Parse(info[2], CultureInfo.InvariantCulture);
                // JsonUtility fills a Vector3 from text such as {"x":0,"y":1,"z":2}; any component
                // left out stays 0.
                wa.frontjump = JsonUtility.FromJson<Vector3>(info[3]);
                wa.leftjump = JsonUtility.FromJson<Vector3>(info[4]);
                wa.rightjump = JsonUtility.FromJson<Vector3>(info[5]);
                wa.upclimb = float.Parse(info[6], CultureInfo.InvariantCulture);
                wa.slideclimb = JsonUtility.FromJson<Vector3>(info[7]);

                wa.jump_left = float.Parse(info[8], CultureInfo.InvariantCulture);
                wa.jump_right = float.Parse(info[9], CultureInfo.InvariantCulture);
                wa.start_ahead = float.Parse(info[10], CultureInfo.InvariantCulture);
                wa.distance = float.Parse(info[11], CultureInfo.InvariantCulture);
                wa.gravity = float.Parse(info[12], CultureInfo.InvariantCulture);

                dict.Add(wa.id, wa);
                vec.Add(wa);
            }
        }
    }
}
