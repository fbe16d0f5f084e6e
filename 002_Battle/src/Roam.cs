public class Roam
{
    /// <summary>
    /// Family positions as Role.PositionFamily holds them: 0 is an ordinary member, with no rights.
    /// </summary>
    public class POSITION_FACTION
    {
        public const int PF_NONE = 0;
    }
}
