/* Summary : Add all used Unity Tags here to use and control more easily. */

using UnityEngine;

public class Tags 
{
	/// <summary>
	/// Each value must match a tag defined in the Unity project, since tag searches throw for an
	/// undefined tag.
	/// </summary>
	public const string player 				= "Player";
	public const string enemy 				= "Enemy";
	public const string aiCoverPoint 		= "AICoverPoint";
	public const string aiSpawnPoint 		= "AISpawnPoint";
	public const string PlayerCoverPts 		= "PlayerCoverPoints";
	public const string SwordEnemyAI 		= "Enemy_Sword";
    public const string HUD                 = "HUD";
    public const string LevelAudio          = "LevelAudio";
}
