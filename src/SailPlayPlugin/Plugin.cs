/*
 * Writes the module's start and stop lines through Serilog's static Log. Run keeps the project
 * name for Stop and logs the name, the release and the host terminal's name.
 */
using System;
using System.Collections.Generic;
using Serilog;

namespace SailPlayPlugin
{
    public static class Plugin
    {
        private static string project;

        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
        {
            project = projectName;
            // PluginContext here is SailPlayPlugin.PluginContext, so Initialize must run before
            // Run; otherwise Operations is null and this line throws NullReferenceException.
            var terminal = PluginContext.Operations.GetHostTerminal();
            Log.Information("{ProjectName} {ReleaseVersion} ({ReleaseType}) runs on terminal {TerminalName}", projectName, releaseVersion, releaseType, terminal.Name);
        }

        public static void Stop()
        {
            Log.Information("{ProjectName} stopped", project);
        }
    }
}
