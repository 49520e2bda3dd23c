/*
 * Holds this scene's medal thresholds for finishing time and death count, reachable through a
 * static instance set in Awake; PauseFinishManager copies them in its Start.
 */
using UnityEngine;

public class LevelData : MonoBehaviour
{
    public static LevelData instance;

    [Header("Times")]
    public float bronzeTime;
    public float silverTime;
    public float goldTime;

    [Space(5)]
    [Header("Deaths")]
    public int bronzeDeaths;
    public int silverDeaths;
    public int goldDeaths;

    private void Awake()
    {
        instance = this;
    }
}
