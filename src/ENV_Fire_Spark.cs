/*
 * Adds nothing, so ENV_Manager_Base's start registration and zoom-following scale apply unchanged.
 */
using UnityEngine;

public class ENV_Fire_Spark : ENV_Manager_Base
{
	


}
