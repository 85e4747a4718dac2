/*
 * Keeps two static pools of inactive GameObjects shared across the whole app: role instances keyed
 * by integer id, and other prefab instances keyed by name. The Get methods hand out a pooled
 * instance first-in first-out. When none is pooled, they instantiate a template from
 * ResourcesManager instead. The Remove methods deactivate an instance and file it back under the
 * key read from its name, so an object must keep the name its Get call gave it until it is
 * returned.
 */
using UnityEngine;


using System.Collections.Generic;

using FairyGUI;



public class PoolManager

{

    private static Dictionary<int, List<GameObject>> UserPrefabsDic = new Dictionary<int, List<GameObject>> ();

    private static Dictionary<string, List<GameObject>> PrefabsDic = new Dictionary<string, List<GameObject>> ();

    //角色

    public static GameObject GetUserPrefabs (int name)

    {

        if (UserPrefabsDic == null)

        {

            UserPrefabsDic = new Dictionary<int, List<GameObject>> ();

        }

        GameObject g = null;

        if (UserPrefabsDic.ContainsKey (name))

        {

            if (UserPrefabsDic [name] == null)

            {

                UserPrefabsDic [name] = new List<GameObject> ();

            }

            if (UserPrefabsDic [name].Count > 0)

            {

                g = UserPrefabsDic [name] [0];

                UserPrefabsDic [name].RemoveAt (0);

            }

        }

        if (g == null)

        {

            // Needs the role templates loaded by ResourcesManager.LoadRole first; for an unknown
            // id, GetRolePrefabs logs an error and hands back a null template.
            g = GameObject.Instantiate (ResourcesManager.getMe ().GetRolePrefabs (name));

        }

        // The name carries the key back to RemoveUserPrefabs: id 12 becomes "12", and int.Parse
        // turns it back into 12.
        g.name = name + "";

        g.SetActive (true);

        return g;

    }

    public static void RemoveUserPrefabs (GameObject obj)

    {

        if (UserPrefabsDic == null)

        {

            UserPrefabsDic = new Dictionary<int, List<GameObject>> ();

        }

        // A name that is not an integer makes int.Parse throw before anything is pooled.
        int key = (int.Parse (obj.name));

        if (!UserPrefabsDic.ContainsKey (key))

        {

            UserPrefabsDic.Add (key, new List<GameObject> ());

        }

        obj.transform.SetParent (null);

        obj.SetActive (false);

        UserPrefabsDic [key].Add (obj);

    }

    //預置體

    public static GameObject GetPrefabs (string name)

    {

        if (PrefabsDic == null)

        {

            PrefabsDic = new Dictionary<string, List<GameObject>> ();

        }

        GameObject g = null;

        if (PrefabsDic.ContainsKey (name))

        {

            if (PrefabsDic [name] == null)

            {

                PrefabsDic [name] = new List<GameObject> ();

            }

            if (PrefabsDic [name].Count > 0)

            {

                g = PrefabsDic [name] [0];

                PrefabsDic [name].RemoveAt (0);

            }

        }

        if (g == null)

        {

            g = GameObject.Instantiate (ResourcesManager.getMe ().GetPrefabs (name));

        }

        g.name = name;

        g.SetActive (true);

        return g;

    }

    public static void RemovePrefabs (GameObject obj)

    {

        if (PrefabsDic == null)

        {

            PrefabsDic = new Dictionary<string, List<GameObject>> ();

        }

        string key = obj.name;

        if (!PrefabsDic.ContainsKey (key))

        {

            PrefabsDic.Add (key, new List<GameObject> ());

        }

        obj.SetActive (false);

        PrefabsDic [key].Add (obj);

    }

}
