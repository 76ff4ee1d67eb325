/*
 * Component that stores a trigger name on a GameObject and has no behaviour.
 */
using UnityEngine;

public class MAPED_Region : MonoBehaviour
{
    public string trigger_name;

}
