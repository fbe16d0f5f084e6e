/// <summary>
/// The debug switch that shows the frame rate and the teaching click areas.
/// </summary>
public class FPS
{
    public static bool isShowFPS = false;

    public static void ShowHideFps()
    {
        isShowFPS = !isShowFPS;
    }
}
