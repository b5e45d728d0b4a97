/*
 * Holds compile-time settings shared by the plugin: the licence module id, the Sentry and log
 * endpoints, and the project, source and release labels attached to every Serilog event.
 */
namespace Plugin
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 21016318;
        public const string SentryDsn = "https://SENTRY_PUBLIC_KEY@sentry.example/15";
        public const string ElkUrl = "https://logs.elk.example";
        public const string ReleaseVersion = "10.7";
        public const string ReleaseType = "dev";
        public const string ProjectName = "iiko-sailplay";
        public const string SourceName = "plugin";
        
        public const string PluginName = "SailPlayPlugin";
    }
}
