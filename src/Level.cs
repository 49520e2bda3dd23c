/// <summary>
/// Serializable progress record for one level, plus the container of every level and the easy-mode
/// flag that SaveLoadSystem converts to and from JSON. When no collectable flags are passed, a
/// Level gets three unset ones, matching the three collectables FinishCount reads.
/// </summary>
[System.Serializable]
public class Level
{
    public bool completed;
    public Medals medal;
    public bool hiddenCompleted;

    public int[] checkpoint;
    public bool[] collectedCollectables;

    public float time;

    public Level(bool completed, Medals medal, int[] checkpoint, bool hiddenCompleted = false, bool[] collectedCollectables = null, float time = 0)
    {
        this.completed = completed;
        this.medal = medal;
        this.hiddenCompleted = hiddenCompleted;

        this.checkpoint = checkpoint;
        this.collectedCollectables = collectedCollectables == null ? new bool[3] : collectedCollectables;

        this.time = time;
    }
}

public class Save
{
    public bool isEasyMode;
    public Level[] levels;

    public Save(bool isEasyMode, Level[] levels)
    {
        this.isEasyMode = isEasyMode;
        this.levels = levels;
    }
}
