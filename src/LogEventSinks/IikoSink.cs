/*
 * Forwards each Serilog event to the iiko host log by rendering its message text and picking the
 * host log method from the event level.
 */
using System;
using Resto.Front.Api;
using Serilog.Core;
using Serilog.Events;
namespace Plugin.LogEventSinks
{
    public class IikoSink : ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;

        public IikoSink(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage(_formatProvider);

            // Only Error events pass their exception along; on any other level the exception is
            // dropped and only the rendered text is written.
            if (logEvent.Level == LogEventLevel.Error && logEvent.Exception != null)
            {
                PluginContext.Log.Error(message, logEvent.Exception);
            }
            else if (logEvent.Level == LogEventLevel.Error)
            {
                PluginContext.Log.Error(message);
            }
            else if (logEvent.Level == LogEventLevel.Information)
            {
                PluginContext.Log.Info(message);
            }
            else
            {
                // Warning and every level not matched above, including Fatal, Debug and Verbose,
                // end up here.
                PluginContext.Log.Warn(message);
            }
        }
    }
}
