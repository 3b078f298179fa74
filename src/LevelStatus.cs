/*
 * Serializable per-level save entry: id, unlock state, follow-up unlock ids, plays and highscore.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelStatus
{
    public int levelId;
    public bool unlocked;
    public List<int> unlockOnFinish;
    public int timesPlayed;
    public int currentHighscore;
}
