/*
 * Forwards engine log messages to the Unity console, prefixing each with its level and choosing
 * Log, LogWarning or LogError by severity.
 */
using HTMLEngine;
using UnityEngine;

namespace HTMLEngine.NGUI
{
    /// <summary>
    /// Unity 3D log.
    /// </summary>
    public class Unity3DLogger : HtLogger
    {
        public override void Log(HtLogLevel level, string message)
        {
            switch (level)
            {
                case HtLogLevel.Debug:
                    UnityEngine.Debug.Log("[DEBUG]" + message);
                    break;
                case HtLogLevel.Info:
                    UnityEngine.Debug.Log("[INFO]" + message);
                    break;
                case HtLogLevel.Warning:
                    UnityEngine.Debug.LogWarning("[WARN]" + message);
                    break;
                case HtLogLevel.Error:
                    UnityEngine.Debug.LogError("[ERROR]" + message);
                    break;
                // Any level other than the four handled ones is dropped without output.
                default:
                    break;
            }
        }
    }
}
