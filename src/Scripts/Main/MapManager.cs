/*
 * Builds each race level and the racers on it. LoadMap picks a level config from the player's
 * level, and StartLoadMap takes road segments from the pool and chains them end to end along z.
 * addPatternChildPos stores each segment's anchor positions in patternDict and places guide arrows
 * on boost props. CreateMainRole and CreateNpc then read those anchors to spawn the player and
 * NPCs, so the map must be built before any role. The singleton also drives the race UI (progress
 * bar and rank text, from gamewinPosZ and NPC positions) and holds the pooled particle effects
 * that RemoveLizi returns on each reload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;
using FairyGUI;

public class MapManager : MonoBehaviour
{
    protected static MapManager _instance;

    public int m_CurLevelId = 5;

    /// <summary>
    /// Lowest y of any build block seen by addPatternChildPos. It starts at 0, so only blocks below
    /// y = 0 change it, and nothing in this class resets it between loads.
    /// </summary>
    [HideInInspector]         public float diePosY = 0;
    /// <summary>
    /// Z at which the race counts as finished: the last segment's END z plus the GameCFG offset,
    /// minus 2. SetMainUIBar divides by it to get progress.
    /// </summary>
    [HideInInspector]        public float gamewinPosZ = 0;
    [HideInInspector]        public float gameMapCenterX = 0;


    /// <summary>
    /// Pooled prefab names of the road segments in order, taken by splitting the level's road
    /// string on '|'.
    /// </summary>
    public string[] m_CurLevelMapList;
    public LevelCFG m_CurLevelcfg;

    public GameObject startPlane;
    public GameObject endPlane;

    //记录第一轮数据
    private List<GameObject> CurMapDic = new List<GameObject>();
    //记录上一轮数据
    private List<GameObject> LastMapDic = new List<GameObject>();
    //记录当前角色
    private List<GameObject> CurRoleDic = new List<GameObject>();
    //记录箭头
    public List<GameObject> JiantouArr = new List<GameObject>();
    //场景组合
    public Dictionary<string, Dictionary<string, Vector3>> patternDict = new Dictionary<string, Dictionary<string, Vector3>>();

    //持有玩家用户信息
    private RoleVO _MainRoleVO = null;
    //UI进度条
    public GProgressBar MainUIBar;
    public GTextField MainUITxtMingCi;

    public GameObject MainRole;
    //npc角色
    public List<GameObject> NPCRoleList = new List<GameObject>();
    /// <summary>
    /// Number of NPCs in the current level config, set in CreateNpc.
    /// </summary>
    public int NPCNumber;

    private GameObject UIRole;

    /// <summary>
    /// Reset to 0 on each CreateNpc. SetMainUITxtMingCi adds it to the rank, and GameEndLiZi plays
    /// the extra win effect only while it is 0.
    /// </summary>
    public int EndGameNPCLength = 0;


    private GameObject yanhuaLizi;
    private GameObject win_xianLizi;
    private GameObject jiasulizi;
    private GameObject jiasulizi1;
    private GameObject tanse_baiLizi;

    /// <summary>
    /// Lazy accessor: returns the cached instance, otherwise searches the scene, and as a last
    /// resort creates a new GameObject named after the class and adds the component.
    /// </summary>
    public static MapManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<MapManager>();
                if (_instance == null)
                {
                    GameObject g = new GameObject();
                    _instance = g.AddComponent<MapManager>();
                    g.name = _instance.GetType().ToString();
                }
            }
            return _instance;
        }
    }

    public static MapManager getMe()
    {
        return Instance;
    }


    /// <summary>
    /// Whichever MapManager wakes last becomes the instance, and it is kept alive across scene
    /// loads.
    /// </summary>
    protected virtual void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(this);
    }


    public RoleVO MainRoleInfo
    {
        get
        {
            return _MainRoleVO;
        }
    }

    //加载地图方法
    public void InitMapInfo(System.Object obj = null)
    {
        startPlane = PoolManager.GetPrefabs("startPlane");
        endPlane = PoolManager.GetPrefabs("endPlane");

        //注册出生点方法
        EventManager.GameOn(EventType.StartGame, LoadMap);
        EventManager.GameOn(EventType.EndGame, GameEndLiZi);

        EventManager.GameUserInfoOn(UserInfoEventType.UserInfoEvent_SkinToMain, UserInfoEvent_SkinToMainFun);
        EventManager.GameUserInfoOn(UserInfoEventType.UserInfoEvent_ShiYongToMain, UserInfoEvent_ShiYongToMainFun);
        LoadMap();

        ResourcesManager.getMe().AudioClipLoad();
    }

    void Update()
    {

    }

    //主加载方法
    public void LoadMap(System.Object obj = null)
    {
        _MainRoleVO = new RoleVO();
        _MainRoleVO.InitRoleVO();

        int maxCount = DataManager.Instance.UserLevel;



        // Up to the table size the user level is the level id. Past it, the ids cycle through
        // 3..numlength, skipping the first two, so the table must hold more than two levels.
        // Example with 10 levels: user level 13 gives (3 % 8) + 2 = 5, and user level 18 gives 0,
        // which maps to 10.
        int levelId = 0;
        if (maxCount > LevelCFG.vec.Count)
        {

            int numlength = LevelCFG.vec.Count;
            int value = (maxCount - numlength) % (numlength - 2);
            if (value == 0)
            {
                levelId = numlength;
            }
            else
            {
                levelId = value + 2;
            }
        }
        else
        {
            levelId = maxCount;
        }
        m_CurLevelcfg = LevelCFG.dict[levelId];
        string roadStr = m_CurLevelcfg.road;
        m_CurLevelMapList = roadStr.Split('|');

        //加载地图
        StartLoadMap();

        //加载角色
        RoleCFG rolecfg = DataManager.getMe().GetUserNowRole();
        CreateMainRole(rolecfg);

        //加载NPC
        CreateNpc();

        RemoveLizi();
    }

    //加载地图
    public void StartLoadMap()
    {
        // Returns the previous segments and arrows to the pool and empties patternDict before
        // anything is rebuilt.
        ClearCurMapDic();
        ClearPatternDict();
        ClearJiantouArr();

        LevelCFG lvWorldRoadCfg = m_CurLevelcfg;
        string[] RoadStrArr = m_CurLevelMapList;


        GameObject preScene = null;
        // The first segment is placed at the level's firstScenepos. Each later one goes at the
        // previous segment's END point with x and y forced to 0, so the road runs along z only.
        for (int z = 0; z < RoadStrArr.Length; z++)
        {
            GameObject go = PoolManager.GetPrefabs(RoadStrArr[z]);


            go.SetActive(true);
            if (z == 0)
            {
                go.transform.position = StringToVector(lvWorldRoadCfg.firstScenepos);
            }
            else
            {
                Vector3 prevEnd = preScene.transform.Find("END").transform.position;
                prevEnd.x = 0;
                prevEnd.y = 0;

                go.transform.position = prevEnd;
            }




            addPatternChildPos(go);
            preScene = go;

            Vector3 endpos = go.transform.Find("END").transform.position;

            // endPlane, gamewinPosZ and the GBBuild container are set on every pass, so after the
            // loop they follow the last segment: its END z plus the offset parsed from GameCFG
            // entry 6.
            endpos.z += float.Parse(GameCFG.dict[6].value, CultureInfo.InvariantCulture);
            endPlane.transform.position = endpos;
            gamewinPosZ = endpos.z;

            gamewinPosZ -= 2;


            CurMapDic.Add(go);

            //将组件container放到场景末端
            Vector3 cPos = GameController.GetMe().GBBuild.transform.position;
            cPos.z = endpos.z;
            GameController.GetMe().GBBuild.transform.position = cPos;
        }
    }


    //把场景该放的点都放到字典里
    //此方法不用删除，因为没有创建
    public void addPatternChildPos(GameObject mapSprite3D)
    {
        GameObject Blocks = mapSprite3D.transform.Find("Blocks").gameObject;

        Dictionary<string, Vector3> buildAllDic = new Dictionary<string, Vector3>();

        GameObject pos = null;
        GameObject build = null;
        for (int i = 0; Blocks.transform.Find("build_all_" + i); i++)
        {
            build = Blocks.transform.Find("build_all_" + i).gameObject;
            pos = build.transform.Find("child_pos").gameObject;
            buildAllDic.Add("build_all_" + i, pos.transform.position);

            // Lowers diePosY to the lowest block position found.
            if (diePosY > build.transform.position.y)
            {
                diePosY = build.transform.position.y;
            }
        }

        for (int i = 0; Blocks.transform.Find("build_front_" + i); i++)
        {
            build = Blocks.transform.Find("build_front_" + i).gameObject;
            pos = build.transform.Find("child_pos").gameObject;
            buildAllDic.Add("build_front_" + i, pos.transform.position);

            if (diePosY > build.transform.position.y)
            {
                diePosY = build.transform.position.y;
            }
        }

        for (int i = 0; Blocks.transform.Find("build_left_" + i); i++)
        {
            build = Blocks.transform.Find("build_left_" + i).gameObject;
            pos = build.transform.Find("child_pos").gameObject;
            buildAllDic.Add("build_left_" + i, pos.transform.position);
            if (diePosY > build.transform.position.y)
            {
                diePosY = build.transform.position.y;
            }
        }

        for (int i = 0; Blocks.transform.Find("build_right_" + i); i++)
        {
            build = Blocks.transform.Find("build_right_" + i).gameObject;
            pos = build.transform.Find("child_pos").gameObject;
            buildAllDic.Add("build_right_" + i, pos.transform.position);
            if (diePosY > build.transform.position.y)
            {
                diePosY = build.transform.position.y;
            }
        }

        for (int i = 0; Blocks.transform.Find("build_frontleft_" + i); i++)
        {
            build = Blocks.transform.Find("build_frontleft_" + i).gameObject;
            pos = build.transform.Find("child_pos").gameObject;
            buildAllDic.Add("build_frontleft_" + i, pos.transform.position);
            if (diePosY > build.transform.position.y)
            {
                diePosY = build.transform.position.y;
            }
        }

        for (int i = 0; Blocks.transform.Find("build_frontright_" + i); i++)
        {
            build = Blocks.transform.Find("build_frontright_" + i).gameObject;
            pos = build.transform.Find("child_pos").gameObject;
            buildAllDic.Add("build_frontright_" + i, pos.transform.position);
            if (diePosY > build.transform.position.y)
            {
                diePosY = build.transform.position.y;
            }
        }

        for (int i = 0; Blocks.transform.Find("build_leftright_" + i); i++)
        {
            build = Blocks.transform.Find("build_leftright_" + i).gameObject;
            pos = build.transform.Find("child_pos").gameObject;
            buildAllDic.Add("build_leftright_" + i, pos.transform.position);
            if (diePosY > build.transform.position.y)
            {
                diePosY = build.transform.position.y;
            }
        }

        // Scaffolding and grilling props only add their anchors. They do not affect diePosY.
        int s = 0;
        GameObject Props = mapSprite3D.transform.Find("Props").gameObject;
        for (s = 0; Props.transform.Find("Scaffolding_" + s); s++)
        {
            pos = Props.transform.Find("Scaffolding_" + s).transform.Find("child_pos").gameObject;
            buildAllDic.Add("Scaffolding_" + s, pos.transform.position);
        }

        for (s = 0; Props.transform.Find("grilling_" + s); s++)
        {
            pos = Props.transform.Find("grilling_" + s).transform.Find("child_pos").gameObject;
            buildAllDic.Add("grilling_" + s, pos.transform.position);
        }



        GameObject jumpprops = null;

        s = 0;
        bool isEasy = DataManager.Instance.UserLevel < 3 ? true : true;

        // For every active JumpBoost, an arrow is placed slightly above and in front of its
        // panel_jump with the panel's rotation, and the prop's own arrow child is hidden. Panels
        // wider than 5 get a stretched arrow.
        for (s = 0; Props.transform.Find("JumpBoost_" + s); s++)
        {
            jumpprops = Props.transform.Find("JumpBoost_" + s).gameObject;

            if (isEasy && jumpprops.activeInHierarchy)
            {
                var furthertarget = jumpprops.transform.Find("panel_jump");
                Vector3 jiantouVec3 = furthertarget.transform.position;
                jiantouVec3.y += 0.3f;
                jiantouVec3.z -= 0.15f;

                GameObject jiantouObj = PoolManager.GetPrefabs("jiantou");


                jiantouObj.transform.position = jiantouVec3;
                jiantouObj.transform.eulerAngles = furthertarget.eulerAngles;
                jiantouObj.transform.localScale = Vector3.one / 2;

                if (furthertarget.transform.localScale.x > 5)
                {
                    jiantouObj.transform.localScale = new Vector3(1.5f, 0.5f, 0.5f);
                }
                else
                {
                    jiantouObj.transform.localScale = Vector3.one / 2;
                }
                JiantouArr.Add(jiantouObj);


                SetJiantouAnimatorSpeed(jiantouObj);

                if (jumpprops.transform.Find("arrow") != null)
                {
                    jumpprops.transform.Find("arrow").gameObject.SetActive(false);
                }
            }
        }
        GameObject boost = null;

        s = 0;
        // WallBoost arrows sit one fifth of the wall's up vector off the wall and 0.8 nearer in z.
        // Their rotation faces back (y = 180) and turns the wall's yaw into the arrow's roll.
        for (; Props.transform.Find("WallBoost_" + s); s++)
        {
            boost = Props.transform.Find("WallBoost_" + s).gameObject;
            if (isEasy && boost.activeInHierarchy)
            {
                var furthertarget = boost.transform.Find("child").GetChild(0);
                Vector3 jiantouVec3 = furthertarget.position;
                jiantouVec3 += furthertarget.up / 5;
                jiantouVec3.z -= 0.8f;

                GameObject jiantouObj = PoolManager.GetPrefabs("jiantou");

                jiantouObj.transform.position = jiantouVec3;

                Vector3 vv = furthertarget.eulerAngles;
                vv.x = 0;
                vv.y = 180;
                vv.z = furthertarget.eulerAngles.y;
                jiantouObj.transform.eulerAngles = vv;

                jiantouObj.transform.localScale = Vector3.one;
                JiantouArr.Add(jiantouObj);
                SetJiantouAnimatorSpeed(jiantouObj);

                Debug.Log(boost.name);
                if (boost.transform.Find("arrow") != null)
                {
                    boost.transform.Find("arrow").gameObject.SetActive(false);
                }
            }
        }

        GameObject jumpboost = null;

        s = 0;
        // SliderBoost arrows lie 0.1 above panel_downslip, turned 180 degrees about y at full
        // scale.
        for (; Props.transform.Find("SliderBoost_" + s); s++)
        {
            jumpboost = Props.transform.Find("SliderBoost_" + s).gameObject;
            if (isEasy && jumpboost.activeInHierarchy)
            {
                var furthertarget = jumpboost.transform.Find("panel_downslip");
                Vector3 jiantouVec3 = furthertarget.transform.position;
                jiantouVec3.y += 0.1f;

                GameObject jiantouObj = PoolManager.GetPrefabs("jiantou");
                jiantouObj.transform.position = jiantouVec3;
                Vector3 jiantouAngles = Vector3.zero;
                jiantouAngles.y = 180;
                jiantouObj.transform.eulerAngles = jiantouAngles;
                jiantouObj.transform.localScale = Vector3.one ;

                JiantouArr.Add(jiantouObj);

                SetJiantouAnimatorSpeed(jiantouObj);

                if (jumpboost.transform.Find("arrow") != null)
                {
                    jumpboost.transform.Find("arrow").gameObject.SetActive(false);
                }

            }


        }





        // The segment name becomes the key, so segment names within one road must differ, since
        // Dictionary.Add throws on a repeated key.
        patternDict.Add(mapSprite3D.name, buildAllDic);
    }

    /// <summary>
    /// 图片旋转的动画速度不一样
    /// </summary>
    /// <param name="obj"></param>
    private void SetJiantouAnimatorSpeed(GameObject obj)
    {
        // Random.Range with floats includes both ends, so each arrow plays at 0.9x to 1.1x speed
        // and the arrows do not pulse in step.
        float speed = UnityEngine.Random.Range(0.9f, 1.1f);
        obj.GetComponent<Animator>().speed = speed;
    }

    /// <summary>
    /// 创建将角色
    /// </summary>
    /// <param name="rolecfg"></param>
    public void CreateMainRole(RoleCFG rolecfg)
    {
        MainRoleController roleController = null;
        bool isNewRole = false;

        // Any existing player role loses its controller and goes back to the pool. MainRole is
        // then null, so a fresh role is always taken from the pool below.
        if (null != MainRole)
        {
            roleController = MainRole.GetComponent<MainRoleController>();
            if (roleController != null)
            {
                GameObject.Destroy(roleController);
            }
            PoolManager.RemoveUserPrefabs(MainRole);
            MainRole = null;
        }
        if (MainRole == null)
        {
            isNewRole = true;
        }
        else if (MainRole.name != (rolecfg.id + ""))
        {
            isNewRole = true;
            RemoveMainRole();
        }
        if (isNewRole)
        {
            MainRole = PoolManager.GetUserPrefabs(rolecfg.getNameId());
            roleController = MainRole.AddComponent<MainRoleController>();
        }
        Vector3 offsetPos = StringToVector(m_CurLevelcfg.roleinitpos.offsetPos);
        Vector3 initPos = new Vector3();
        Vector3 nowSelect = new Vector3();

        // The spawn is either the start plane or a named block in the first road segment, which
        // needs StartLoadMap to have filled patternDict. The offset is added to that anchor and
        // the spawn is lowered by 0.5. nowSelect keeps the anchor itself without the offset.
        if (m_CurLevelcfg.roleinitpos.initbuild == "startPlane")
        {
            initPos = startPlane.transform.position + offsetPos;

            nowSelect = startPlane.transform.Find("child_pos").position;
        }
        else
        {
            Vector3 initVec = getPosVecbyScene(m_CurLevelMapList[0], m_CurLevelcfg.roleinitpos.initbuild);
            initPos = initVec + offsetPos;
            nowSelect = initVec;
        }
        initPos.y -= 0.5f;

        MainRole.transform.position = initPos;
        roleController.setnowSelectVec(nowSelect);
        roleController.nowState = RoleActions.stand;
        roleController.setAction(RoleActions.stand);

        // The camera is re-targeted because the role object was replaced.
        GameController.GetMe().MainCameraManager.SetFollow(MainRole);
    }

    private void RemoveMainRole()
    {
        if (MainRole != null)
        {
            var roleController = MainRole.GetComponent<MainRoleController>();
            if (MainRole != null)
            {
                GameObject.Destroy(roleController);
            }
            PoolManager.RemoveUserPrefabs(MainRole);
            MainRole = null;
        }
    }

    //创建NPC
    private void CreateNpc()
    {
        // Old NPCs are removed and the finished counter is reset before the new roster is spawned.
        RemoveNPCRole();
        EndGameNPCLength = 0;

        // The roster comes from the RoleVO created in LoadMap, not from m_CurLevelcfg.
        List<NPCRoleInfo> npcList = MainRoleInfo.levelcfg.npc;
        NPCNumber = npcList.Count;


        for (int i = 0; i < npcList.Count; i++)
        {
            NPCRoleInfo npcinfo = npcList[i];

            Vector3 nowSelect = Vector3.zero;

            // 状态和动作
            NpcCFG npccfg = NpcCFG.dict[npcinfo.id];

            // 出生点

            Vector3 npcoffset = npcinfo.GetoffsetPos();
            Vector3 npcInitPos = Vector3.zero;
            // The spawn is the same as for the player but with a per-NPC scene. getPosVecbyScene
            // returns (0,0,0) for an unknown scene, so a misnamed scene spawns the NPC at the
            // offset from the world origin.
            if (npcinfo.scene == "startPlane")
            {
                npcInitPos.x = startPlane.transform.position.x + npcoffset.x;
                npcInitPos.y = startPlane.transform.position.y + npcoffset.y;
                npcInitPos.z = startPlane.transform.position.z + npcoffset.z;



                nowSelect = startPlane.transform.Find("child_pos").transform.position;
            }
            else
            {
                Vector3 initVec = getPosVecbyScene(npcinfo.scene, npcinfo.initbuild);
                npcInitPos.x = initVec.x + npcoffset.x;
                npcInitPos.y = initVec.y + npcoffset.y;
                npcInitPos.z = initVec.z + npcoffset.z;

                nowSelect = initVec;
            }

            GameObject npcobj = PoolManager.GetUserPrefabs(npccfg.getNameId());
            npcobj.transform.position = npcInitPos;
            NpcScript npcCtrl = npcobj.AddComponent<NpcScript>();
            npcCtrl.setnowSelectVec(nowSelect);
            npcCtrl.setnpcCFG(npccfg);
            npcCtrl.setAction(RoleActions.stand);

            NPCRoleList.Add(npcobj);
        }
    }

    private void RemoveNPCRole()
    {
        if (NPCRoleList == null)
        {
            NPCRoleList = new List<GameObject>();
        }
        for (int i = 0; i < NPCRoleList.Count; i++)
        {
            GameObject obj = NPCRoleList[i];
            var npcController = obj.GetComponent<NpcScript>();
            if (npcController != null)
            {
                GameObject.Destroy(npcController);
            }
            PoolManager.RemoveUserPrefabs(obj);
        }
        NPCRoleList.Clear();
    }

    /// <summary>
    /// Shows a role preview under the given UI point, replacing any previous preview.
    /// </summary>
    public void CreateUIRole(Transform point, int id)
    {
        if (UIRole != null)
        {
            PoolManager.RemoveUserPrefabs(UIRole);
        }

        UIRole = PoolManager.GetUserPrefabs(id);
        UIRole.transform.SetParent(point);
        UIRole.transform.localPosition = Vector3.zero;
        UIRole.transform.localEulerAngles = Vector3.zero;

        GameObject lefttrail = null;
        GameObject righttrail = null;

        var trails = UIRole.transform.GetComponentsInChildren<TrailBase>();
        for (int i = 0; i < trails.Length; i++)
        {
            if (trails[i].name == "lefttrail" && lefttrail == null)
            {
                lefttrail = trails[i].gameObject;
            }
            else if (trails[i].name == "righttrail" && righttrail == null)
            {
                righttrail = trails[i].gameObject;
            }
        }

        // The id picks which trail variant is shown. For example, id 7 with 3 trail children shows
        // child 1 and hides the rest. Both trails must exist and have children, otherwise this
        // throws.
        int tempIndex = id % lefttrail.transform.childCount;
        for (int i = 0; i < lefttrail.transform.childCount; i++)
        {
            Transform tranobj = lefttrail.transform.GetChild(i);

            if (i == tempIndex)
            {
                tranobj.gameObject.SetActive(true);
            }
            else
            {
                tranobj.gameObject.SetActive(false);
            }
        }
        int tempIndex2 = id % righttrail.transform.childCount;
        for (int i = 0; i < righttrail.transform.childCount; i++)
        {
            Transform tranobj = righttrail.transform.GetChild(i);

            if (i == tempIndex2)
            {
                tranobj.gameObject.SetActive(true);
            }
            else
            {
                tranobj.gameObject.SetActive(false);
            }
        }



    }

    #region ==========方法==========
    //监听皮肤变化
    private void UserInfoEvent_SkinToMainFun(System.Object obj = null)
    {
        RoleCFG rolecfg = DataManager.getMe().GetUserNowRole();
        CreateMainRole(rolecfg);
    }
    //监听试用后角色
    private void UserInfoEvent_ShiYongToMainFun(System.Object obj = null)
    {
        // Only a RoleCFG payload rebuilds the role. A null payload is ignored.
        if (obj != null)
        {
            RoleCFG rolecfg = obj as RoleCFG;
            CreateMainRole(rolecfg);
        }
    }
    #endregion



    #region ===========判断方法============
    //清理每次生成地图信息
    private void ClearCurMapDic()
    {
        // A null list is recreated and there is nothing to return. Otherwise each map segment goes
        // back to the pool before the list is emptied.
        if (CurMapDic == null)
        {
            CurMapDic = new List<GameObject>();
            return;
        }
        foreach (GameObject cMapObj in CurMapDic)
        {
            PoolManager.RemovePrefabs(cMapObj);
        }
        CurMapDic.Clear();
    }
    //清理玩家角色
    private void ClearCurRoleDic()
    {
        if (CurRoleDic == null)
        {
            CurRoleDic = new List<GameObject>();
            return;
        }
        foreach (GameObject cMapObj in CurRoleDic)
        {
            PoolManager.RemoveUserPrefabs(cMapObj);
        }
        CurRoleDic.Clear();
    }

    private void ClearJiantouArr()
    {
        if (JiantouArr == null)
        {
            JiantouArr = new List<GameObject>();
            return;
        }
        foreach (GameObject cMapObj in JiantouArr)
        {
            PoolManager.RemovePrefabs(cMapObj);
        }
        JiantouArr.Clear();
    }
    /// <summary>
    /// Only the dictionary is cleared. The inner position dictionaries are plain data and need no
    /// pool return.
    /// </summary>
    private void ClearPatternDict()
    {
        if (patternDict == null)
        {
            patternDict = new Dictionary<string, Dictionary<string, Vector3>>();
        }
        patternDict.Clear();
    }
    #endregion



    /// <summary>
    /// Parses "x|y|z" with the invariant culture, e.g. "0|1.5|-3" gives (0, 1.5, -3). Fewer than
    /// three parts throws IndexOutOfRangeException, and a non-number throws FormatException.
    /// </summary>
    public Vector3 StringToVector(string offsetPos)
    {
        string[] strPos = offsetPos.Split('|');
        return new Vector3(float.Parse(strPos[0], CultureInfo.InvariantCulture), float.Parse(strPos[1], CultureInfo.InvariantCulture), float.Parse(strPos[2], CultureInfo.InvariantCulture));


    }

    /// <summary>
    /// An unknown scene gives Vector3.zero, but a known scene without the build name throws
    /// KeyNotFoundException.
    /// </summary>
    public Vector3 getPosVecbyScene(string sceneName, string buildname)
    {
        if (patternDict.ContainsKey(sceneName))
        {

            return patternDict[sceneName][buildname];
        }
        else
        {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Each NPC needs the NpcScript that CreateNpc added. The rank text is refreshed so it shows
    /// from the first frame of the race.
    /// </summary>
    public void StartGame()
    {
        if (MainRole != null)
        {
            MainRole.GetComponent<MainRoleController>().startRun();
        }

        for (int i = 0; i < NPCRoleList.Count; i++)
        {
            NPCRoleList[i].GetComponent<NpcScript>().startRun();
        }

        SetMainUITxtMingCi();
    }


    public void SetMainUIBar(float posZ)
    {

        // Progress is a percentage of gamewinPosZ, e.g. posZ 45 with gamewinPosZ 90 gives 50. It
        // can go past 100 once the role passes the win z.
        MainUIBar.value = posZ / gamewinPosZ * 100;
        SetMainUITxtMingCi();
    }

    public void SetMainUITxtMingCi()
    {
        int FrontNpc = 0;
        int NPCCount = 0;
        // Only NPCs still in RoleState.begin are counted. Of those, the ones with a larger z than
        // the player are ahead.
        for (int i = 0; i < NPCRoleList.Count; i++)
        {
            NpcScript tempNpcScript = NPCRoleList[i].GetComponent<NpcScript>();
            if (tempNpcScript.getNowstate() == RoleState.begin)
            {
                if (MainRole.transform.position.z < tempNpcScript.getPosition().z)
                {
                    FrontNpc++;
                }
                NPCCount++;
            }
        }

        // Rank is finished NPCs plus the player's place among the running ones. For example, 1
        // finished and 4 running with 2 ahead gives 1 + (4 + 1 - 2) = 4.
        int UIPaiMin = EndGameNPCLength + (NPCCount + 1 - FrontNpc);
        MainUITxtMingCi.text = "第" + UIPaiMin + "名";
    }

    public void GameEndLiZi(System.Object obj = null)
    {
        // Fireworks always play at the player's position. The second effect plays only while
        // EndGameNPCLength is 0.
        Vector3 mainRunPos = MainRole.transform.position;
        yanhuaLizi = PoolManager.GetPrefabs("yanhua");
        yanhuaLizi.transform.position = mainRunPos;
        yanhuaLizi.GetComponent<ParticleSystem>().Play();

        if (getMe().EndGameNPCLength == 0)
        {
            win_xianLizi = PoolManager.GetPrefabs("win_xian");
            win_xianLizi.transform.position = mainRunPos;
            win_xianLizi.GetComponent<ParticleSystem>().Play();
        }
    }

    /// <summary>
    /// The looping effect is created once at 20x scale. Later calls only reactivate it and move it
    /// to the player.
    /// </summary>
    public void JiaSuLiZi()
    {
        if (jiasulizi == null)
        {
            jiasulizi = PoolManager.GetPrefabs("jiasulizi");
            jiasulizi.transform.localScale = Vector3.one * 20;
            var particlesys = jiasulizi.GetComponent<ParticleSystem>();
            particlesys.loop = true;
            particlesys.Play();
        }
        jiasulizi.SetActive(true);
        Vector3 mainRunPos = MainRole.transform.position;
        jiasulizi.transform.position = mainRunPos;
    }


    /// <summary>
    /// Same as JiaSuLiZi but a separate instance placed 10 units behind the player in z.
    /// </summary>
    public void JiaSuLiZi1()
    {
        if (jiasulizi1 == null)
        {
            jiasulizi1 = PoolManager.GetPrefabs("jiasulizi");
            jiasulizi1.transform.localScale = Vector3.one * 20;
            var particlesys = jiasulizi1.GetComponent<ParticleSystem>();
            particlesys.loop = true;
            particlesys.Play();
        }
        jiasulizi1.SetActive(true);
        Vector3 mainRunPos = MainRole.transform.position;
        mainRunPos.z -= 10;
        jiasulizi1.transform.position = mainRunPos;
    }

    public void CloseJiaSuLiZi()
    {
        if (jiasulizi != null)
        {
            jiasulizi.SetActive(false);
        }
    }

    public void CloseJiaSuLiZi1()
    {
        if (jiasulizi1 != null)
        {
            jiasulizi1.SetActive(false);
        }
    }


    /// <summary>
    /// Any current hit effect is hidden first. Random.Range(0, 100) returns 0..99, so "tanse_bai"
    /// becomes "tanse_huang" for 51..99, 49 times in 100.
    /// </summary>
    public void setliziPlaytanse(string name)
    {
        liziendtanse();

        if (name == "tanse_bai")
        {
            if (UnityEngine.Random.Range(0, 100) > 50)
            {
                name = "tanse_huang";
            }
        }

        Vector3 mainRunPos = MainRole.transform.position;

        // The pooled effect is reused only when its name equals the requested one. Otherwise the
        // old one is returned and the requested one is fetched.
        if (tanse_baiLizi == null || tanse_baiLizi.name != name)
        {
            if (tanse_baiLizi != null)
            {
                PoolManager.RemovePrefabs(tanse_baiLizi);
            }
            tanse_baiLizi = PoolManager.GetPrefabs(name);

        }
        tanse_baiLizi.SetActive(true);
        tanse_baiLizi.transform.position = mainRunPos;
        tanse_baiLizi.GetComponent<ParticleSystem>().Play();
        // Hides the effect after 0.5 s. A coroutine from an earlier call still hides whatever
        // effect is current when its own half second ends.
        StartCoroutine(IECloseDelay(liziendtanse, 0.5f));
    }

    IEnumerator IECloseDelay(Action action, float time)
    {
        yield return new WaitForSeconds(time);
        if (action != null)
        {
            action();
        }
    }

    private void liziendtanse()
    {
        if (tanse_baiLizi != null)
        {
            tanse_baiLizi.SetActive(false);
        }
    }

    /// <summary>
    /// Returns every effect object still held to the pool.
    /// </summary>
    private void RemoveLizi()
    {
        if (yanhuaLizi != null)
        {
            PoolManager.RemovePrefabs(yanhuaLizi);
        }
        if (win_xianLizi != null)
        {
            PoolManager.RemovePrefabs(win_xianLizi);
        }
        if (jiasulizi)
        {
            PoolManager.RemovePrefabs(jiasulizi);
        }
        if (jiasulizi1)
        {
            PoolManager.RemovePrefabs(jiasulizi1);
        }
        if (tanse_baiLizi)
        {
            PoolManager.RemovePrefabs(tanse_baiLizi);
        }


    }
}
