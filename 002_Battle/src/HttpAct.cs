/// <summary>
/// Numeric action codes for battle requests: debug entry, scene random and story battles, replay,
/// and the turn exchange of prepare, send, batch send and turn end.
/// </summary>
public class HttpAct
{
    public static short ACT_DEBUG_ENTER_BATTLE = 20006;
    public static short ACT_DEBUG_STORY_BATTLE = 20009;
    public static short ACT_SCENE_RAN_BATTLE = 1552;
    public static short ACT_SCENE_STORY_BATTLE = 1553;

    public static short ACT_DEBUG_BATTLE_REPLAY = 3001;//回放
    //请求
    public static short ACT_PREPARE_COMMAND = 9000;//要求提交指令
    public static short ACT_SEND_COMMAND = 9001;//发送单个战

    public static short ACT_BATCH_COMMAND = 9003;//发送批量指令
    public static short ACT_TURN_END = 9002;//回合结束
}
