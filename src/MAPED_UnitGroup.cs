/*
 * UnitGroupData pairs an sd_name with a count, 1 by default. MAPED_UnitGroup holds a list of these
 * together with a fraction, a radius and two flags.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UnitGroupData
{
    public string sd_name;
    public int num=1;

}

public class MAPED_UnitGroup : MonoBehaviour
{
    
    public Fraction fraction;
    public float radius;
    public bool create_at_start;
    public bool add_to_cmd;

    public List<UnitGroupData> group_data;
}
