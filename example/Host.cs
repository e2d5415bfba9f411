// The host's commands: the player's finger, UI button presses, the GUI, frames, scenes, pause and the
// contacts that Unity's physics would report while the vacuum runs down a stage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public static void Start()
    {
        Engine.RegisterScene(0, Scenes.Game);
        Engine.RegisterScene(1, Scenes.Map);
        Engine.RegisterScene(2, Scenes.AdTest);
        Load(0);
    }

    // A scene is loaded and plays its first quarter second: it fades in, as after the game's own scene changes.
    static void Load(int scene)
    {
        Scr_Fade.SetScene(scene);
        Engine.LoadScene(scene);
        Frames(15);
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Step();
    }

    public static void Command(string line)
    {
        string[] w = line.Split(' ', 2);
        string arg = w.Length > 1 ? w[1] : "";
        switch (w[0])
        {
            case "load": Load(int.Parse(arg)); break;
            case "frames": Frames(int.Parse(arg)); break;
            case "tap": Input.Touch(360, 640); Frames(1); Input.Lift(); break;
            case "steer":
                Input.Touch(360, 640); Frames(1);
                Input.Touch(float.Parse(arg), 640); Frames(30);
                Input.Lift();
                break;
            case "press": Press(arg); break;
            case "gui": Engine.guiPressed = arg; Frames(1); Engine.guiPressed = null; break;
            case "run": Run(); break;
            case "pause": Engine.Pause(true); break;
            case "resume": Engine.Pause(false); break;
            case "state": Console.Write(State()); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    // A UI button's OnClick: calls a public method of the live component, with a bool or int where given.
    static void Press(string arg)
    {
        string[] w = arg.Split(' ');
        string[] name = w[0].Split('.');
        Component target = Engine.objects.SelectMany(g => g.GetComponentsInChildren<Component>()).FirstOrDefault(c => c.GetType().Name == name[0]);
        MethodInfo m = target == null || name.Length < 2 ? null : target.GetType().GetMethod(name[1]);
        if (m == null) { Console.WriteLine("press: no " + w[0] + " here"); return; }
        object[] args = null;
        if (w.Length > 1) args = new object[] { bool.TryParse(w[1], out bool b) ? b : (object)int.Parse(w[1]) };
        try { m.Invoke(target, args); }
        catch (TargetInvocationException e) { Console.WriteLine(w[0] + ": " + e.InnerException); }
    }

    // The vacuum runs the rest of the current stage: it touches, nearest first, each live ball, enemy and bomb
    // of the stage within its half-width; an enemy takes the balls it carries; then it touches the Stop and
    // the balls it still carries touch the stage's cup.
    static void Run()
    {
        if (Engine.scene != 0 || !scr_Game.bl_start || scr_Game.stageNow >= scr_Perm.i_stages) { Console.WriteLine("run: nothing to run"); return; }
        Collider body = scr_Player.box;
        if (!body.enabled) { Console.WriteLine("run: the vacuum is stopped"); return; }
        scr_Cup cup = scr_Game.scr_cup[scr_Game.stageNow];
        Transform stage = cup.transform.parent, player = scr_Player.tr;
        float half = stage.GetChild(0).localScale.z / 2, reach = 2 * player.localScale.x, x = player.position.x;
        var carried = new List<Collider>();
        foreach (GameObject g in Engine.objects.Where(g => g.activeInHierarchy && (g.tag == "Ball" || g.tag == "Enemy" || g.tag == "BOOM")
                && Math.Abs(g.transform.position.z - stage.position.z) <= half && Math.Abs(g.transform.position.x - x) <= reach)
            .OrderBy(g => g.transform.position.z).ToList())
        {
            Collider c = g.GetComponent<Collider>();
            if (!c.enabled) continue;
            Physics.Touch(body, c);
            if (g.tag == "Ball") carried.Add(c);
            if (g.tag == "Enemy")
            {
                foreach (Collider ball in carried) Physics.Touch(ball, c);
                carried.Clear();
            }
            Physics.Part(body, c);
        }
        player.position = new Vector3(x, 0, cup.stop.position.z);
        Physics.Touch(body, cup.stop.GetComponent<Collider>());
        foreach (Collider ball in carried) Physics.Touch(ball, cup.GetComponent<Collider>());
    }

    public static string State()
    {
        var s = new System.Text.StringBuilder();
        foreach (GameObject g in Engine.objects)
        {
            Text t = g.GetComponent<Text>();
            if (t != null && g.activeInHierarchy && t.text != "") s.AppendLine(g.name + ": " + t.text);
        }
        s.AppendLine("level " + (scr_Perm.i_level + 1) + ", gems " + scr_Perm.i_gems + ", score " + scr_Game.i_score
            + ", stage " + (scr_Game.stageNow + 1) + "/" + scr_Perm.i_stages + ", difficulty " + scr_Perm.difficulty);
        return s.ToString();
    }
}
