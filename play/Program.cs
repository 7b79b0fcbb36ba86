/*
 * Runs one level as a text game. It checks the optional map argument, builds the scene, advances
 * one frame and prints the screen. It then reads one command per line and turns each into Host
 * input, then prints again. A line that does not parse prints the command list instead of the
 * screen.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does Unity's part for one level. Builds the scene, runs frames and feeds the commands read from
/// standard input, one a line, printing the screen as text after each.
/// </summary>
public static class Program
{
    /// <summary>
    /// Each frame advanced here lasts 1/30 s.
    /// </summary>
    private const float sFrame = 1 / 30f;
    private const string sCommands = "commands: wait S | tap X Y | drag X1 Y1 X2 Y2 | scroll V | key Escape | tower N (1-10)";

    public static int Main(string[] args)
    {
        int map = 0;
        // With no argument, map stays 0, which builds map 1. One argument must be a whole number
        // from 1 to 27, and anything else exits with code 1.
        if (args.Length > 1 || args.Length == 1 && (!int.TryParse(args[0], out map) || map < 1 || map > 27))
        {
            Console.WriteLine("usage: dotnet run --project play -- [MAP 1-27]");
            return 1;
        }
        LevelScene.build(map);
        Host.frame(sFrame);
        print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A line that is empty or only spaces is skipped without being echoed.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            if (command(words))
            {
                print();
            }
            else
            {
                Console.WriteLine(sCommands);
            }
        }
        return 0;
    }

    private static bool command(string[] words)
    {
        // The key name must match a KeyCode member exactly, for example "Escape".
        if (words.Length == 2 && words[0] == "key" && Enum.TryParse(words[1], out KeyCode key))
        {
            Host.key(key);
            return true;
        }
        // Any argument that is not a number becomes NaN, and the whole command is then rejected.
        float[] n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToArray();
        if (n.Any(float.IsNaN))
        {
            return false;
        }
        // The verb and the argument count together pick the case, so "tap 5" or "wait 1 2" fall
        // through to false.
        switch (words[0] + " " + n.Length)
        {
            case "wait 1":
                Host.run(n[0]);
                return true;
            case "tap 2":
                Host.press(n[0], n[1]);
                Host.release();
                return true;
            case "drag 4":
                Host.press(n[0], n[1]);
                for (int i = 1; i <= 10; i++)
                {
                    // The drag reaches the target in ten even steps. For example, "drag 0 0 100
                    // 50" moves through (10, 5), (20, 10) and so on to (100, 50).
                    Host.move(n[0] + (n[2] - n[0]) * i / 10, n[1] + (n[3] - n[1]) * i / 10);
                }
                Host.release();
                return true;
            case "scroll 1":
                Host.scroll(n[0]);
                return true;
            case "tower 1":
                // Tower numbers outside 1 to 10 are rejected. A fractional number is cut down by
                // the int cast, so 2.7 selects 2.
                if (n[0] < 1 || n[0] > 10)
                {
                    return false;
                }
                GameObject.Find("Script").GetComponent<InitCanvas>().clickTower((int)n[0]);
                Host.frame(sFrame);
                return true;
        }
        return false;
    }

    /// <summary>Active texts under Canvas, open panels, camera, tower bases, marker, enemies and sounds played.</summary>
    private static void print()
    {
        Transform canvas = GameObject.Find("Canvas").transform;
        printTexts(canvas, "Canvas");
        // Canvas children 2 to 5 are pnTower, pnTowerOption, pnPause and pnResult in the order
        // LevelScene builds them.
        Console.WriteLine("  open: " + string.Join(" ", Enumerable.Range(2, 4).Select(canvas.GetChild)
            .Where(panel => panel.gameObject.activeSelf).Select(panel => panel.name)));
        Camera camera = Camera.main;
        Console.WriteLine("  camera " + camera.transform.position);
        // Child 3 of the map is its TowerBase holder.
        Transform bases = GameObject.Find("Map").transform.GetChild(3);
        string line = "  bases:";
        for (int i = 0; i < bases.childCount; i++)
        {
            Vector3 point = camera.WorldToScreenPoint(bases.GetChild(i).position);
            line += string.Format(" {0} ({1:F0}, {2:F0})", i, point.x, point.y);
            if (bases.GetChild(i).childCount > 0)
            {
                // A built tower is the base's first child, and its child 1 is the Range that
                // carries the model.
                TowerModel model = bases.GetChild(i).GetChild(0).GetChild(1).GetComponent<TowerRange>().mModel;
                line += " " + LevelScene.sTowerTypes[model.state - 1] + " " + model.level;
            }
            // The line is printed after every fifth base, so the 20 bases appear as four rows that
            // match the grid.
            if (i % 5 == 4)
            {
                Console.WriteLine(line);
                line = "        ";
            }
        }
        GameObject marker = GameObject.Find("Banner");
        Console.WriteLine("  marker: " + (marker == null ? "none" : marker.transform.position.ToString()));
        Console.WriteLine("  enemies: " + GameObject.Find("Enemy").Listchild().Count);
        Console.WriteLine("  sounds: " + string.Join(" ", Host.sPlayed.Distinct()));
        // Clearing the list after each print means every screen lists only the sounds played since
        // the previous one.
        Host.sPlayed.Clear();
    }

    private static void printTexts(Transform parent, string path)
    {
        foreach (Transform child in parent)
        {
            // An inactive object hides its whole subtree, even children that are active
            // themselves.
            if (child.gameObject.activeSelf)
            {
                Text text = child.GetComponent<Text>();
                if (text != null && !string.IsNullOrEmpty(text.text))
                {
                    Console.WriteLine("  " + path + "/" + child.name + ": " + text.text.Replace("\n", " | "));
                }
                printTexts(child, path + "/" + child.name);
            }
        }
    }
}
