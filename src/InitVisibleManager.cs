/*
 * On Awake, every object in this hierarchy with InitVisible is switched on or off by its
 * init_visible flag.
 */
using UnityEngine;

public class InitVisible : MonoBehaviour
{
    public bool init_visible = false;
}

public class InitVisibleManager : MonoBehaviour
{
    public void Awake()
    {
        // Passing true also finds inactive objects.
        InitVisible[] list = GetComponentsInChildren<InitVisible>(true);
        foreach(InitVisible v in list)
        {
            v.gameObject.SetActive(v.init_visible);
        }
    }
}
