// Stand-in for the player that runs the built game: it loads the "menu" scene, then reads the typed
// commands, one a line: look, click N, press NAME, wait S (seconds of game time). End of input ends it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    public const float Frame = 0.02f;
    static List<GameObject> shown = new List<GameObject>();

    static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        SceneManager.LoadScene("menu");
        Engine.Step(Frame);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            if (words[0] == "look") Console.Write(Look());
            else if (words[0] == "click" && int.TryParse(arg, out int n) && n >= 0 && n < shown.Count) Click(shown[n]);
            else if (words[0] == "press" && Find(arg) != null) Press(arg);
            else if (words[0] == "wait" && float.TryParse(arg, out float seconds)) Wait(seconds);
            else if (words[0] != "") Console.WriteLine("commands: look, click N (of the last look), press NAME, wait SECONDS");
        }
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Frame); i++) Engine.Step(Frame);
    }

    public static GameObject Find(string name) => Engine.Objects().FirstOrDefault(g => g.name == name);

    /// <summary>Clicks a UI button by its object's name; one frame passes.</summary>
    public static void Press(string name)
    {
        Find(name).GetComponent<Button>()?.Press();
        Engine.Step(Frame);
    }

    /// <summary>Clicks an object of the scene (OnMouseDown); one frame passes.</summary>
    public static void Click(GameObject go)
    {
        if (go != null) Engine.Send(go, "OnMouseDown");
        Engine.Step(Frame);
    }

    /// <summary>The screen in words: the active objects, numbered for click.</summary>
    public static string Look()
    {
        shown = Engine.Objects().ToList();
        var s = new StringBuilder();
        for (int i = 0; i < shown.Count; i++)
        {
            GameObject g = shown[i];
            s.Append($"{i} {g.name} {g.transform.position}");
            if (g.tag != "Untagged") s.Append(" tag=" + g.tag);
            foreach (Component c in g.components)
            {
                if (c is Text t) s.Append($" text=\"{t.text}\"");
                if (c is Image im) s.Append($" fill={im.fillAmount:0.##}");
                if (c is SpriteRenderer sr) s.Append($" sprite={sr.sprite?.name}" + (sr.color.g > sr.color.r ? " green" : ""));
                if (c is Button b) s.Append($" enabled={b.enabled}");
                if (c is MonoBehaviour m && m.GetType().Namespace == null)
                    s.Append($" {m.GetType().Name}{{" + string.Join(" ", m.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                        .Where(f => f.FieldType.IsPrimitive || f.FieldType == typeof(string)).Select(f => f.Name + "=" + f.GetValue(m))) + "}");
            }
            s.AppendLine();
        }
        return s.ToString();
    }
}
