/*
 * Component storing a unit's fraction, sd_name, is_bd and create_at_start, drawn in the Scene view
 * as a 0.5 wire cube.
 */
using UnityEngine;

public class MAPED_Unit : MonoBehaviour
{
    public Fraction fraction;
    public string sd_name;
    public bool is_bd;
    public bool create_at_start = true;


    private void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(transform.position, Vector3.one * 0.5f);
    }
}
