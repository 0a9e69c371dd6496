using System;
using UnityEngine;

/// <summary>Pieces of level scenes for the tests, built as a level's scene file would hold them.</summary>
public static class Levels
{
    /// <summary>A level with GameController, the main camera over Ground_Box, and the given objects.</summary>
    public static void Start(Action objects, int buildIndex = 2, bool withLevelStart = false)
    {
        Host.StartLevel(() =>
        {
            Scenes.LevelController();
            Scenes.MainCamera(new Vector3(0f, 10f, 10f));
            if (withLevelStart) Scenes.LevelStartCanvas();
            objects();
        }, buildIndex);
    }

    /// <summary>A domino carrying its own data component, as pieces placed without SetupDomino.</summary>
    public static T Domino<T>(string name, Vector3 position, DominoType type, bool glow = true) where T : DominoData
    {
        GameObject go = Scenes.Domino(name, null, position);
        T data = go.AddComponent<T>();
        data.dominoType = type;
        if (glow) data.particleEffect = Scenes.Effect(name + "Glow");
        return data;
    }

    /// <summary>A domino that floats once toppled, until tapped.</summary>
    public static DominoData_Shootable Floater(string name, Vector3 position)
    {
        DominoData_Shootable floater = Domino<DominoData_Shootable>(name, position, DominoType.Floater);
        floater.nextInLine = floater.gameObject;
        return floater;
    }

    public static GameObject Marker(string name, Vector3 position, params Type[] components)
    {
        GameObject go = Scenes.Obj(name, null, components);
        go.transform.position = position;
        return go;
    }

    public static void Topple(Component domino)
    {
        domino.transform.rotation = Quaternion.Euler(80f, 0f, 0f);
    }

    public static GameObject Glow(Component domino, string effectName)
    {
        return domino.transform.Find(effectName + "(Clone)").gameObject;
    }
}
