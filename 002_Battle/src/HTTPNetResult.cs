/// <summary>
/// Results of an HTTP request: 0 success, 1 a logic error whose text is in strData.
/// </summary>
public class HTTPNetResult
{
    public const int RE_SUCC = 0;
    public const int RE_LOGIC_ERR = 1;
}
