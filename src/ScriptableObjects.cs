/*
 * Declares two asset types the editor can store. One holds the list of achievement definitions,
 * and the other describes a doodad prop to scatter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//////////////////////////////////////Achievements Data Store/////////////////////////////////////////////
[Serializable]
public class AchievementScriptableData : ScriptableObject
{
    public List<AchievementsManager.AchievementData> achievementData;
}
//////////////////////////////////DoodadData///////////////////////////////////////////////////////////
[Serializable]
public class DoodadData : ScriptableObject
{
    /// <summary>
    /// Prefab, number of copies, a rotation range in degrees, and minimum and maximum bounds for
    /// each axis.
    /// </summary>
    public GameObject DoodadPrefab;
    public int Number;
    public Vector3 RotationMin;//in degrees
    public Vector3 RotationMax;//in degrees
    public float MinX;
    public float MaxX;
    public float MinY;
    public float MaxY;
    public float MinZ;
    public float MaxZ;
}
