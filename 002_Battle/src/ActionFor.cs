/// <summary>
/// The actType logged with a money change.
/// </summary>
public enum ActionFor
{
    ACTION_FOR_RESEARCH = 1,
}
