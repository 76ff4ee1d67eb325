/*
 * Facility data subclass with no members of its own, so base behaviour applies.
 */
using UnityEngine;

public class FacilityData_DIG : FacilityData
{

}
