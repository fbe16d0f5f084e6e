/// <summary>
/// How much of a role's json Role.SetDataByJson reads: everything, or the login part.
/// </summary>
public enum RoleJsonDataType
{
    AllData = 0,
    LoginData = 1,
}
