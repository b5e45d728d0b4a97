/*
 * Starts and stops the plugin inside the iiko Front host. The constructor first configures Serilog
 * with a Sentry sink and a host-log sink. It then initializes the plugin context and view session,
 * and passes the subscriptions stack to the plugin's Run. Dispose reverses this: it stops the
 * plugin, pops and disposes the subscriptions in last-in-first-out order, shuts down the view
 * session and flushes Serilog. The first three of those steps are each guarded, so one failure
 * does not block the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Plugin.LogEventSinks;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry.Serilog;
using Serilog;
using Serilog.Events;
using IikoPlugin = SailPlayPlugin.Plugin;


namespace Plugin
{
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Disposables kept for shutdown; a stack, so Dispose releases them in reverse order of
        /// being pushed.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();

            // A startup failure is only logged, so the host still gets a constructed plugin even
            // if later steps were skipped.
            try
            {
                // Runs first so that the later steps and the start message can write through the
                // static Serilog Log.
                InitializeComponents();
                ViewSession.Initialize();
                IikoPlugin.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
                // Logged at Warning so it reaches the Sentry sink's event threshold and is sent as
                // an event, not only a breadcrumb.
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", Consts.ProjectName, Consts.ReleaseVersion, Consts.ReleaseType);
            }
            catch (Exception exception)
            {
                // Uses the host log directly, since Serilog may not be configured if the failure
                // came from InitializeLogger.
                PluginContext.Log.Error(exception.Message, exception);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();

            SailPlayPlugin.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Sentry(options =>
                {
                    options.Dsn = Consts.SentryDsn;
                    options.SendDefaultPii = true;
                    options.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    options.MaxBreadcrumbs = 100;
                    options.Environment = Consts.ReleaseType;
                    options.Release = Consts.ReleaseVersion;
                    // Information and above are kept as breadcrumbs attached to later events;
                    // Warning and above are sent as Sentry events.
                    options.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    options.MinimumEventLevel = LogEventLevel.Warning;
                    
                    options.DefaultTags.Add("ProjectName", Consts.ProjectName);
                    options.DefaultTags.Add("SourceName", Consts.SourceName);
                    options.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                    options.DefaultTags.Add("ReleaseType", Consts.ReleaseType);

                    // Queries the host for terminal and restaurant details while the logger is
                    // being built, so these tags ride on every Sentry event.
                    AddIikoTags(options);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(SentrySerilogOptions options)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();

            options.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            options.DefaultTags.Add("TerminalName", terminal.Name);

            var restaurant = PluginContext.Operations.GetHostRestaurant();

            options.DefaultTags.Add("RestaurantName", restaurant.Name);
            options.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }

        public void Dispose()
        {
            try
            {
                // Stop runs before the subscriptions are disposed.
                IikoPlugin.Stop();
            }
            catch (InvalidComObjectException)
            {
                // Ignore, never way to handle this
            }
            catch (Exception exception)
            {
                PluginContext.Log.Error(exception.Message, exception);
            }

            // Each pop has its own try, so one failing subscription does not keep the rest from
            // being disposed.
            while (subscriptions.Any())
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                    // Ignore, never way to handle this
                }
                catch (Exception exception)
                {
                    PluginContext.Log.Error(exception.Message, exception);
                }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception exception)
            {
                PluginContext.Log.Error(exception.Message, exception);
            }

            // Flushes pending Serilog events to Sentry and the host sink; the closing message then
            // uses the host log directly, because Serilog is closed.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
