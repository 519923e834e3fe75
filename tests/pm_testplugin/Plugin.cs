using UnityEngine;

// A small plugin built with the tests: its command type adds a script command, and its chan
// hears the mod's events.
public class posemod_commands_test : MonoBehaviour
{
    public void rename(GameObject obj, string name)
    {
        obj.name = name;
    }

    public void face(Transform obj, Quaternion rotation)
    {
        obj.rotation = rotation;
    }
}

public class PoseModChan
{
    public static int GameStarts, MenuOpens;

    public static void OnGameStart() { GameStarts++; }
    public static void OnOpenMenu() { MenuOpens++; }
}
