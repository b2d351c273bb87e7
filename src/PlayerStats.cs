using UnityEngine;

public struct PlayerStats
{
    // This is a simple struct for storing player statistics.
    // How many points they have?
    public int score;

    // How many cats they have landed so far?
    public int cats_landed;

    // How many throws they have made?
    public int throws;

    // What were their evaluation ratings?
    public int[] level_evaluations;

    // What was the maximum combo multiplier (bonus) they have achieved?
    public int max_combo;

    /// <summary>
    /// Evaluations hold three entries, all starting at 0, as do the other counters.
    /// </summary>
    public PlayerStats(int score)
    {
        this.score = score;
        this.cats_landed = 0;
        this.throws = 0;
        this.max_combo = 0;
        this.level_evaluations = new int[3];
    }
}
