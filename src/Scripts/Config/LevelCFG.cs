/*
 * Builds LevelCFG records from '&'-separated lines whose fields mix plain text, numbers and JSON;
 * the JSON fields become a RoleInitPos and a list of NPCRoleInfo, and the two GetoffsetPos methods
 * turn their offset strings into vectors.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class LevelCFG : MonoBehaviour
{
    public int id;
    public string road;
    public RoleInitPos roleinitpos;
    public List<NPCRoleInfo> npc;
    public string firstScenepos;
    public int winGold;
    public string failGold;
    static public Dictionary<int, LevelCFG> dict = new Dictionary<int, LevelCFG>();

    static public List<LevelCFG> vec = new List<LevelCFG>();
    /// <summary>
    /// Each line needs seven fields; a line whose id is already in dict is skipped, which leaves
    /// the first one in place.
    /// </summary>
    public static void initCfg(string str)
    {
        string[] words = str.Split('\n');
        foreach (string w in words)
        {
            string[] info = w.Split('&');
            if (!dict.ContainsKey(int.Parse(info[0])))
            {
                LevelCFG wa = new LevelCFG();
                wa.id = int.Parse(info[0]);
                wa.road = (info[1]);

                wa.roleinitpos = JsonUtility.FromJson<RoleInitPos>(info[2]);

                wa.npc = new List<NPCRoleInfo>();

                // JsonUtility cannot read a bare JSON array, so the array in field 3 is wrapped as
                // the info member of NPCRoleInitInfo: [ ... ] becomes {"info":[ ... ]}.
                NPCRoleInitInfo m_Info = JsonUtility.FromJson<NPCRoleInitInfo>("{\"info\":"+info[3]+"}");

                for (int i = 0; i < m_Info.info.Count; i++)
                {
                    wa.npc.Add(m_Info.info[i]);
                }
                wa.firstScenepos = (info[4]);
                wa.winGold = int.Parse(info[5]);
                // failGold is kept as raw text, unlike winGold, which is parsed to an int.
                wa.failGold = info[6];

                dict.Add(wa.id, wa);
                vec.Add(wa);
            }
        }
    }

}



public class RoleInitPos 
{
    public string initbuild;
    public string offsetPos;
    /// <summary>
    /// offsetPos holds three '|'-separated numbers in invariant format, so "1|2.5|-3" yields (1,
    /// 2.5, -3); fewer than three parts throws.
    /// </summary>
    public Vector3 GetoffsetPos()
    {
        string[] m_pos = offsetPos.Split('|');
        return new Vector3(float.Parse(m_pos[0], CultureInfo.InvariantCulture), float.Parse(m_pos[1], CultureInfo.InvariantCulture), float.Parse(m_pos[2], CultureInfo.InvariantCulture));
    }
}



[System.Serializable]
public class NPCRoleInfo {
    public int id;
    public string scene;
    public string initbuild;
	public string offsetPos;
	public Vector3 GetoffsetPos()
	{
		string[] m_pos = offsetPos.Split('|');
		return new Vector3(float.Parse(m_pos[0], CultureInfo.InvariantCulture),float.Parse(m_pos[1], CultureInfo.InvariantCulture),float.Parse(m_pos[2], CultureInfo.InvariantCulture));
	}
}

[System.Serializable]
public class NPCRoleInitInfo {
    public List<NPCRoleInfo> info;
}
