using UnityEngine;   

public class ToolManager {
    public static Vector3 StringToVector(string offsetPos)
    {
        string[] _arrs = offsetPos.Split('|');
        return new Vector3(float.Parse(_arrs[0]), float.Parse(_arrs[1]),float.Parse(_arrs[2]));
    }
}
