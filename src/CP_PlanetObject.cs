/*
 * SetUp hides every direct child of con_pos, because foreach over a Transform visits only its
 * immediate children.
 */
using UnityEngine;
using DG.Tweening;

public class CP_PlanetObject : MonoBehaviour
{
    public Transform con_pos;

    public void SetUp()
    {
        foreach(Transform tr in con_pos)
        {
            tr.gameObject.SetActive(false);
        }
    }
}
