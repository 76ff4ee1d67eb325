/*
 * Facility data subclass that adds nothing and keeps every base behaviour.
 */
using UnityEngine;

public class FacilityData_BUY_SELL : FacilityData
{
}
