using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The race's rules, watched on level 1 (a gap, a wall, a boost pad, then the finish) every tenth of a second or frame.
public class RaceTests
{
    /// <summary>
    /// 150 samples at 0.1 s cover 15 seconds, enough to pass the finish at z -110.
    /// </summary>
    static List<(Vector3 at, string state)> Race(string commands = "")
    {
        Game.Play(Game.Prefs(), "wait 7\nclick load_start\n" + commands);
        GameObject player = MapManager.getMe().MainRole;
        List<(Vector3, string)> seen = new List<(Vector3, string)>();
        for (int i = 0; i < 150; i++)
        {
            Game.Then("wait 0.1");
            seen.Add((player.transform.position, player.GetComponent<Animator>().state));
        }
        return seen;
    }

    [Fact]
    public void JumpsTheGapsLandsClimbsTheWallAndTheBoostPadCarriesItOverTheWideGap()
    {
        List<(Vector3 at, string state)> race = Race();
        // The first road's gap (z -21 to -24): jumped, then landed on the roof past it, just into it.
        Assert.Contains(race, s => s.state == "jump" && s.at.z < -21 && s.at.z > -24);
        Assert.Contains(race, s => s.at.z < -24 && s.at.z > -36 && s.at.y > 9.6f && s.at.y < 10);
        // The wall at z -48 (roof 10 to roof 14): climbed at the wall, then run on top.
        Assert.Contains(race, s => s.state == "paqiang" && System.Math.Abs(s.at.z + 47.8f) < 0.1f);
        // Exact equality: a run on the wall's top sits at its roof height, 14.
        Assert.Contains(race, s => s.state == "run" && s.at.y == 14);
        // The pad at z -73 to -75 launches over the gap from -78 to -87 that a plain jump (6 long) can't cross.
        int launch = race.FindIndex(s => s.state.StartsWith("datiao"));
        Assert.InRange(race[launch].at.z, -75, -72.5f);
        // The player never drops below 9, so it never falls in the plain race.
        Assert.All(race, s => Assert.True(s.at.y > 9));
        Assert.True(race.Last().at.z < -110);
    }

    [Fact]
    public void SteeringOffTheRoofsFallsAndRespawnsOnTheLastRoof()
    {
        // Held to the right, the player runs along the roofs' edge (x -5) and jumps past the next roof.
        List<(Vector3 at, string state)> race = Race("wait 1.5\nswipe 100 4");
        int fall = race.FindIndex(s => s.at.x < -5.5f && s.at.y < 5);
        Assert.True(fall >= 0);
        // The respawn puts the player back at x exactly 0, which marks the sample.
        int respawn = race.FindIndex(fall, s => s.at.x == 0);
        // The respawn comes 0.1 to 0.5 seconds after the fall.
        Assert.InRange(respawn - fall, 1, 5);
        Assert.InRange(race[respawn].at.z, -37, -35.7f);
        Assert.True(race.Last().at.z < -110);
    }

    // Plays a level-1 race frame by frame until the role (1: the player, 3: an NPC) shows that animation.
    static GameObject RaceTo(string role, string animation)
    {
        Game.Play(Game.Prefs(), "wait 7\nclick load_start\n");
        // NPCs are named by their role id, so "3" finds that NPC.
        GameObject go = role == "1" ? MapManager.getMe().MainRole : MapManager.getMe().NPCRoleList.Find(npc => npc.name == role);
        while (go.GetComponent<Animator>().state != animation)
        {
            Game.Then("wait 0.03");
        }
        return go;
    }

    // Puts a box of that name at the role's middle plus the offset, held as a road piece holds its blocks,
    // lets the role meet it in a frame, and returns the role's move in the frame after.
    static Vector3 Place(GameObject role, string name, Vector3 offset, Vector3 size)
    {
        GameObject box = new GameObject(name);
        box.transform.SetParent(new GameObject("Blocks").transform);
        box.transform.parent.SetParent(new GameObject("piece").transform);
        box.transform.position = role.transform.position + Vector3.up / 2 + offset;
        box.AddComponent<BoxCollider>().size = size;
        Game.Then("wait 0.03");
        // The first wait lets the role meet the box. Only the second frame's move is measured.
        Vector3 at = role.transform.position;
        Game.Then("wait 0.03");
        return role.transform.position - at;
    }

    [Theory]
    [InlineData("1")]
    [InlineData("3")]
    public void WallSidesAndPadsMoveTheRoleByTheirSpeedsASecond(string role)
    {
        // A building side met in a jump: the role runs along it forward at its side-climb speed, 2 a second (the player's
        // sinking set to 1 so the two differ), and a side-jump box met there throws it into a jump.
        GameObject go = RaceTo(role, "jump");
        MapManager.getMe().MainRoleInfo.slideclimb.y = -1;
        // A frame here is 1/30 s, so 2 a second gives 2/30 ≈ 0.067 per frame toward -z, checked to
        // 3 decimals.
        Assert.Equal(-2 / 30f, Place(go, "build_side", new Vector3(-0.7f, 0, 0), new Vector3(1, 6, 6)).z, 3);
        Place(go, "box_sidejump", new Vector3(0, 0, -0.6f), Vector3.one);
        Assert.Equal("jump", go.GetComponent<Animator>().state);
        // A down-slip pad set to lower the role (buffy -3) lowers it by 3 a second, straight down.
        go = RaceTo(role, "run");
        BuildCFG.dict["panel_downslip"].buffy = -3;
        Vector3 slide = Place(go, "panel_downslip", new Vector3(0, -0.5f, -0.6f), new Vector3(1, 0.2f, 1));
        Assert.Equal(0, slide.x);
        // 3 a second over a 1/30 s frame gives -0.1.
        Assert.Equal(-0.1, slide.y, 3);
        // Climbing the wall with a building side met at its +x, the lock that side sets holds a steer toward -x
        // (the player's by a swipe right, the NPC's as its lane changes steer it).
        go = RaceTo(role, "paqiang");
        Game.Then("wait 0.1");
        Place(go, "build_side", new Vector3(0.7f, 0, 0), new Vector3(1, 4, 1));
        float x = go.transform.position.x;
        // Only the NPC has NpcScript. For the player the call is skipped and the swipe below
        // steers instead.
        go.GetComponent<NpcScript>()?.joyStickChange(-1, -1);
        Game.Then(role == "1" ? "swipe 100 0.2" : "wait 0.2");
        // Exact equality: the lock allows no movement at all along x.
        Assert.Equal(x, go.transform.position.x);
    }
}
