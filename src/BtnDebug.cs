/*
 * Hides its GameObject at start unless debugging is allowed.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnDebug : MonoBehaviour
{
    void Start()
    {
        gameObject.SetActive(SingletonCMN<GlobalObject>.self.allow_debug);
    }
}
