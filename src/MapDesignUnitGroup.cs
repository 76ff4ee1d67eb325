/*
 * Serializable group settings read and written by MapDesign; units is not serialized and is
 * refilled by MapDesign.LoadUnit from each unit's group name.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MapDesignUnitGroup
{
    public string name;
    public Vector2 wpos;
    public bool rd_unit;
    public float force;
    public bool gen_pickable = true;
    public float radius = 5;
    public Fraction fraction = Fraction.MONSTER;

    [System.NonSerialized]
    public List<MapDesignUnit> units = new List<MapDesignUnit>();
}
