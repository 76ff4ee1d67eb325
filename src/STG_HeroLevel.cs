/*
 * Holds a hero's level, its current experience and the experience required, which defaults to 100.
 */
using UnityEngine;

public class STG_HeroLevel : MonoBehaviour
{
    public int hero_level;
    public float hero_exp;
    public float hero_exp_req = 100;

    public void InterfaceAddExp(float exp)
    {
    }

    bool AddExpAndCheck(float exp)
    {
        return false;
    }
}
