/// <summary>
/// Orders an AI unit can be given, from attack-moving to forced path movement.
/// </summary>
public enum AiCommand
{
    AttackMove = 0,
    Hold,
    Stay,
    Patrol,
    Follow,
    ForcedMove,
    AttackTarget,
    ForceMoveAlongPath
}
