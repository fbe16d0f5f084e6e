/// <summary>
/// Act numbers that Role's timers and level-up use (the request codes of NetAct).
/// </summary>
public enum Action
{
    ACTION_TASK_BUTTON = 502,           // task hand-in from the NPC dialog
    ACTION_USE_PHYSICAL_POWER = 654,    // stamina
    ACTION_PETHOME_PRODUCT = 1224,      // homeland produce points
    ACTION_PETHOME_ACTIVE = 1225,       // homeland action points
    ACTION_TASK_BUTTON_POP = 2652,      // run-rings task hand-in from the NPC dialog
    ACTION_ADD_COPY_MAP_VIGOR = 2875,   // copy map vigor
}
