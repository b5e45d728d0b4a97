// Stand-in for Awesome.Iiko.ViewSession, the library that hosts the plug-in's windows; its UI is not rebuilt.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
