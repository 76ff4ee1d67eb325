/*
 * Sets the integer parameter sp_int on the first Animator found on this object or its children.
 */
using UnityEngine;
using static CLEF;
using static ConstData;

public class NodeSpot : MonoBehaviour
{
    public void SetState(int value)
    {
        Animator animator = GetComponentInChildren<Animator>();
        animator.SetInteger("sp_int",value);
    }

}
