// Stands in for the COM interop assembly of the Windows Script Host object model (IWshRuntimeLibrary), as far
// as Utility.CreateShortcutLnk uses it: the calls go late-bound to the "WScript.Shell" COM class, so they work
// where Windows Script Host is installed and throw elsewhere.
using System;
using System.Reflection;

namespace IWshRuntimeLibrary
{
    public interface IWshShell
    {
        object CreateShortcut(string PathLink);
    }

    public interface IWshShortcut
    {
        string TargetPath { set; }
        int WindowStyle { set; }
        string Description { set; }
        string IconLocation { set; }
        void Save();
    }

    public class WshShellClass : IWshShell
    {
        private readonly object shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell", true));

        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(Call(shell, "CreateShortcut", BindingFlags.InvokeMethod, PathLink));
        }

        internal static object Call(object target, string name, BindingFlags kind, params object[] args)
        {
            return target.GetType().InvokeMember(name, kind, null, target, args);
        }
    }

    internal class WshShortcut : IWshShortcut
    {
        private readonly object link;

        internal WshShortcut(object link)
        {
            this.link = link;
        }

        public string TargetPath { set => Set("TargetPath", value); }
        public int WindowStyle { set => Set("WindowStyle", value); }
        public string Description { set => Set("Description", value); }
        public string IconLocation { set => Set("IconLocation", value); }

        public void Save()
        {
            WshShellClass.Call(link, "Save", BindingFlags.InvokeMethod);
        }

        private void Set(string name, object value)
        {
            WshShellClass.Call(link, name, BindingFlags.SetProperty, value);
        }
    }
}
