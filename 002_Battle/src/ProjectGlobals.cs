public class ProjectGlobals
{
    /// <summary>
    /// Results of an HTTP request.
    /// </summary>
    public enum HttpResult
    {
        SUCESS = 0,
        FAIL = 1,
    }
}
