// Stand-in for HTMLEngine's HtLogger: receives the engine's messages. It lives beside HTMLEngine.cs
// because its Log takes HtLogLevel, which that file declares in this assembly.
namespace HTMLEngine
{
    public abstract class HtLogger
    {
        public abstract void Log(HtLogLevel level, string message);
    }
}
