/*
 * Declares a command effect with no members beyond those CmdEffect supplies.
 */
using UnityEngine;

public class Effect_SMN_ON_KILL : CmdEffect
{

}
