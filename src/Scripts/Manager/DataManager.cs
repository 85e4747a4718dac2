/*
 * Keeps the player's saved state in PlayerPrefs as three entries: base info as JSON, owned role
 * ids as a '|' list, and per-role counts as id|count pairs. Each is loaded lazily on first
 * property access and written back after changes. It also loads the config text from
 * StreamingAssets, hands each section to the matching initCfg, and then raises LoadRole.
 * Owned-role lookups go through RoleCFG.dict, so the config must be loaded before those properties
 * are first read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DataManager : MonoBehaviour
{
    protected static DataManager _instance;

    //保存玩家数据 String
    private string m_UserBaseInfoKey = "UserBaseInfo";
    /// <summary>
    /// Cached after the first read of M_UserBaseInfo; clearData resets it to null so the next read
    /// reloads it.
    /// </summary>
    private UserBaseInfo m_UserBaseInfo;

    private string m_UserHasRoleInfoKey = "UserHasRoleInfo";
    /// <summary>
    /// Raw '|'-joined owned ids; SetUserHasRole appends to it and SaveUserHasRoleInfo writes it
    /// unchanged.
    /// </summary>
    private string m_UserHasRoleInfoStr = "";
    private Dictionary<int,RoleCFG> m_UserHasRoleInfoDic;


    private string m_UserRoleAdInfoKey = "UserRoleAdInfo";
    private string m_UserRoleAdInfoStr = "";
    private Dictionary<int, int> m_UserRoleAdInfoDic;

    /// <summary>
    /// Returns the scene's DataManager, or creates a GameObject named after the type to host a new
    /// one if none exists.
    /// </summary>
    public static DataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<DataManager>();
                
                if (_instance == null)
                {
                    GameObject go = new GameObject();
                    _instance = go.AddComponent<DataManager>();
                    go.name = _instance.GetType().ToString();
                }
            }
            return _instance;
        }
    }

    //通过接口获取
    public static DataManager getMe()
    {
        return Instance;
    }

    /// <summary>
    /// Awake overwrites _instance with this component and keeps it alive across scene loads.
    /// </summary>
    protected virtual void Awake()
    {
        _instance = this;
        GameObject.DontDestroyOnLoad(this);
    }

    public void InitData()
    {

    }

    /**
     * 获取 玩家基本信息
     */
    public UserBaseInfo M_UserBaseInfo
    {
        get
        {
            // With no saved JSON, defaults are built and saved at once; saved data with level 0 is
            // raised to 1 in memory only.
            if (m_UserBaseInfo == null)
            {
                string str = PlayerPrefs.GetString(m_UserBaseInfoKey, "");

                if (string.IsNullOrEmpty(str) || str == "")
                {
                    m_UserBaseInfo = new UserBaseInfo();
                    m_UserBaseInfo.UserName = "玩家";
                    m_UserBaseInfo.UserID = "0";
                    m_UserBaseInfo.UserLevel = 1;
					m_UserBaseInfo.UserGold = 0;
                    m_UserBaseInfo.UserRoleID = 1;

                    //存储玩家数据
                    SavePlayerPrefsInfo(m_UserBaseInfoKey,m_UserBaseInfo);

                }
                else
                {
                    m_UserBaseInfo = JsonUtility.FromJson<UserBaseInfo>(str);
                    if (m_UserBaseInfo.UserLevel == 0)
                    {
                        m_UserBaseInfo.UserLevel = 1;
                    }
                }
            }

            return m_UserBaseInfo;
        }
    }

    public int UserGold
    {
        get
        {
            return M_UserBaseInfo.UserGold;
        }
        set
        {
            // Assigning adds to the stored gold instead of replacing it: UserGold = 50 with 100
            // gold leaves 150, and a negative value subtracts.
            M_UserBaseInfo.UserGold += value;
            SaveUserBaseInfo();
        }
    }

    public int UserLevel
    {
        get
        {
            return M_UserBaseInfo.UserLevel;
        }
        set
        {
            // Any non-zero value raises the level by exactly one, whatever the value; zero does
            // nothing.
            if (value != 0) 
            {
                M_UserBaseInfo.UserLevel =M_UserBaseInfo.UserLevel + 1;
                SaveUserBaseInfo();
            }
        }
    }

    public int UserRoleID
    {
        get
        {
           
            return M_UserBaseInfo.UserRoleID;
        }
        set
        {
            int v = value;
            // Only a changed id is saved.
            if (v != M_UserBaseInfo.UserRoleID)
            {
                M_UserBaseInfo.UserRoleID = v;
                SaveUserBaseInfo();
            }
        }
    }

    /**
     * 获取 玩家所有有过得角色
     */
    public Dictionary<int, RoleCFG> M_UserHasRoleInfoDic
    {
        get
        {
            if (m_UserHasRoleInfoDic == null)
            {
                m_UserHasRoleInfoDic = new Dictionary<int, RoleCFG>();
                m_UserHasRoleInfoStr = PlayerPrefs.GetString(m_UserHasRoleInfoKey, "");

                // With nothing saved, role 1 is recorded as owned, so a new player starts with it.
                if (string.IsNullOrEmpty(m_UserHasRoleInfoStr) || m_UserHasRoleInfoStr == "{}" || m_UserHasRoleInfoStr == "")
                {
                    m_UserHasRoleInfoStr = "1";
                    PlayerPrefs.SetString(m_UserHasRoleInfoKey, m_UserHasRoleInfoStr);
                }
                string[] m_UserIdStrs = m_UserHasRoleInfoStr.Split('|');
                

                if (m_UserIdStrs.Length >0)
                {
                    for (int i = 0; i < m_UserIdStrs.Length; i++)
                    {
                        // Each id must exist in RoleCFG.dict or the lookup throws, and a repeated
                        // id throws on Add.
                        int m_Id = int.Parse(m_UserIdStrs[i]);
                        RoleCFG m_RoleCFG = RoleCFG.dict[m_Id];
                        m_UserHasRoleInfoDic.Add(m_Id, m_RoleCFG);
                    }
                }
            }
            
            return m_UserHasRoleInfoDic;
        }
    }

  

    /**
  * 获取 玩家当前 正在使用 的角色
  */
    public RoleCFG GetUserNowRole()
    {
        int id = UserRoleID;
        // If the current role is not yet in the owned set, it is fetched from RoleCFG.dict and
        // cached, so the final lookup finds it.
        if (!M_UserHasRoleInfoDic.ContainsKey(id))
        {
            RoleCFG m_RoleCFG = RoleCFG.dict[id];
            M_UserHasRoleInfoDic.Add(id,m_RoleCFG);   
        }
        return M_UserHasRoleInfoDic[id];
    }


    /**
  * 获取 玩家 指定角色
  */
    public RoleCFG GetUserHasRole(int id)
    {
        
        if (M_UserHasRoleInfoDic.ContainsKey(id))
        {
            return M_UserHasRoleInfoDic[id];
        }
        return null;
    }

    /**
     * 存储 玩家 指定角色
     */
    public Dictionary<int, int> M_UserRoleAdInfoDic
    {
        get
        {
            if (m_UserRoleAdInfoDic == null)
            {
                m_UserRoleAdInfoDic = new Dictionary<int, int>();
                m_UserRoleAdInfoStr = PlayerPrefs.GetString(m_UserRoleAdInfoKey, "");

                if (string.IsNullOrEmpty(m_UserRoleAdInfoStr) || m_UserRoleAdInfoStr == "{}" || m_UserRoleAdInfoStr == "")
                {
                    m_UserRoleAdInfoStr = "";
                    PlayerPrefs.SetString(m_UserRoleAdInfoKey, m_UserRoleAdInfoStr);
                }
                string[] m_UserIdStrs = m_UserRoleAdInfoStr.Split('|');
                
                // Saved text is id|count pairs with a trailing '|': "3|2|7|1|" splits into five
                // parts, and 5/2 = 2 pairs, so the trailing empty part is ignored.
                if (m_UserIdStrs.Length >= 2)
                {
                    int length = m_UserIdStrs.Length/2;
                    for (int i = 0; i < length; i++)
                    {
                        int m_Id = int.Parse(m_UserIdStrs[i * 2]);
                        int m_Num = int.Parse(m_UserIdStrs[i * 2 + 1]);
      
                        m_UserRoleAdInfoDic.Add(m_Id, m_Num);
                    }
                }
            }

            return m_UserRoleAdInfoDic;
        }
    }

    public int GetUserRoleAdInfo(int id)
    {
        // An unseen id is registered with count 0 and saved before it is read.
        if (!M_UserRoleAdInfoDic.ContainsKey(id))
        {
            AddUserRoleAdInfo(id ,0);
        }
        return M_UserRoleAdInfoDic[id];
    }


    public void AddUserRoleAdInfo(int key,int value) {
        // Works on the backing field rather than the property, so it does not read PlayerPrefs
        // itself; GetUserRoleAdInfo loads the property before calling it.
        if (m_UserRoleAdInfoDic == null)
        {
            m_UserRoleAdInfoDic = new Dictionary<int, int>();
        }

        if (!m_UserRoleAdInfoDic.ContainsKey(key))
        {
            m_UserRoleAdInfoDic.Add(key, 0);
        }

        // value is added to the running count, so passing 1 raises it by one.
        m_UserRoleAdInfoDic[key] += value;

        SaveUserRoleAdInfo();
    }

    public  string SetUserHasRole(int id) {
        // Reading the property first also loads m_UserHasRoleInfoStr, which the append below
        // extends.
        if (M_UserHasRoleInfoDic.ContainsKey(id))
        {
            // Returns one status string when the role is already owned and another after storing
            // it.
            return "已经拥有";
        }
        else {

            if (string.IsNullOrEmpty(m_UserHasRoleInfoStr) || m_UserHasRoleInfoStr == "")
            {
                m_UserHasRoleInfoStr = id+"";
            }
            else {
                m_UserHasRoleInfoStr = m_UserHasRoleInfoStr + "|" + id;
            }
            M_UserHasRoleInfoDic.Add(id, RoleCFG.dict[id]);
            SaveUserHasRoleInfo();
            return "存储成功";
        }
    }
    #region 保存玩家数据

    private void SaveUserBaseInfo() {

        SavePlayerPrefsInfo(m_UserBaseInfoKey, M_UserBaseInfo);
        
    }

    private void SaveUserHasRoleInfo() {
        PlayerPrefs.SetString(m_UserHasRoleInfoKey, m_UserHasRoleInfoStr);
    }

    private void SaveUserRoleAdInfo()
    {
        string m_Str = "";
        foreach (int key in m_UserRoleAdInfoDic.Keys)
        {
            int value = m_UserRoleAdInfoDic[key];
            // Each pair ends with '|', and the loader's pair count tolerates the trailing
            // separator.
            m_Str += key + "|" + value+"|";
        }
        m_UserRoleAdInfoStr = m_Str;
        PlayerPrefs.SetString(m_UserRoleAdInfoKey, m_UserRoleAdInfoStr);
    }
    /**
  * 保存 玩家数据
  */
    public void SavePlayerPrefsInfo(string key,object obj) {
        string m_JsonStr = JsonUtility.ToJson(obj);
        PlayerPrefs.SetString(key, m_JsonStr);
    }
    #endregion

    #region 加载 Txt


    private string gameConfigPath = "Txt/gameConfig.txt";
    /// <summary>
    /// Starts the config load as a coroutine, then reads M_UserBaseInfo so base info is loaded or
    /// created now; it does not wait for the config.
    /// </summary>
    public void LoadGameConfig(object obj = null) {
        StartCoroutine(LoadAssetTxt(gameConfigPath));

        UserBaseInfo userBaseInfo = M_UserBaseInfo;
    }

    IEnumerator LoadAssetTxt(string path)
    {
        yield return null;

        // WWW is used so that the StreamingAssets path can also be read on platforms where it is a
        // URL rather than a file path.
        string m_Path = Application.streamingAssetsPath + "/";
        m_Path += path;
        WWW www = new WWW(m_Path);

        yield return www;

        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.5f);
       
        string result = www.text;

        // Sections are split on one separator character, and each section's name is split from its
        // body on another; the name picks the initCfg that parses the body, and unknown names are
        // only logged.
        if (result != "")
        {
            string[] lines = result.Split('￥');

            foreach (string l in lines)
            {
                string[] line = l.Split('！');

                if ("RoleCFG" == line[0])
                {
                    RoleCFG.initCfg(line[1]);
                }
                else if ("LevelCFG" == line[0])
                {
                    LevelCFG.initCfg(line[1]);
                }
                else if ("GameCFG" == line[0])
                {
                    GameCFG.initCfg(line[1]);
                }
                else if ("LotteryCFG" == line[0])
                {
                    LotteryCFG.initCfg(line[1]);
                }
                else if ("BuildCFG" == line[0])
                {
                    BuildCFG.initCfg(line[1]);
                }
                else if ("NpcCFG" == line[0])
                {
                    NpcCFG.initCfg(line[1]);
                }
                else {
                    Debug.Log("没有注册此类"+ line[0]);
                }
            }
        }

        yield return new WaitForEndOfFrame();
        // LoadRole is raised after parsing, and also when the file text was empty.
        EventManager.GameRun(EventType.LoadRole);
    }


    #endregion

    private void ProcessData(string data) {
    }

    //清理数据
    public void clearData()
    {
        // Deleting all three keys and nulling the caches makes the next property read rebuild the
        // defaults.
        PlayerPrefs.DeleteKey(m_UserRoleAdInfoKey);
        PlayerPrefs.DeleteKey(m_UserBaseInfoKey);
        PlayerPrefs.DeleteKey(m_UserHasRoleInfoKey);
        m_UserBaseInfo = null;
        m_UserHasRoleInfoDic = null;
        m_UserRoleAdInfoDic = null;
        Debug.Log("清理数据");
    }

    private void Update()
    {
    
        // Holding A and K together clears the saved data on every frame they stay down.
        if (Input.GetKey(KeyCode.A)&& Input.GetKey(KeyCode.K))
        {
            clearData();
        }
    }
}


/**
 * 玩家基本数据
 */
[System.Serializable]
public class UserBaseInfo
{
    public string UserName;//名字
    public string UserID;//ID
    public int UserLevel;//等级

    public int UserGold;//金币

    public int UserRoleID;//当前角色ID
}
