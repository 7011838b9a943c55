/* Summary: Stores keys to save and retrieve data from PlayerPrefs. */

using UnityEngine;

/// <summary>
/// Key strings for PlayerPrefs, used through SaveManager or directly.
/// </summary>
public class Prefs 
{
	public const string totalCoins 		= "TotalCoins";
	/// <summary>
	/// Must equal the literal key that AudioManager.Awake reads for both mute flags.
	/// </summary>
	public const string muteAudio 		= "MuteAudio";

	// Achievments Keys
	public const string archer = "ACH_Archer";
	public const string bullsEyes = "ACH_BullsEye";
	public const string arrowSmith = "ACH_arrowSmith";
	public const string bowHunter = "ACH_bowHunter";
	public const string swordFighter = "ACH_swordFighter";
	/// <summary>
	/// Callers refer to the constant name, but the data is stored under the string value. Changing
	/// a value strands anything already saved under the old key.
	/// </summary>
	public const string swordMartial = "ACH_swordMaterial";
	public const string boom = "ACH_boom";
	public const string rainOfArrows = "ACH_rainOfArrows";
	public const string trunkBunk = "ACH_trunkBunk";
	public const string protector = "ACH_protector";
	public const string boomboom = "ACH_boomboom";
	public const string thunderstorm = "ACH_thunderStrom";
	public const string elephantArmy = "ACH_elephantArmy";
	public const string saviour = "ACH_saviour";
	public const string itsWar = "ACH_itsWar";
	public const string battle = "ACH_Battle";
	public const string addict = "ACH_Addict";
	public const string comeBack = "ACH_ComeBack";

	// Upgrade Shop Texts
	public const string cannonCount 	= "CannonCount";
	/// <summary>
	/// Each count is saved under its own key. A missing key reads as 0 through SaveManager.GetInt.
	/// </summary>
	public const string shieldCount 	= "ShieldCount";
	public const string arrowsCount 	= "ArrowsCount";
	public const string brigadeCount 	= "brigadeCount";
}
