/*
 * Lets a UI view answer a NavigationEvent with a bool result.
 */
namespace UnityCommon.UI
{
    public interface IView
    {
        bool OnEvent(NavigationEvent navigationEvent);
    }
}
