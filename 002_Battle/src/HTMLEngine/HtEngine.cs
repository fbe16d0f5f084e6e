// Stand-in for HTMLEngine's HtEngine: holds the registered device, logger and link colours. It lives
// beside HTMLEngine.cs because its Log takes HtLogLevel and its logger is an HtLogger, both in this assembly.
using HTMLEngine.NGUI;

namespace HTMLEngine
{
    public static class HtEngine
    {
        public static HtColor DefaultLinkColor;
        public static HtColor LinkHoverColor;
        public static float LinkPressedFactor;

        static NGUIDevice device;
        static HtLogger logger;

        public static void RegisterDevice(NGUIDevice newDevice)
        {
            device = newDevice;
        }

        public static void RegisterLogger(HtLogger newLogger)
        {
            logger = newLogger;
        }

        // Passes the message to the registered logger; without one it is dropped.
        public static void Log(HtLogLevel level, string message)
        {
            if (logger != null)
            {
                logger.Log(level, message);
            }
        }
    }
}
