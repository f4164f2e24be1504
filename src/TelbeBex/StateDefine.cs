/*
 * Defines game state identifiers, the stage sequences for a single state and for a state machine,
 * and the results a processing step can return.
 */
namespace TelbeBex
{
    public enum StateType
    {
        None,

        Game_Launcher,
        Game_Ready,
        Game_Play,
        Game_Pause,
        Game_GameOver,
    }

    public enum StateStage
    {
        /// <summary>
        /// None is -1, so the first real stage, Init, gets the value 0.
        /// </summary>
        None = -1,
        Init,
        Start,
        Process,
        End,
    }

    public enum StateMachineSateStage
    {
        None = -1,
        Init,
        Start,
        End,
    }

    public enum StateProcessResult
    {
        None = -1,
        Hold,
        CanFinish,
        Finish,
        CanBreak,
    }
}
