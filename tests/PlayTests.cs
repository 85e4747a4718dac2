/*
 * Each test starts a fresh run with Game.Play on a new prefs file and feeds it text commands:
 * wait, click, swipe, key, scene and show. It then checks the printed screens, the game's
 * singletons and its config tables. Game.Then continues the same run, so a test can step time and
 * read positions between commands. Restart resets every static the game holds, so the attribute
 * below stops tests from running in parallel over that shared state.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test for each thing the game does, each played through the start's scenes and the game's own scripts.
public class PlayTests
{
    /// <summary>
    /// Seven seconds gets past the load screen, which still shows at one second, into the main
    /// scene; twenty seconds after load_start is enough for level 1 to finish with no input.
    /// </summary>
    const string Boot = "wait 7\n";
    const string Race = "click load_start\nwait 20\n";

    /// <summary>
    /// Cuts the output at each "&gt; show" and drops what came before the first, so "a&gt; show
    /// b&gt; show c" gives [" b", " c"].
    /// </summary>
    static string[] Screens(string output)
    {
        return output.Split("> show").Skip(1).ToArray();
    }

    [Fact]
    public void LoadScreenLoadsTheGameThenOpensTheMainScene()
    {
        // A phone whose locale writes decimals with a comma reads the config's dot decimals all the same.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        string[] screens = Screens(Game.Play(Game.Prefs(), "wait 1\nshow\nwait 6\nshow"));
        Assert.Contains("[UILoad]\n  pro_bar value=", screens[0]);
        Assert.DoesNotContain("[UILoad]", screens[1]);
        Assert.Contains("[UIMain] c_state=1", screens[1]);
        // Assert.Equal on the keys also checks their order, so each table must enumerate its rows
        // in the config's order.
        Assert.Equal(new float[] { 1, 4, 5, 6 }, GameCFG.dict.Keys);
        Assert.Equal(new[] { "panel_jump", "panel_downslip", "box_sidejump", "box_Surmount" }, BuildCFG.dict.Keys);
        Assert.Equal(new[] { 1, 2, 3 }, RoleCFG.dict.Keys);
        Assert.Equal(new[] { 1, 2, 3, 4 }, NpcCFG.dict.Keys);
        Assert.Equal(new[] { 1, 2, 3 }, LevelCFG.dict.Keys);
        Assert.Equal(1.5f, BuildCFG.dict["panel_jump"].buffz);
        Assert.Equal(new Vector3(0, 10.5f, -1), LevelCFG.dict[1].roleinitpos.GetoffsetPos());
        foreach (string prefab in new[] { "startPlane", "endPlane", "jiantou", "yanhua", "win_xian", "jiasulizi", "tanse_bai", "tanse_huang", "road_gap", "road_wall", "road_boost" })
        {
            Assert.NotNull(ResourcesManager.getMe().GetPrefabs(prefab));
        }
        // dynamic reaches getNameId on both row types without a shared type; every role and NPC
        // row must name a loaded role prefab.
        Assert.All(RoleCFG.vec.Concat<object>(NpcCFG.vec), cfg => Assert.NotNull(ResourcesManager.getMe().GetRolePrefabs(((dynamic)cfg).getNameId())));
    }

    [Fact]
    public void LevelOneIsBuiltWithTheRunnersOnTheStartPlane()
    {
        string screen = Game.Play(Game.Prefs(), Boot + "show");
        // The player stands centred and the two NPCs 1.5 to either side, all at y 10 and z -1.
        Assert.Contains("player 1 at (0.00, 10.00, -1.00) stand", screen);
        Assert.Contains("npc 2 at (1.50, 10.00, -1.00) stand", screen);
        Assert.Contains("npc 3 at (-1.50, 10.00, -1.00) stand", screen);
        Assert.Contains("camera follows 1", screen);
        MapManager map = MapManager.getMe();
        Assert.Equal(new[] { "road_gap", "road_wall", "road_boost" }, map.patternDict.Keys);
        Assert.Equal(new Vector3(0, 10, -20.7f), map.getPosVecbyScene("road_gap", "build_all_0"));
        Assert.Equal(-110, map.gamewinPosZ);
        Assert.Single(map.JiantouArr);
    }

    [Fact]
    public void MainMenuShowsTheSavedGoldRunsItsAdTimersAndExits()
    {
        string screen = Game.Play(Game.Prefs(gold: 120), Boot + "show\nwait 61\nclick tuichuBtn\nshow");
        Assert.Contains("txt_gold: \"120\"", screen);
        // Pieces minus one counts occurrences: five banners and one full-screen ad across the 68
        // seconds waited.
        Assert.Equal(5, screen.Split("(ad) banner").Length - 1);
        Assert.Single(screen.Split("(ad) full screen").Skip(1));
        Assert.EndsWith("(quit)\n", screen);
    }

    [Fact]
    public void RaceWithNoInputReachesTheFinishAndWins()
    {
        string screen = Game.Play(Game.Prefs(), Boot + Race + "show");
        // c_state 0 is the win state, with 100 gold as its reward; a loss shows c_state 1 with
        // failText instead.
        Assert.Contains("[UIResult] c_state=0\n  winText: \"100\"", screen);
    }

    [Fact]
    public void SwipingSteersThePlayerSideways()
    {
        Game.Play(Game.Prefs(), Boot + "click load_start\nwait 2\nswipe 100 0.5");
        // A positive swipe moves the player toward -x, about one unit in half a second.
        Assert.InRange(MapManager.getMe().MainRole.transform.position.x, -1.2f, -0.8f);
        Game.Then("swipe -100 1");
        Assert.InRange(MapManager.getMe().MainRole.transform.position.x, 0.8f, 1.2f);
    }

    [Fact]
    public void FasterRunnersWaitForThePlayerThenFinishFirst()
    {
        Game.Play(Game.Prefs(level: 2), Boot + "click load_start");
        MapManager map = MapManager.getMe();
        float lead = 0;
        // 200 steps of 0.1 s; lead is the most the furthest-ahead NPC (lowest z, as runners head
        // to -z) ever got past the player.
        for (int i = 0; i < 200; i++)
        {
            Game.Then("wait 0.1");
            lead = System.Math.Max(lead, map.MainRole.transform.position.z - map.NPCRoleList.Min(npc => npc.transform.position.z));
        }
        // The NPCs pull ahead but never by more than 16.5, which shows them holding back.
        Assert.InRange(lead, 14, 16.5f);
        string screen = Game.Then("show");
        Assert.Equal(2, MapManager.getMe().EndGameNPCLength);
        Assert.Contains("[UIResult] c_state=1\n  failText", screen);
    }

    [Fact]
    public void FinishOrbitsTheCameraThenTheResultPaysAndOpensTheNextLevel()
    {
        string[] screens = Screens(Game.Play(Game.Prefs(), Boot + Race + "show"));
        Assert.True(GameObject.Find("yanhua").GetComponent<ParticleSystem>().isPlaying);
        screens = screens.Concat(Screens(Game.Then("click btn_win\nshow"))).ToArray();
        Assert.Contains("camera rests", screens[0]);
        Assert.Contains("RewardBtn", screens[0]);
        Assert.Contains("[UIMain] c_state=1", screens[1]);
        Assert.Contains("txt_gold: \"100\"", screens[1]);
        Assert.Contains("player 1 at (0.00, 10.00, -1.00) stand", screens[1]);
        Assert.Equal(2, DataManager.getMe().UserLevel);
        Assert.Equal(new[] { "road_wall", "road_gap", "road_boost" }, MapManager.getMe().m_CurLevelMapList);
        // The main scene opened again after the tools scene: the finish is answered once, as in the first.
        screens = Screens(Game.Play(Game.Prefs(), Boot + "scene Tools\nscene MainScene\nwait 1\n" + Race + "show"));
        Assert.Contains("RewardBtn", screens[0]);
    }

    [Fact]
    public void SkinShopBuysARoleWithEnoughGoldAndRefusesWithout()
    {
        // 150 gold is short of item 2's price of 200, so the refusal tip shows.
        string refused = Game.Play(Game.Prefs(gold: 150), Boot + "click btn_skin\nclick list_0/2/btn_buy\nwait 0.3\nshow");
        Assert.Contains("text_word: \"金币不足\"", refused);
        Assert.Contains("btn_buy: \"200\"", refused);
        string bought = Game.Play(Game.Prefs(gold: 250), Boot + "click btn_skin\nclick list_0/2/btn_buy\nshow\nclick btn_home\nshow");
        string[] screens = Screens(bought);
        // Buying also equips: item 2 shows use, the preview holds role 3, and 250 minus 200 leaves
        // 50.
        Assert.Contains("[2] SkinItem\n      load_icon icon=ui://main/roleicon3\n      use", screens[0]);
        Assert.Contains("role 3 at (100.00, 0.00, 0.00)", screens[0]);
        Assert.Contains("txt_gold: \"50\"", screens[1]);
        Assert.Contains("player 3 at (0.00, 10.00, -1.00)", screens[1]);
    }

    [Fact]
    public void TrialSkinIsOfferedFromLevelThreeAndClosingItRacesWithOnesOwn()
    {
        string[] screens = Screens(Game.Play(Game.Prefs(level: 3), Boot + "click load_start\nshow\nclick btn_close\nwait 1\nshow"));
        Assert.Contains("[UIShiYong]", screens[0]);
        Assert.Contains("btn_shiyongad", screens[0]);
        // Either role 2 or 3 may be offered, so the pattern accepts both.
        Assert.Matches("role [23] at \\(110.00", screens[0]);
        Assert.Contains("[UIMain] c_state=2", screens[1]);
        // Closing the offer starts the race (c_state 2) with the saved role 1.
        Assert.Contains("player 1 at", screens[1]);
    }

    [Fact]
    public void TipsShowOneAfterAnother()
    {
        // With no gold the buy is refused and, with no video watched, the ad fails, so two tips
        // queue: the first shows at 0.2 s, the second by 0.8 s, none by 1.8 s.
        string[] screens = Screens(Game.Play(Game.Prefs(), Boot + "click btn_skin\nclick list_0/2/btn_buy\nclick list_0/1/btn_ad\nwait 0.2\nshow\nwait 0.6\nshow\nwait 1\nshow"));
        Assert.Contains("text_word: \"金币不足\"", screens[0]);
        Assert.Contains("text_word: \"视频出问题了，稍后再试！\"", screens[1]);
        Assert.DoesNotContain("text_word", screens[2]);
    }

    [Fact]
    public void ProgressSurvivesARestartAndAPlusKClearsIt()
    {
        string prefs = Game.Prefs();
        // One prefs file across Plays: what a race saves to it is read back by the next fresh run.
        Game.Play(prefs, Boot + Race + "click btn_win");
        string kept = Game.Play(prefs, Boot + "show");
        Assert.Contains("txt_gold: \"100\"", kept);
        Assert.Equal(2, DataManager.getMe().UserLevel);
        // Holding A and K together for 0.2 s clears the saved player back to level 1 with no gold.
        Game.Play(prefs, Boot + "key A+K 0.2");
        string cleared = Game.Play(prefs, Boot + "show");
        Assert.Contains("txt_gold: \"0\"", cleared);
        Assert.Equal(1, DataManager.getMe().UserLevel);
    }

    [Fact]
    public void RaceSoundsPlay()
    {
        string screen = Game.Play(Game.Prefs(), Boot + Race);
        foreach (string sound in new[] { "(sound) button", "(sound) bgm (loop)", "(sound) jump", "(sound) speed", "(sound stops) bgm", "(sound) complete" })
        {
            Assert.Contains(sound, screen);
        }
        Assert.DoesNotContain("(vibrate)", screen);
    }

    [Fact]
    public void RewardVideoAnswersThroughTheAndroidBridge()
    {
        string notWatched = Game.Play(Game.Prefs(), Boot + Race + "click btn_winad\nwait 0.2\nshow");
        Assert.Contains("(ad) reward video", notWatched);
        // Unwatched, the reward stays at 100 and a failure tip shows; watched, it is tripled to
        // 300 and saved as the gold.
        Assert.Contains("winText: \"100\"", notWatched);
        Assert.Contains("text_word: \"视频出问题了，稍后再试！\"", notWatched);
        string watched = Game.Play(Game.Prefs(), Boot + Race + "click btn_winad\nwait 0.2\nshow", rewardVideoWatched: true);
        Assert.Contains("winText: \"300\"", watched);
        Assert.Equal(300, DataManager.getMe().UserGold);
        string canvas = Game.Play(Game.Prefs(), Boot + "scene Tools\nwait 0.1\nclick Button\nshow");
        Assert.Contains("text Text: \"Android返回unity显示\"", canvas);
    }

    [Fact]
    public void PrototypeRunnerStartsOnAAndJumpsOffThePlane()
    {
        string[] screens = Screens(Game.Play(Game.Prefs(), Boot + "scene Tools\nwait 0.5\nshow\nkey A 0.1\nwait 3\nshow"));
        // Before A the runner stands still; three seconds after it, the runner is past z -6 and
        // mid-jump.
        Assert.Contains("runner role_1(Clone) at (20.00, 9.90, -1.00)\n", screens[0]);
        GameObject runner = UnityEngine.Object.FindObjectOfType<RoleController>().gameObject;
        Assert.True(runner.transform.position.z < -6);
        Assert.Equal("jump", runner.GetComponent<Animator>().state);
    }

    [Fact]
    public void LevelDesignHelperWritesItsMarkersBackOnA()
    {
        Game.Play(Game.Prefs(), Boot + "scene Tools\nwait 0.1");
        Transform build = GameObject.Find("road_gap(Clone)").transform.Find("Blocks/build_all_1");
        Transform marker = build.Find("role_1(Clone)");
        Transform childPos = build.Find("child_pos");
        Assert.Equal(childPos.position, marker.position);
        marker.localPosition += new Vector3(1, 0.5f, 0);
        Game.Then("key A 0.1");
        // Both are children of build and start at one position, so child_pos took the marker's
        // moved local position, its old one plus (1, 0.5, 0).
        Assert.Equal("(1.00, 10.50, -5.70)", childPos.localPosition.ToString());
        // Unity's overloaded == reports a destroyed object as null, so the marker was removed.
        Assert.True(marker == null);
        // build.parent.parent is the road_gap clone, as the path ran Blocks/build_all_1; the
        // helper component is gone from it.
        Assert.Null(build.parent.parent.GetComponent<ChildPosEditor>());
    }
}
