/// <summary>
/// The player's state IDs, in the order Player adds its states; the STATE_ names are the same
/// states under the names some states use.
/// </summary>
public enum Player_States : uint
{
	Idle,
	Shoot,
	Cover,
	TakeOutSword,
	SwordCombat,
	GetHit,
	Run,

	STATE_NORMAL = Idle,
	STATE_SHOOT = Shoot,
	STATE_SWORD_COMBAT = SwordCombat,
	STATE_RUN = Run
}
