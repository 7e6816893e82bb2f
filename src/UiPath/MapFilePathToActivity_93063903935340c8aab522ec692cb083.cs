/*
 * Turns a workflow file path into a new activity instance, recognizing only a root-level Main.xaml
 * and returning null for anything else.
 */
using System;
using System.Activities;

namespace UiPath
{
    public static class MapFilePathToActivity_93063903935340c8aab522ec692cb083
    {
        public static Activity MapFilePathToActivity(string relativePath)
        {
            // Null stays null; "sub\Main.xaml" becomes "sub/Main.xaml", which does not match.
            relativePath = relativePath?.Replace("\\\\", "\\").Replace('\\', '/');
            if (relativePath == "Main.xaml")
            {
                // Creates type Excel.Main from assembly Excel_Main and unwraps the returned
                // handle.
                return (Activity)Activator.CreateInstance("Excel_Main", "Excel.Main").Unwrap();
            }
            return null;
        }
    }
}
