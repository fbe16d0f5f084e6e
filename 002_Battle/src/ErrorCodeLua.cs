/// <summary>
/// Results of the copy-map requests.
/// </summary>
public class ErrorCodeLua
{
	public const int ERRORCODE_SUCCEED = Sdk.NetSender.RESULT_SUCCESS;
}
