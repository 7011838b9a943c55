/// <summary>
/// Camera poses of CameraMgr: following the player, or the sword-duel view.
/// </summary>
public enum CameraMode
{
	NormalMode,
	CombatMode
}
