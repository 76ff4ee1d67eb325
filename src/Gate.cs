/*
 * Opens the gate by firing the animator's open trigger.
 */
using UnityEngine;

public class Gate : MonoBehaviour
{
    public Animator ani;

    public void Open()
    {
        ani.SetTrigger("open");
    }
}
