/*
 * Holds the level and role settings for a run. InitRoleVO picks a level config from the user's
 * level, then copies the current role's config, fixing each sign with Mathf.Abs whatever sign the
 * config holds.
 */
using System.Collections.Generic; using UnityEngine;  

public class RoleVO
{

    public RoleCFG roleCfg;  //属性配置
    public LevelCFG levelcfg;//当前关卡配置
    public List<string> levelmapArr;//场景地图集合      //非实时数据
    public float movespeed = 0;//移动速度
    public Vector3 frontjump = Vector3.zero;//正常跳跃属性
    public Vector3 leftjump = Vector3.zero;//左侧跳跃属性
    public Vector3 rightjump = Vector3.zero;//右侧跳跃属性
    public float upclimb = 0;//上升属性
    public Vector3 slideclimb = Vector3.zero;//下滑属性

    public void InitRoleVO()
    {
        updateLevel();
    }

    private void updateLevel()
    {

        int userNowLevel = DataManager.Instance.UserLevel;
        int _levelIndex = 0;
        int levelCount = LevelCFG.vec.Count;
        if (userNowLevel > levelCount)
        {//超过配置表上限，随机取区间
            // Levels past the table cycle through indices 3..levelCount. With 10 entries, level 13
            // gives 3%8=3, so index 5, and level 18 gives 8%8=0, so index 10. A table of two
            // entries makes the modulus zero and throws.
            int suiji = (userNowLevel - levelCount) % (levelCount - 2);
            if(suiji == 0)
            {
                _levelIndex = levelCount;
            }
            else {
                _levelIndex = suiji +2;
            }
        }
        else
        {
            _levelIndex = userNowLevel;
        }

        levelcfg = LevelCFG.dict[_levelIndex];
        setRoleCFG();
    }

    private void setRoleCFG()
    {
        RoleCFG _nowRolecfg = DataManager.getMe().GetUserNowRole();
        roleCfg = RoleCFG.dict[_nowRolecfg.id];
        // A config speed of 5 or -5 both become -5 here, and each component below gets its sign
        // the same way.
        movespeed = -Mathf.Abs(roleCfg.speed);
        frontjump.x = -Mathf.Abs(roleCfg.frontjump.x);
        frontjump.y = Mathf.Abs(roleCfg.frontjump.y);
        frontjump.z = -Mathf.Abs(roleCfg.frontjump.z);

        leftjump.x = Mathf.Abs(roleCfg.leftjump.x);
        leftjump.y = Mathf.Abs(roleCfg.leftjump.y);
        leftjump.z = -Mathf.Abs(roleCfg.leftjump.z);

        rightjump.x = -Mathf.Abs(roleCfg.rightjump.x);
        rightjump.y = Mathf.Abs(roleCfg.rightjump.y);
        rightjump.z = -Mathf.Abs(roleCfg.rightjump.z);
        upclimb = Mathf.Abs(roleCfg.upclimb);
        slideclimb.x = -Mathf.Abs(roleCfg.slideclimb.x);
        slideclimb.y = -Mathf.Abs(roleCfg.slideclimb.y);
        slideclimb.z = -Mathf.Abs(roleCfg.slideclimb.z);
    } 
}
