using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Plays the game through the start's scenes and commands, as a fresh run of the program would.
static class Game
{
    // A new PlayerPrefs file holding a saved player of that level and gold.
    public static string Prefs(int level = 1, int gold = 0)
    {
        string path = Path.GetTempFileName();
        string player = "{\"UserName\":\"p\",\"UserID\":\"0\",\"UserLevel\":" + level + ",\"UserGold\":" + gold + ",\"UserRoleID\":1}";
        // UserBaseInfo holds the player as a JSON string inside the outer object, so the inner
        // text is serialized a second time to escape its quotes.
        File.WriteAllText(path, "{\"UserBaseInfo\":" + System.Text.Json.JsonSerializer.Serialize(player) + "}");
        return path;
    }

    // Restarts the program on the prefs file and plays the commands; returns what it printed.
    public static string Play(string prefs, string commands, bool rewardVideoWatched = false)
    {
        Restart();
        PlayerPrefs.path = prefs;
        AndroidJavaObject.rewardVideoWatched = rewardVideoWatched;
        StringWriter output = new StringWriter();
        Program.Play(new StringReader(commands), output);
        Assert.Empty(Host.errors);
        return output.ToString();
    }

    // Goes on with the run the last Play started.
    public static string Then(string commands)
    {
        StringWriter output = new StringWriter();
        Program.Run(new StringReader(commands), output);
        Assert.Empty(Host.errors);
        return output.ToString();
    }

    static Dictionary<FieldInfo, object> initial;

    // Ends the last run's objects and sets every static of the program back to how a new process starts it:
    // values as they were first initialized, collections emptied.
    public static void Restart()
    {
        Assembly[] program = { typeof(GameManager).Assembly, Assembly.Load("EventModule"), typeof(GameObject).Assembly, typeof(FairyGUI.GObject).Assembly };
        // The snapshot is taken once, on the first Restart, before any run has changed a static.
        // Later calls reuse it.
        if (initial == null)
        {
            initial = new Dictionary<FieldInfo, object>();
            // Open generic types are skipped because they have no static storage of their own to
            // read.
            foreach (Type type in program.SelectMany(assembly => assembly.GetTypes()).Where(type => !type.IsGenericTypeDefinition))
            {
                // Forces the static constructor now, so the values captured are the initialized
                // ones rather than defaults.
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                // Constants are skipped because they can't be set.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(field => !field.IsLiteral))
                {
                    initial[field] = field.GetValue(null);
                }
            }
        }
        // Walks a copy, so the loop holds even if destroying removes entries from Host.objects.
        foreach (GameObject go in Host.objects.ToArray())
        {
            Host.DestroyNow(go);
        }
        foreach (var (field, value) in initial)
        {
            // The captured collection is the very instance still in the field, so clearing it
            // empties it. Contents put there by an initializer are lost too.
            value?.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(value, null);
            // Readonly fields can't be reassigned, so for them the Clear above is the only reset.
            if (!field.IsInitOnly)
            {
                field.SetValue(null, value);
            }
        }
        Host.log = TextWriter.Null;
    }
}
