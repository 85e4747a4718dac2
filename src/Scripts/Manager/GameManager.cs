/*
 * Persistent singleton that starts the loading chain. Start wires LoadTxt, LoadPrefabs, LoadRole
 * and InitMap to handlers on other managers, then raises LoadTxt, which makes DataManager load the
 * config and in turn raise LoadRole.
 */
using UnityEngine;


public class GameManager : MonoBehaviour
{
    protected static GameManager _instance;
    /// <summary>
    /// NonSerialized keeps this public field out of the Inspector and Unity's saved scene data.
    /// </summary>
    [System.NonSerialized]
    public int LevelNumber;


    public static GameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
                if (_instance == null)
                {
                    GameObject go = new GameObject();
                    _instance = go.AddComponent<GameManager>();
                    go.name = _instance.GetType().ToString();
                }
            }
            return _instance;
        }
    }

    //通过接口获取
    public static GameManager getMe()
    {
        return Instance;
    }


    protected virtual void Awake()
    {
        _instance = this;
        GameObject.DontDestroyOnLoad(this);
    }

    // Start is called before the first frame update
    public void Start()
    {
        // Registration must come before GameRun, because raising a type with no handlers does
        // nothing.
        InitEvent();

        //开始读取数据
        EventManager.GameRun(EventType.LoadTxt);
    }

    private void InitEvent()
    {
        // DataManager.getMe() creates a DataManager if none exists, so its handler always has a
        // target.
        EventManager.GameOn(EventType.LoadTxt, new EventDele(DataManager.getMe().LoadGameConfig));
        EventManager.GameOn(EventType.LoadPrefabs, new EventDele(ResourcesManager.getMe().LoadPrefabs));

        EventManager.GameOn(EventType.LoadRole, new EventDele(ResourcesManager.getMe().LoadRole));
        EventManager.GameOn(EventType.InitMap, new EventDele(MapManager.getMe().InitMapInfo));
    }
}
