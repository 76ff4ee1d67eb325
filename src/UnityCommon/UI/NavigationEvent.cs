/*
 * Navigation events passed to views; CANCEL is the only one.
 */
namespace UnityCommon.UI
{
    public enum NavigationEvent
    {
        CANCEL
    }
}
