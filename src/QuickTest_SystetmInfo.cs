/*
 * Creates a new object carrying a Debug_System_Info component when the script starts.
 */
using UnityEngine;

public class QuickTest_SystetmInfo : QuickTestScript
{
    public override void OnStart()
    {
        base.OnStart();
        new GameObject("DebugSystemInfo", typeof(Debug_System_Info));
    }
}
