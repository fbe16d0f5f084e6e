/// <summary>
/// Accept conditions of a common task (cond1..cond5 of the task data).
/// </summary>
public enum ACCEPTCOND_TASK
{
    ROLE_FINISH_TASK = 1,
    NEED_TEAM = 2,
    TEAM_SEX = 3,
    TEAM_COUNT = 4,
    NEED_NICKNAME = 5,
}
