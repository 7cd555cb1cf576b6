// Stand-in for the Windows shell's Shell32 automation class, which exists on Windows only. Only
// the members that MainWindow and Search call are here. A service counts as running once
// ServiceStart has started it in this process; Open hands its text to the system's default
// handler through the shell.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Shell32
{
    public class ShellClass
    {
        private static List<string> s_StartedServices = new List<string>();

        public object IsServiceRunning(string ServiceName)
        {
            lock (s_StartedServices)
            {
                return s_StartedServices.Contains(ServiceName);
            }
        }

        public object ServiceStart(string ServiceName, object Persistent)
        {
            lock (s_StartedServices)
            {
                if (!s_StartedServices.Contains(ServiceName))
                {
                    s_StartedServices.Add(ServiceName);
                }
            }
            return true;
        }

        /// <summary>
        /// Opens a folder or a link such as search-ms: with whatever the system has for it.
        /// </summary>
        public void Open(object vDir)
        {
            ProcessStartInfo info = new ProcessStartInfo(vDir.ToString());
            info.UseShellExecute = true;
            Process.Start(info);
        }
    }
}
