/*
 * Player turret unit that adds nothing to STG_Unit's inherited behavior.
 */
using UnityEngine;

public class BD_PlayerTurret:STG_Unit
{

}
