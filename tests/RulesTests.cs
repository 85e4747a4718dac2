/*
 * Calls the game's classes directly, each test first putting the statics back with Game.Restart.
 * The tests cover both event managers, DataManager's gold, level, owned roles and ad counts, the
 * config parsers, the level wrap and the video unlock. The extern alias tells the event module's
 * EventManager apart from the game's own, both taking the module's event types.
 */
extern alias module;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using EventDele = module::EventDele;
using EventType = module::EventType;
using UserInfoEventType = module::UserInfoEventType;

// The rules the game rests on: events, saved progress, the config tables and the level order.
public class RulesTests
{
    [Fact]
    public void EventsRunEveryHandlerUntilItIsTurnedOff()
    {
        Game.Restart();
        List<string> heard = new List<string>();
        EventDele first = obj => heard.Add("first " + obj);
        EventDele second = obj => heard.Add("second " + obj);
        EventManager.GameOn(EventType.StartGame, first);
        EventManager.GameOn(EventType.StartGame, second);
        EventManager.GameUserInfoOn(UserInfoEventType.UserInfoEvent_SkinToMain, first);
        EventManager.GameRun(EventType.StartGame, 1);
        EventManager.GameUserInfoRun(UserInfoEventType.UserInfoEvent_SkinToMain, 2);
        EventManager.GameOff(EventType.StartGame, first);
        EventManager.GameUserInfoOff(UserInfoEventType.UserInfoEvent_SkinToMain, first);
        EventManager.GameRun(EventType.StartGame, 3);
        EventManager.GameUserInfoRun(UserInfoEventType.UserInfoEvent_SkinToMain, 4);
        EventManager.GameRun(EventType.EndGame, 5);
        // Traced: run 1 reaches both StartGame handlers and run 2 the user-info one; after both
        // offs, run 3 reaches only second, run 4 nobody, and EndGame, with no handler, adds
        // nothing and does not throw.
        Assert.Equal(new[] { "first 1", "second 1", "first 2", "second 3" }, heard);
        // The event module's copy, which also posts to the notification centre: each handler still runs once.
        heard.Clear();
        module::EventManager.GameOn(EventType.StartGame, first);
        module::EventManager.GameRun(EventType.StartGame, 6);
        module::EventManager.GameOff(EventType.StartGame, first);
        module::EventManager.GameRun(EventType.StartGame, 7);
        Assert.Equal(new[] { "first 6" }, heard);
    }

    static DataManager FreshDataManager(string prefs)
    {
        Game.Restart();
        PlayerPrefs.path = prefs;
        // Fills only the role table, from the part after the first '！' of the third '￥' section of
        // the config file, before the DataManager is added.
        RoleCFG.initCfg(File.ReadAllText(Application.streamingAssetsPath + "/Txt/gameConfig.txt").Split('￥')[2].Split('！')[1]);
        return new GameObject().AddComponent<DataManager>();
    }

    [Fact]
    public void GoldAddsWhatIsSetAndTheLevelOnlyGoesUpByOne()
    {
        DataManager data = FreshDataManager(Game.Prefs(gold: 50));
        data.UserGold = 30;
        data.UserGold = -20;
        data.UserLevel = 5;
        data.UserLevel = 0;
        Assert.Equal(60, data.UserGold);
        // Traced: 50 plus 30 is 80, minus 20 is 60, so setting adds; setting 5 takes level 1 only
        // to 2, and setting 0 does not lower it.
        Assert.Equal(2, data.UserLevel);
    }

    [Fact]
    public void OwnedRolesAndAdCountsRoundTripThroughPlayerPrefs()
    {
        string prefs = Game.Prefs();
        DataManager data = FreshDataManager(prefs);
        Assert.Equal("存储成功", data.SetUserHasRole(3));
        Assert.Equal("已经拥有", data.SetUserHasRole(3));
        // Role 1 counts as owned though only role 3 was stored.
        Assert.Equal("已经拥有", data.SetUserHasRole(1));
        data.AddUserRoleAdInfo(2, 1);
        data.AddUserRoleAdInfo(2, 1);
        // A second manager on the same file must read back both owned roles and role 2's two ad
        // views, with 0 for a role never watched.
        data = FreshDataManager(prefs);
        Assert.Equal(new[] { 1, 3 }, data.M_UserHasRoleInfoDic.Keys);
        Assert.Equal(2, data.GetUserRoleAdInfo(2));
        Assert.Equal(0, data.GetUserRoleAdInfo(3));
    }

    [Fact]
    public void ConfigRowsFillTheirTablesAndTheFirstRowOfAnIdStays()
    {
        Game.Restart();
        // Two rows share id 2: the first, role_2, stays and the second adds nothing, not even to
        // vec.
        RoleCFG.initCfg("2&role_2&8&{\"x\":1,\"y\":5,\"z\":6}&{\"x\":2,\"y\":5,\"z\":6}&{\"x\":3,\"y\":5,\"z\":6}&4&{\"x\":0,\"y\":2,\"z\":2}&1&2&7&10&Ninja\n2&role_9&1&{}&{}&{}&1&{}&0&0&0&0&Other");
        NpcCFG.initCfg("1&role_3&6&{\"x\":0,\"y\":5,\"z\":6}&{}&{}&4&{}&1&2&3&15&10");
        LevelCFG.initCfg("1&road_gap|road_wall&{\"initbuild\":\"startPlane\",\"offsetPos\":\"0|10.5|-1\"}&[{\"id\":1,\"scene\":\"startPlane\",\"initbuild\":\"startPlane\",\"offsetPos\":\"1.5|10|-1\"}]&0|0|-6&100&20|50");
        GameCFG.initCfg("6&4");
        BuildCFG.initCfg("panel_jump&0&7&1.5&2");
        LotteryCFG.initCfg("1&2&gold&0.5");
        RoleCFG role = RoleCFG.dict[2];
        Assert.Single(RoleCFG.vec);
        Assert.Equal(("role_2", 2, 8f, 1, 2, "7", "Ninja"), (role.name, role.getNameId(), role.speed, (int)role.getState, role.need, role.icon, role.rolename));
        Assert.Equal(new Vector3(3, 5, 6), role.rightjump);
        NpcCFG npc = NpcCFG.dict[1];
        // getNameId comes from the name, not the id: role_3 gives 3 on row id 1.
        Assert.Equal((3, 6f, 15f, 10f), (npc.getNameId(), npc.speed, npc.distance, npc.gravity));
        LevelCFG level = LevelCFG.dict[1];
        // failGold stays the raw "20|50" text, while offsetPos "0|10.5|-1" is split into a
        // Vector3.
        Assert.Equal(("road_gap|road_wall", "startPlane", 100, "20|50"), (level.road, level.roleinitpos.initbuild, level.winGold, level.failGold));
        Assert.Equal(new Vector3(0, 10.5f, -1), level.roleinitpos.GetoffsetPos());
        Assert.Equal(new Vector3(1.5f, 10, -1), level.npc[0].GetoffsetPos());
        Assert.Equal("4", GameCFG.dict[6].value);
        Assert.Equal((7f, 1.5f, 2f), (BuildCFG.dict["panel_jump"].buffy, BuildCFG.dict["panel_jump"].buffz, BuildCFG.dict["panel_jump"].time));
        Assert.Equal(("gold", 0.5f), (LotteryCFG.dict[1].value, LotteryCFG.dict[1].weight));
    }

    [Fact]
    public void LevelsPastTheTableWrapToItsLastRows()
    {
        Game.Play(Game.Prefs(level: 4), "wait 7");
        Assert.Equal(new[] { "road_boost", "road_gap" }, MapManager.getMe().m_CurLevelMapList);
        // Level 4 lies past the table's three rows and is played on row 3.
        Assert.Equal(3, MapManager.getMe().MainRoleInfo.levelcfg.id);
    }

    [Fact]
    public void ARoleUnlocksAfterTheRewardVideosItNeeds()
    {
        string screen = Game.Play(Game.Prefs(), "wait 7\nclick btn_skin\nclick list_0/1/btn_ad\nshow\nclick list_0/1/btn_ad\nshow", rewardVideoWatched: true);
        // After one watched video the role shows 1 of the 2 it needs; the second unlocks it and
        // makes it the role in use.
        Assert.Contains("btn_ad: \"1/2\"", screen);
        Assert.Contains("[1] SkinItem\n      load_icon icon=ui://main/roleicon2\n      use", screen);
        Assert.Equal(2, DataManager.getMe().UserRoleID);
        Assert.True(DataManager.getMe().M_UserHasRoleInfoDic.ContainsKey(2));
    }
}
