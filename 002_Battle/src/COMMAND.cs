/// <summary>
/// Server command numbers; the number is in the name.
/// </summary>
public enum COMMAND
{
    SERVER_COMMAND_GET_COMMAND_551 = 551,
    SERVER_COMMAND_REFINE_JEWEL_2604 = 2604,
}
