/*
 * Component holding a float sum, starting at 0, and a fraction that defaults to MONSTER.
 */
using UnityEngine;

public class RDGroup : MonoBehaviour
{
    public float sum = 0;
    public Fraction fraction = Fraction.MONSTER;
}
