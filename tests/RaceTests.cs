using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The race's rules, watched on level 1 (a gap, a wall, a boost pad, then the finish) every tenth of a second.
public class RaceTests
{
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
        Assert.Contains(race, s => s.state == "run" && s.at.y == 14);
        // The pad at z -73 to -75 launches over the gap from -78 to -87 that a plain jump (6 long) can't cross.
        int launch = race.FindIndex(s => s.state.StartsWith("datiao"));
        Assert.InRange(race[launch].at.z, -75, -72.5f);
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
        int respawn = race.FindIndex(fall, s => s.at.x == 0);
        Assert.InRange(respawn - fall, 1, 5);
        Assert.InRange(race[respawn].at.z, -37, -35.7f);
        Assert.True(race.Last().at.z < -110);
    }
}
