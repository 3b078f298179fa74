/*
 * Serializable save record holding coins and per-level status for JsonUtility.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class Data
{
    public int coins;

    public List<LevelStatus> levelStatus;
}
