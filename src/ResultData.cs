using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The results of one battle as ResultManager applied them. One instance is shared by every view
/// of the result screen, so it is filled in place and never replaced.
/// </summary>
public class ResultData
{
    public bool isTutorial;
    /// <summary>
    /// A rewarded ad can be shown, or ads were removed by purchase; the double-coin button needs it.
    /// </summary>
    public bool isAdsAvailable;
    /// <summary>
    /// Coins added to the total by this battle: the souls gained plus the chest's coin reward.
    /// Holds the doubled amount once the double-coin ad has been watched.
    /// </summary>
    public int coinGained;
    public int soulGained;

    // treasure chest
    public int prevTreasureLevel;
    public int nextTreasureLevel;
    /// <summary>
    /// Souls in the chest before and after the battle, and the requirement of the chest level
    /// before it.
    /// </summary>
    public int prevSoul;
    public int afterSoul;
    public int maxSoul;
    /// <summary>
    /// At least one chest level was filled and opened (nextTreasureLevel above prevTreasureLevel).
    /// </summary>
    public bool isTreasureFilled;
    /// <summary>
    /// Text under the chest bar; "{0}" is replaced by the souls still needed.
    /// </summary>
    public string treasureFillWords;
    public int charonBaseSoul;
    public float charonSoulUp;
    /// <summary>
    /// Coins and eggs of every chest level opened, added up.
    /// </summary>
    public int charonCoinReward;
    public Dictionary<RARITY, int> charonEggRewards = new Dictionary<RARITY, int>();

    // pet
    public bool isPetEquipped;
    public float petStarProgress;
    public Sprite petIconSprite;
    public string petName;
    public int prevPetLevel;
    public int nextPetLevel;
    public bool isPetLevelUp;
    public int prevPetExp;
    public int nextPetExp;
    /// <summary>
    /// Exp requirement at prevPetLevel.
    /// </summary>
    public int petExpReq;
    public int baseExp;
    public float expReqUp;
    public bool isPetMaxLevel;
    public int petStarLevelCap;

    // eggs won in the battle
    public int commonEgg;
    public int uncommonEgg;
    public int rareEgg;
    public int epicEgg;
    public int legendaryEgg;
}
