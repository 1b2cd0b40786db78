/*
 * Wraps the player's torch and extra-heart counts, routing set, add, deduct and get calls by item
 * type to DNCPlayerDataHandler. Free-form strings are kept in PlayerPrefs under caller-given keys.
 * The instance is assigned in Awake and kept across scene loads with DontDestroyOnLoad.
 */
using UnityEngine;

//THIS IS USED TO LINK ITEM HANDLING BETWEEN GAME AND CLOUDS
//THIS IS AN ACTUAL PLAYER'S INVENTORY
public class ItemStorage : MonoBehaviour {
	public enum ItemInventoryType {
		Torch, ExtraHeart
	}

	private static ItemStorage instance = null;
    public static ItemStorage Instance {
        get {
            if (instance == null) {
                instance = new ItemStorage();
            }
            return instance;
        }
    }

	void Awake() {
		instance = this;
		DontDestroyOnLoad(this);
	}

	//==================================================================\\
	//Ints \\
	public void SetIntValue(ItemInventoryType itemType, int value) {
		switch(itemType) {
		case ItemInventoryType.ExtraHeart :
            DNCPlayerDataHandler.Instance.SetExtraHeartValue(value);
			break;

        case ItemInventoryType.Torch:
            DNCPlayerDataHandler.Instance.SetTorchValue(value);
			break;
		}
	}

	public void AddIntValue(ItemInventoryType itemType, int value) {
		switch(itemType) {
		case ItemInventoryType.ExtraHeart :
            DNCPlayerDataHandler.Instance.AddExtraHeartValue(value);
			break;
			
        case ItemInventoryType.Torch:
            DNCPlayerDataHandler.Instance.AddTorchValue(value);
			break;
		}
	}
	
	public void DeductIntValue(ItemInventoryType itemType, int value) {
		switch(itemType) {
		case ItemInventoryType.ExtraHeart :
            DNCPlayerDataHandler.Instance.DeductExtraHeartValue(value);
			break;
			
        case ItemInventoryType.Torch:
            DNCPlayerDataHandler.Instance.DeductTorchValue(value);
			break;
		}
	}
	
	public int GetIntValue(ItemInventoryType itemType) {
        // Until social initialization has finished, every count reads as 0 whatever is stored, so
        // callers cannot tell an empty inventory from an uninitialized one.
        if( !SocialInitialization.HasInitialized ) return 0;

		int returnValue = 0;
		switch(itemType) {
		case ItemInventoryType.ExtraHeart :
            returnValue = DNCPlayerDataHandler.Instance.GetExtraHeartValue();
			break;
			
        case ItemInventoryType.Torch:
            returnValue = DNCPlayerDataHandler.Instance.GetTorchValue();
			break;
		}
		
		return returnValue;
	}

	/// <summary>
	/// Appends to the stored string rather than replacing it. Starting from a missing key, adding
	/// "a" and then "b" stores "ab".
	/// </summary>
	public void AddStringValue(string itemKey, string value) {
		string retrievedString = GetStringValue(itemKey);
		retrievedString += value;

		PlayerPrefs.SetString(itemKey, retrievedString);
	}

	/// <summary>
	/// Reads PlayerPrefs directly, without the initialization check that GetIntValue makes.
	/// </summary>
	public string GetStringValue(string itemKey) {
		return PlayerPrefs.GetString(itemKey);
	}
}
