/*
 * Empty component with no fields or behaviour, usable only as an attachable type.
 */
using UnityEngine;


public class LUT_MANAGER : MonoBehaviour
{

}
