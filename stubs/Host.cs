// Stand-in for the host program's plug-in API (Resto.Front.Api), which no registry serves: only what
// the plug-in calls, and a plain host that writes its log to a TextWriter.
using System;
using System.IO;
using Resto.Front.Api.Data.Organization;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Error(string message, Exception exception);
    }

    public interface IOperationService
    {
        Terminal GetHostTerminal();
        Restaurant GetHostRestaurant();
    }

    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IOperationService Operations { get; set; }
    }

    public sealed class PlainHost : ILog, IOperationService
    {
        private readonly TextWriter writer;
        private readonly Terminal terminal;
        private readonly Restaurant restaurant;

        public PlainHost(TextWriter writer, Terminal terminal, Restaurant restaurant)
        {
            this.writer = writer;
            this.terminal = terminal;
            this.restaurant = restaurant;
        }

        public void Info(string message) => writer.WriteLine("Info " + message);
        public void Warn(string message) => writer.WriteLine("Warn " + message);
        public void Error(string message) => writer.WriteLine("Error " + message);
        public void Error(string message, Exception exception) => writer.WriteLine("Error " + message + " " + exception.Message);
        public Terminal GetHostTerminal() => terminal;
        public Restaurant GetHostRestaurant() => restaurant;
    }
}

namespace Resto.Front.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}

namespace Resto.Front.Api.Data.Organization
{
    public sealed class Terminal
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    public sealed class Restaurant
    {
        public string Name { get; set; }
        public string DepartmentCode { get; set; }
    }
}
