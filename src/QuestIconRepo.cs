/*
 * Supplies icon name strings for reward types and quest givers through one lazily created shared
 * instance. The first read of Instance runs the private constructor, which fills both lookup
 * tables. After that the two getters only read the tables, and they return null with an error log
 * for any enum value not listed.
 */
using System.Collections.Generic;

using UnityEngine;
public class QuestIconRepo {
	private QuestIconRepo() {
		InitializeRewardsTable();
		InitializeQuestGiverTable();
	}
	
	/// <summary>
	/// Created on the first Instance access and kept for the rest of the run, since nothing in the
	/// class clears it.
	/// </summary>
	private static QuestIconRepo sharedInstance = null;
	
	/// <summary>
	/// Both tables are filled once in the constructor, and after that only the getters read them.
	/// </summary>
	private Dictionary<QuestReward.RewardType, string> rewardIconTable;
	
	private Dictionary<BaseQuest.QuestGiverEnum, string> questGiverIconTable;
	
	public static QuestIconRepo Instance {
		get {
			if( sharedInstance == null ) {
				sharedInstance = new QuestIconRepo();
			}
			
			return sharedInstance;
		}
	}
	
	private void InitializeRewardsTable() {
		rewardIconTable = new Dictionary<QuestReward.RewardType, string>();
		
		// Dictionary.Add throws on a repeated key, so listing one reward type twice would make the
		// first Instance access fail.
		rewardIconTable.Add( QuestReward.RewardType.GOLD, 					"icon_GoldStore_1" ); 
		rewardIconTable.Add( QuestReward.RewardType.HEARTS, 				"icon_social_receiveHeart" ); 
		rewardIconTable.Add( QuestReward.RewardType.TORCH, 					"icon_social_sendFire" ); 
		
		rewardIconTable.Add( QuestReward.RewardType.AXE_MAIN_BOOSTER, 		"booster_Destroy" ); 
		rewardIconTable.Add( QuestReward.RewardType.AREA_BOMB_MAIN_BOOSTER, "booster_Area" ); 
		rewardIconTable.Add( QuestReward.RewardType.LINE_BOMB_MAIN_BOOSTER, "booster_Line" ); 
		rewardIconTable.Add( QuestReward.RewardType.COLOR_BOMB_MAIN_BOOSTER, "booster_Color" ); 
		
		rewardIconTable.Add( QuestReward.RewardType.AREA_BOMB_PRE_LEVEL_BOOSTER, 	"booster_prelevel_area" ); 
		rewardIconTable.Add( QuestReward.RewardType.LINE_BOMB_PRE_LEVEL_BOOSTER, 	"booster_prelevel_cross" ); 
		rewardIconTable.Add( QuestReward.RewardType.COLOR_BOMB_PRE_LEVEL_BOOSTER, 	"booster_prelevel_color" );
	}
	
	private void InitializeQuestGiverTable() {
		questGiverIconTable = new Dictionary<BaseQuest.QuestGiverEnum, string>();
		
		questGiverIconTable.Add( BaseQuest.QuestGiverEnum.BANDIT_BOY, 			"questChar_BanditBoy" );
		questGiverIconTable.Add( BaseQuest.QuestGiverEnum.BANDIT_GIRL, 			"questChar_BanditGirl" );
		questGiverIconTable.Add( BaseQuest.QuestGiverEnum.BARBARIANETTE, 		"questChar_chap5MILEY" );
		questGiverIconTable.Add( BaseQuest.QuestGiverEnum.BLACKSMITH, 			"questChar_blacksmith" );
		questGiverIconTable.Add( BaseQuest.QuestGiverEnum.BUTCHER, 				"questChar_chap3BUTCH" );
		questGiverIconTable.Add( BaseQuest.QuestGiverEnum.DOUG, 				"questChar_DougtheDog" );
		questGiverIconTable.Add( BaseQuest.QuestGiverEnum.FARM_FEMALE_VILLAGER,	"questChar_farmPeep_Female" );
		questGiverIconTable.Add( BaseQuest.QuestGiverEnum.FARM_MALE_VILLAGER, 	"questChar_farmPeep_Male" );
		
		questGiverIconTable.Add( BaseQuest.QuestGiverEnum.KING, 				"questChar_chap1KING" );
		questGiverIconTable.Add( BaseQuest.QuestGiverEnum.KNIGHT, 				"questChar_chap2KNIGHT" );
		questGiverIconTable.Add( BaseQuest.QuestGiverEnum.MAYOR, 				"questChar_chap4MAYOR" );
		questGiverIconTable.Add( BaseQuest.QuestGiverEnum.MOTHER_DRAGON, 		"questChar_mommyD" );
		questGiverIconTable.Add( BaseQuest.QuestGiverEnum.SOLDIER, 				"questChar_soldier" );
		
		questGiverIconTable.Add( BaseQuest.QuestGiverEnum.TOWN_FEMALE_VILLAGER, "questChar_townPeep_Female" );
		questGiverIconTable.Add( BaseQuest.QuestGiverEnum.TOWN_MALE_VILLAGER, 	"questChar_townPeep_Male" );
		questGiverIconTable.Add( BaseQuest.QuestGiverEnum.TUTORIAL_MASCOT, 		"tutorial_mascot" );
	}
	
	/// <summary>
	/// Callers must handle null. An unmapped reward type, meaning any RewardType outside the ten
	/// added above, logs an error and returns null instead of throwing.
	/// </summary>
	public string GetRewardIcon( QuestReward.RewardType rewardType ) {
		if( rewardIconTable.ContainsKey( rewardType ) ) {
			return rewardIconTable[ rewardType ];
		}
		
		Debug.LogError( rewardType + " does not have an icon yet!" );
		
		return null;
	}
	
	/// <summary>
	/// Same contract as GetRewardIcon: each of the sixteen listed givers returns its name, and any
	/// other value logs an error and returns null.
	/// </summary>
	public string GetQuestGiverIcon( BaseQuest.QuestGiverEnum questGiverEnum ) {
		if( questGiverIconTable.ContainsKey( questGiverEnum ) ) {
			return questGiverIconTable[ questGiverEnum ];
		}
		
		Debug.LogError( questGiverEnum + " does not have an icon yet!" );
		
		return null;
	}
}
