using System;
using Plugin;
using Resto.Front.Api;
using Resto.Front.Api.Data.Organization;

namespace Example
{
    /// <summary>
    /// Does the host's part: sets its log and operations on PluginContext, loads the plug-in and
    /// unloads it. Given fewer than three arguments, the host offers no operations.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var complete = args.Length >= 3;
            var host = new PlainHost(Console.Out,
                complete ? new Terminal { Id = Guid.NewGuid(), Name = args[0] } : null,
                complete ? new Restaurant { Name = args[1], DepartmentCode = args[2] } : null);
            PluginContext.Log = host;
            PluginContext.Operations = complete ? host : null;

            IFrontPlugin plugin = new EntryPoint();
            plugin.Dispose();
        }
    }
}
