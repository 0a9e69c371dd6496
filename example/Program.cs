// The start: does the host's part and no more. It points the save folder at a folder of its
// own, places the main expansion file there, registers the scenes, starts at scene 0 and plays
// the first level as a player would, then prints what the game computed.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        // The first argument, if given, is the save folder; otherwise a new name under the temp
        // path ending in a GUID in "N" form (32 hex digits, no dashes), so each run uses a folder
        // no earlier run has used.
        string folder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "tileworld-" + Guid.NewGuid().ToString("N"));
        // Set before any other call below, so everything that reads the data path sees this
        // folder.
        Application.persistentDataPath = folder;
        string expansionFolder = GooglePlayDownloader.GetExpansionFilePath();
        Directory.CreateDirectory(expansionFolder);
        // Writes 16 zero bytes under the main file name, so a file of that name exists in the
        // expansion folder.
        File.WriteAllBytes(Path.Combine(expansionFolder, GooglePlayDownloader.mainFileName), new byte[16]);
        Engine.echoLog = false;

        Scenes.Register();
        Engine.LoadScene(0);
        // Each half-second run lets the newly loaded scene build its buttons before Press searches
        // for them; Press throws if the named button is missing.
        Engine.Run(0.5f);
        Press("Play");
        Engine.Run(0.5f);
        Press("Start");
        Engine.Run(0.5f);

        // Dominoes sorted by z, lowest first; the tap lands on the screen point of the lowest one.
        GameObject[] stones = Row();
        Engine.Tap(Camera.main.WorldToScreenPoint(stones[0].transform.position));
        for (int i = 0; i < stones.Length; i++)
        {
            Engine.Run(0.3f);
            // The stone falls forward onto the next one, as the physics would tip it.
            stones[i].transform.rotation = Quaternion.Euler(80f, 0f, 0f);
        }
        // In the level scene the last domino stands at z = 6, so +8 along z sends it past the
        // notice trigger at z = 7 toward the portal at z = 8.
        Rigidbody last = stones[stones.Length - 1].GetComponent<Rigidbody>();
        last.velocity = new Vector3(0f, 0f, 8f);

        Button next = null;
        // Steps at most 1000 frames; next stays null until WinCanvas is active, because
        // GameObject.Find returns only active objects, and the loop ends once its Continue button
        // is enabled.
        for (int frame = 0; frame < 1000 && (next == null || !next.enabled); frame++)
        {
            Engine.Step();
            // The OK button exists only while a notice is open; pressing it runs the notice's
            // Close, which restores the time scale it found and destroys the notice.
            if (GameObject.Find("OK") != null)
            {
                Console.WriteLine("notice: " + GameObject.Find("InfoNotice(Clone)").GetComponentsInChildren<Text>()[0].text);
                Press("OK");
            }
            GameObject win = GameObject.Find("WinCanvas");
            if (win != null) next = win.transform.Find("Continue").GetComponent<Button>();
        }

        foreach (string line in Engine.log) Console.WriteLine("log: " + line);
        // Slots are indexed by build index - 1, and the level is registered as scene 2, so its
        // results are in slot 1.
        LevelData level1 = LevelCounter.levelsData[1];
        Console.WriteLine("lives: " + LevelCounter.lives);
        Console.WriteLine("dominos: " + LevelCounter.dominos);
        Console.WriteLine("level reached: " + LevelCounter.level);
        Console.WriteLine("trophy: " + level1.trophy);
        Console.WriteLine("score: " + level1.bestScore + " (time " + Score("TimeScore") + ", topple " + Score("ToppleScore") + ", bonus " + Score("BonusPenalty") + ", total " + Score("TotalScore") + ", reward " + Score("Reward") + ")");
        Console.WriteLine("best time: " + TimeUtil.SecondsToMinutesAndSeconds(level1.bestTime));
        Console.WriteLine("save file: " + SaveLoad.SavePath);
        // Exit code 1 when the engine logged errors or Continue never became enabled within the
        // frame cap; 0 otherwise.
        if (Engine.errors.Count > 0 || next == null || !next.enabled)
        {
            Console.WriteLine("The level did not finish.");
            return 1;
        }
        return 0;
    }

    static void Press(string buttonName)
    {
        // Takes the first button whose name matches exactly, in whatever order FindObjectsOfType
        // returns them.
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (button.name == buttonName)
            {
                button.Press();
                return;
            }
        }
        throw new InvalidOperationException("No button " + buttonName);
    }

    static GameObject[] Row()
    {
        DominoData[] all = UnityEngine.Object.FindObjectsOfType<DominoData>();
        // Ascending z, the same order LinkDominoes uses to chain the dominoes.
        Array.Sort(all, (a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
        return Array.ConvertAll(all, d => d.gameObject);
    }

    static string Score(string name)
    {
        // The score labels are found by the object names WinCanvas gives them.
        return GameObject.Find(name).GetComponent<Text>().text;
    }
}
