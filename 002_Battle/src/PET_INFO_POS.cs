/// <summary>
/// Position of the gained-items list in the bless reply.
/// </summary>
public enum PET_INFO_POS
{
    PIP_GET_ITEM = 0,
}
