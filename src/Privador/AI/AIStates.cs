namespace Privador.AI
{
	/// <summary>
	/// Enemy state IDs. Chase is 0, where a spawned enemy goes first (see EnemyAI).
	/// </summary>
	public enum AIStates
	{
		Chase,
		Gethit,
		Combat,
		Crouch
	}

	/// <summary>
	/// Enemy kinds; the name is also the prefab's name under Resources/AI.
	/// </summary>
	public enum AITypes
	{
		Archer,
		ArmoredArcher
	}
}
