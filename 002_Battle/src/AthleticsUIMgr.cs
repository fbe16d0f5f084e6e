public class AthleticsUIMgr
{
    /// <summary>
    /// Athletics kinds, as Athletics' type: 0 the match, 1 the knockout (king).
    /// </summary>
    public enum ATHLETICS
    {
        MATCH = 0,
        KING = 1,
    }
}
