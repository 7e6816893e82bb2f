// Stand-in for Windows Workflow Foundation (System.Activities), which Mono does not have:
// only the base type that UiPath's MapFilePathToActivity returns.
namespace System.Activities
{
    public abstract class Activity
    {
    }
}
