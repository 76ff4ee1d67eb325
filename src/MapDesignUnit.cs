/*
 * Placed-unit record holding a position, sd_name, optional group, fraction and station flag.
 */
using UnityEngine;

[System.Serializable]
public class MapDesignUnit
{
    public Vector2 wpos;
    public string sd_name;
    public MapDesignUnitGroup group;
    public Fraction fraction = Fraction.MONSTER;
    public bool station = true;
}
