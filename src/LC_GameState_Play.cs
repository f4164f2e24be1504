using TelbeBex;

/// <summary>
/// 对局：由 GameStylesShoot.UpdateLogic 推进，胜负时它自己切到 Game_GameOver
/// </summary>
public class LC_GameState_Play : StateBase
{
}
