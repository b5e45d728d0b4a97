/*
 * Copies the host's operation service into a static property that stays null until Initialize
 * runs.
 */
using Resto.Front.Api;

namespace SailPlayPlugin
{
    public static class PluginContext
    {
        public static IOperationService Operations { get; private set; }

        public static void Initialize()
        {
            Operations = Resto.Front.Api.PluginContext.Operations;
        }
    }
}
