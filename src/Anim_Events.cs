/*
 * Lets an animation event stop the linked particle system, if one is assigned.
 */
using UnityEngine;

public class Anim_Events : MonoBehaviour
{
    public ParticleSystem PS;

    void StopPS()
    {
        if(PS != null)
        {
            PS.Stop();
        }
    }
}
