/*
 * Declares a skill type with no behavior beyond the base Skill.
 */
using UnityEngine;

public class SK_CHARGE_ALL_SKILL : Skill
{
}
