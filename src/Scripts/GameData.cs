/*
 * Static level and mode settings that keep their values across scene loads.
 */
using UnityEngine;

public static class GameData
{
    public static int nowLevel = 1;
    public static bool normalGameMode = true;
}
