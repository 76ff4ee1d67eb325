/*
 * Adds nothing, so ENV_Manager_Base's start registration and zoom-following scale apply unchanged.
 */
using UnityEngine;

public class ENV_Star_Sky : ENV_Manager_Base
{

	//=============================================================
	//기본 override
	//=============================================================


}
