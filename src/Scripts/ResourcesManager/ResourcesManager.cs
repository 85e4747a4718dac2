/*
 * Loads GameObject and AudioClip assets from the Resources folders "Prefabs", "Role" and "sound"
 * into lookup tables, and serves them to PoolManager and SoundManager through a singleton that
 * survives scene loads. Each Load method starts a coroutine that replaces its table with an empty
 * one, waits a frame and a short delay, and then fills it. Lookups made before that finishes find
 * nothing. Only the role load announces completion, by raising EventType.LoadPrefabs.
 */
using System;

using System.Collections;

using System.Collections.Generic;

using UnityEngine;


public class ResourcesManager : MonoBehaviour

{    // 單例引用

    protected static ResourcesManager _instance;

    // 屬性

    public static ResourcesManager Instance {

        // Prefers an instance already in the scene, and creates a new GameObject named after the
        // type only when none exists.
        get {

            //使用時若為空則去掛載此類的遊戲物體則獲取腳本綁定

            if (_instance == null) {

                //從場景中獲取一個引用爲ResourcesManager的類

                _instance = GameObject.FindObjectOfType<ResourcesManager>();

                //如果沒有

                if (_instance == null) {

                    //新建一個遊戲物體

                    GameObject s = new GameObject();

                    //把此腳本添加給遊戲物體

                    _instance = s.AddComponent<ResourcesManager>();

                    s.name = _instance.GetType().ToString();

                }

            }

            return _instance;

        }

    }

    // 訪問器

    public static ResourcesManager getMe() {

        return Instance;
    }


    private Dictionary<string, GameObject> PrefabsDic = new Dictionary<string, GameObject> ();

    private Dictionary<int , GameObject> RolePrefabsDic = new Dictionary<int , GameObject> ();

    private Dictionary<string, AudioClip> AudioClipDic = new Dictionary<string, AudioClip> ();

    private string BuildPath = "Prefabs";

    private string RolePath = "Role";

    private string AudioPath = "sound";

    //生命週期函數Awake可腳本被加載時調用

    protected virtual void Awake () {

        // Also runs inside the AddComponent call made by Instance, so _instance is already set
        // when that call returns.
        _instance = this;

        //確保場景調取時適用

        DontDestroyOnLoad(this);

    }

    /// <summary>

    /// 獲取靜態預支構建

    /// </summary>

    /// <param name="name">Name.</param>

    public GameObject GetPrefabs (string name)

    {

        // A missing name logs an error and returns null rather than throwing.
        if (PrefabsDic.ContainsKey (name))

        {

            return PrefabsDic [name];

        }

        else

        {

            Debug.LogError ("没有预制体对象：" + name);

        }

        return null;

    }


    public GameObject GetRolePrefabs (int name)

    {

        if (RolePrefabsDic.ContainsKey (name))

        {

            return RolePrefabsDic [name];



        }

        else

        {

            Debug.LogError ("没有角色对象：" + name);

        }

        return null;

    }

    /// <summary>

    /// 獲取音效

    /// </summary>

    /// <returns>The audio clip.</returns>

    /// <param name="name">名稱.</param>

    public AudioClip GetAudioClip (string name)

    {

        // Unlike the prefab getters, an unknown name throws KeyNotFoundException instead of
        // returning null.
        return AudioClipDic [name];

    }

    /// <summary>

    /// 初始化Res

    /// </summary>

    public void InitRes () {

    }

    /// <summary>

    /// 加載角色

    /// </summary>

    /// <param name="obj">Object.</param>

    public void LoadRole (object obj = null)

    {

        StartCoroutine (RoleLoad ());

    }

    /// <summary>

    /// 加載預置體資源

    /// </summary>

    /// <param name="obj">Object.</param>

    public void LoadPrefabs (object obj = null)

    {

        StartCoroutine (PrefabsLoad ());

    }

    IEnumerator RoleLoad ()

    {

        yield return null;

        // Replacing the table rather than adding to it lets a second LoadRole rebuild it without
        // duplicate keys.
        RolePrefabsDic = new Dictionary<int, GameObject> ();



        GameObject[] role = Resources.LoadAll<GameObject> (RolePath);

        yield return role;

        while (role == null)

        {

            yield return new WaitForEndOfFrame ();

        }

        yield return new WaitForSeconds (0.2f);

        for (int i = 0; i < role.Length; i++)

        {

            // Role asset names need an integer after the first underscore: "role_5" splits into
            // "role" and "5" and is stored under key 5. A name with no underscore or a non-number
            // there throws, and two assets with the same number make Add throw; either way the
            // coroutine stops.
            int name = int.Parse(role [i].name.Split (new char[] { '_' }) [1]);
            RolePrefabsDic.Add (name, role [i]);

        }

        yield return new WaitForEndOfFrame ();
        // Raised only after all roles are stored, so listeners can look them up.
        EventManager.GameRun(EventType.LoadPrefabs, null);


    }

    IEnumerator PrefabsLoad ()

    {

        yield return null;

        PrefabsDic = new Dictionary<string, GameObject> ();



        GameObject[] prefabs = Resources.LoadAll<GameObject> (BuildPath);

        yield return prefabs;



        while (prefabs == null)

        {

            yield return new WaitForEndOfFrame ();

        }



        yield return new WaitForSeconds (0.5f);



        for (int i = 0; i < prefabs.Length; i++)

        {

            string name = prefabs [i].name;

            // Keys are asset names, so two prefabs with the same name make Add throw.
            PrefabsDic.Add (name, prefabs [i]);

        }

        yield return new WaitForEndOfFrame ();





    }

    /// <summary>

    /// 音頻資源加載

    /// </summary>

    public void AudioClipLoad ()

    {

        StartCoroutine (AudioClipLoadIE ());

    }

    IEnumerator AudioClipLoadIE ()

    {

        yield return null;

        AudioClipDic = new Dictionary<string, AudioClip> ();

        AudioClip[] audio = Resources.LoadAll<AudioClip> (AudioPath);

        yield return new WaitForSeconds (0.1f);

        for (int i = 0; i < audio.Length; i++)

        {

            AudioClip clip = audio [i];

            // Clips are keyed by asset name, which is the name SoundManager passes to
            // GetAudioClip.
            AudioClipDic.Add (clip.name, clip);

        }

        yield return new WaitForEndOfFrame ();

    }
}
