/*
 * Serializable level description: a list of wall pieces, each with an integer wall object id,
 * position, scale, rotation angles, colour, speed and range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelData
{
    public List<WallObjectData> pieces;
}

[Serializable]
public class WallObjectData
{
    public int wallObjectId;
    public CustomVector3 position;
    public CustomVector3 scale;
    public CustomVector3 eulerAngles;
    public CustomVector3 color;
    public float speed;
    public float range;
}
