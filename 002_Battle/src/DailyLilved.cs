/// <summary>
/// Liveness schedule ids (Family.LivenessListEnum's numbers).
/// </summary>
public enum DailyLilved
{
    EM_FAMILY = 4,
}
