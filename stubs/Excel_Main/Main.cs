// Stand-in for the Main workflow that UiPath Studio (the host) compiles from the project's Main.xaml
// into the assembly Excel_Main; the xaml is not in this repository.
namespace Excel
{
    public class Main : System.Activities.Activity
    {
    }
}
