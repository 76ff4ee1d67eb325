/*
 * Adds nothing to FacilityData; it inherits Init and the empty save and load hooks.
 */
using UnityEngine;

public class FacilityData_GIFT : FacilityData
{

}
