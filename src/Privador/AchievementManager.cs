/*
 * Tracks progress toward fixed achievements in SaveManager strings of the form count_flag, where
 * the flag is the display flag. Awake builds the list, and each constructor seeds a missing entry
 * with 0_false. Each Update method adds to the count of both the lower and the higher tier of one
 * stat. Every fourth frame while in game, any achievement whose count has reached its target and
 * whose flag is not true is handed to the HUD.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Privador
{
	public class AchievementManager : SingleTon<AchievementManager>
	{
		/// <summary>
		/// One achievement's definition; its progress lives only in the saved string under
		/// prefName, not in these fields.
		/// </summary>
		[System.Serializable]
		public class Achievement
		{
			public string name;
			public string description;
			public string prefName;
			public int count;
			public int coinReward;
			
			public Achievement(string name, string description, string prefName, int count, int reward)
			{
				this.name = name;
				this.description = description;
				this.prefName = prefName;
				this.count = count;
				this.coinReward = reward;
				
				// Seeding gives every key the two-part form the other methods split on; an
				// existing value, and the progress it holds, is kept.
				if(string.IsNullOrEmpty(SingleTon<SaveManager>.Instance.GetString(this.prefName)))
				{
					SingleTon<SaveManager>.Instance.SetString(this.prefName, "0_false");
				}
			}
			
			public bool IsUnlocked()
			{
				string value = SingleTon<SaveManager>.Instance.GetString(prefName);
				if(!string.IsNullOrEmpty(value))
				{
					string[] parts = value.Split('_');
					// For example, a saved 120_false with count 100 gives 120 >= 100, so the
					// achievement is unlocked.
					int val = System.Convert.ToInt32(parts[0]);
					return val >= count;
				}
				return false;
			}
			
			public bool IsDisplayed()
			{
				string value = SingleTon<SaveManager>.Instance.GetString(prefName);
				if(!string.IsNullOrEmpty(value))
				{
					string[] parts = value.Split('_');
					// Both the seeded false and the True written by SetDisplayPref parse, because
					// bool parsing ignores case.
					return System.Convert.ToBoolean(parts[1]);
				}
				return false;
			}
			
			public void SetDisplayPref(bool val)
			{
				string value = SingleTon<SaveManager>.Instance.GetString(prefName);
				if(!string.IsNullOrEmpty(value))
				{
					string[] parts = value.Split('_');
					// Only the flag part is replaced, so the count is kept: 120_false becomes
					// 120_True.
					parts[1] = System.Convert.ToString(val);
					value = parts[0] + "_" + parts[1];
					SingleTon<SaveManager>.Instance.SetString(prefName, value);
				}
			}
		}
	
		public List<Achievement> achievements = new List<Achievement>();
		
		void Awake()
		{
			InitAchievements();
		}
		
		/// <summary>
		/// Skipped outside InGame, so unlocks are not checked in other game states.
		/// </summary>
		void Update ()
		{
			if(SingleTon<GameManager>.Instance.gameState != GameManager.GameState.InGame)
			{
				return;
			}
			
			// An unlocked achievement is passed to the HUD on every check until its flag is set
			// true through SetDisplayPref.
			if(Time.frameCount%4 == 0 && achievements.Count > 0)
			{
				foreach(Achievement a in achievements)
				{
					if(a.IsUnlocked() && !a.IsDisplayed())
					{
						HUDManager.Instance.AddAchievementToDisplay(a);
					}
				}
			}
		}
		
		void InitAchievements()
		{
			// Each prefName is the key the Update methods below use, so the keys must match
			// exactly, including case.
			Achievement archer = new Achievement("Archer", "Shoot 100 Enemies with arrows.", "ACH_Archer", 100, 100);
			Achievement bullsEye = new Achievement("Bull'sEye", "Shoot 1000 Enemies with arrows.", "ACH_BullsEye", 1000, 100);
			Achievement arrowSmith = new Achievement("ArrowSmith", "Break 50 Shields of Enemies.", "ACH_arrowSmith", 50, 100);
			Achievement bowHunter = new Achievement("BowHunter", "Break 500 Shields of Enemies.", "ACH_bowHunter", 500, 100);
			Achievement swordFighter = new Achievement("SwordFighter", "Kill 25 Enemies with the sword.", "ACH_swordFighter", 25, 100);
			Achievement swordMartial = new Achievement("SwordMartial", "Kill 250 Enemies with the sword.", "ACH_swordMaterial", 250, 100);
			Achievement boom = new Achievement("Boom", "Use the Cannonball Powerup 50 times.", "ACH_boom", 50, 100);
			Achievement rainOfArrows = new Achievement("RainOFArrows", "Use the Multiple Arrows Powerup 50 times.", "ACH_rainOfArrows", 50, 100);
			Achievement trunkBunk = new Achievement("TrunkBunk", "Use the Elephant Brigade Powerup 50 times.", "ACH_trunkBunk", 50, 100);
			Achievement protector = new Achievement("Protector", "Use the Shield Powerup 50 times.", "ACH_protector", 50, 100);
			Achievement boomBoom = new Achievement("BoomBoom", "Use the Cannonball Powerup 250 times.", "ACH_boomboom", 250, 100);
			Achievement thunderStorm = new Achievement("Thunderstrom", "Use the Multiple Arrows Powerup 250 times.", "ACH_thunderStrom", 250, 100);
			Achievement elephantArmy = new Achievement("ElephantArmy", "Use the Elephant Brigade Powerup 250 times.", "ACH_elephantArmy", 250, 100);
			Achievement saviour = new Achievement("Saviour", "Use the Shield Powerup 250 times.", "ACH_saviour", 250, 100);
			Achievement itsWar = new Achievement("ItsWar", "Die 100 times.", "ACH_itsWar", 100, 100);
			Achievement battle = new Achievement("Battle", "Die 500 times.", "ACH_Battle", 500, 100);
			Achievement addict = new Achievement("Addict", "Revive Again 50 Times.", "ACH_Addict", 50, 100);
			Achievement comeback = new Achievement("Comeback", "Revive Again 250 Times.", "ACH_ComeBack", 250, 100);
			
			// Clearing first replaces any entries set in the inspector or left by an earlier call.
			achievements.Clear();
			achievements.Add(archer);
			achievements.Add(bullsEye);
			achievements.Add(arrowSmith);
			achievements.Add(bowHunter);
			achievements.Add(swordFighter);
			achievements.Add(swordMartial);
			achievements.Add(boom);
			achievements.Add(rainOfArrows);
			achievements.Add(trunkBunk);
			achievements.Add(protector);
			achievements.Add(boomBoom);
			achievements.Add(thunderStorm);
			achievements.Add(elephantArmy);
			achievements.Add(saviour);
			achievements.Add(itsWar);
			achievements.Add(battle);
			achievements.Add(addict);
			achievements.Add(comeback);
		}
		
		/// <summary>
		/// Each Update method adds val to both tiers, so one arrow kill counts toward both the 100
		/// and the 1000 archer targets.
		/// </summary>
		public void UpdateArcherKills(int val)
		{
			BuildPrefString("ACH_Archer", val);
			BuildPrefString("ACH_BullsEye", val);
		}
		
		public void UpdateShieldBreakCount(int val)
		{
			BuildPrefString("ACH_arrowSmith", val);
			BuildPrefString("ACH_bowHunter", val);
		}
		
		public void UpdateSwordKillCount(int val)
		{
			BuildPrefString("ACH_swordFighter", val);
			BuildPrefString("ACH_swordMaterial", val);
		}
		
		public void UpdateCannonPowerUpCount(int val)
		{
			BuildPrefString("ACH_boom", val);
			BuildPrefString("ACH_boomboom", val);
		}
		
		public void UpdateRainOfArrowsCount(int val)
		{
			BuildPrefString("ACH_rainOfArrows", val);
			BuildPrefString("ACH_thunderStrom", val);
		}
		
		public void UpdateElephantPowerUpCount(int val)
		{
			BuildPrefString("ACH_trunkBunk", val);
			BuildPrefString("ACH_elephantArmy", val);
		}
		
		public void UpdateShieldPowerUpCount(int val)
		{
			BuildPrefString("ACH_protector", val);
			BuildPrefString("ACH_saviour", val);
		}
		
		public void UpdatePlayerDeadCount(int val)
		{
			BuildPrefString ("ACH_itsWar", val);
			BuildPrefString ("ACH_Battle", val);
		}
		
		public void UpdatePlayerReviveCount(int val)
		{
			BuildPrefString("ACH_Addict", val);
			BuildPrefString("ACH_ComeBack", val);
		}
		
		/// <summary>
		/// Adds val to the count part and keeps the flag; for example, 7_false plus 3 gives
		/// 10_false. It relies on the key having been seeded with both parts, which building the
		/// list in Awake does.
		/// </summary>
		void BuildPrefString(string prefName, int val)
		{
			string[] parts = SingleTon<SaveManager>.Instance.GetString(prefName).Split('_');
			
			if(parts.Length > 0)
			{
				int count = System.Convert.ToInt32(parts[0]);
				count += val;
				string s = count.ToString()+"_"+parts[1];
				SingleTon<SaveManager>.Instance.SetString(prefName, s);
			}
		}
	}
}
