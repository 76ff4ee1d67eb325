/*
 * Reports a zero upgrade cost for any command equipment and performs no upgrade.
 */
using UnityEngine;

public class STG_CMD_UPGRADE : MonoBehaviour
{
    public int total_upgrade_count = 0;

    public float GetUpgradeCost(EqCmd eq)
    {
        return 0f;
    }

    public void TryToUpgrade(EqCmd eq)
    {
    }

}
