/*
 * Turns a string such as 1.5|0|-2 into a Vector3 with invariant parsing; fewer than three parts or
 * non-numbers throw.
 */
using System.Globalization;
using UnityEngine;   

public class ToolManager {
    public static Vector3 StringToVector(string offsetPos)
    {
        string[] _arrs = offsetPos.Split('|');
        return new Vector3(float.Parse(_arrs[0], CultureInfo.InvariantCulture), float.Parse(_arrs[1], CultureInfo.InvariantCulture),float.Parse(_arrs[2], CultureInfo.InvariantCulture));
    }
}
