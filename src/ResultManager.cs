using UnityEngine;
using DG.Tweening;

/// <summary>
/// Takes the battle's game over: computes the results from BattleData, applies them to the saved
/// game (coins, chest, pet exp, eggs, stars and records), saves, then shows the result screen.
/// </summary>
public class ResultManager : MonoBehaviour
{
    public BattleManager battleManager;
    public ResultView resultView;
    public CharonChestDatabase charonChestDatabase;

    /// <summary>
    /// Text under the chest bar; "{0}" becomes the souls still needed.
    /// </summary>
    public string treasureFillWords = "{0} souls to open the chest";

    ResultData rData = new ResultData();

    /// <summary>
    /// Exists from the start, so the views can keep it in their Start; it is filled at game over.
    /// </summary>
    public ResultData RData
    {
        get
        {
            return rData;
        }
    }

    void OnEnable()
    {
        battleManager.onGameOver += OnGameOver;
    }

    void OnDisable()
    {
        battleManager.onGameOver -= OnGameOver;
    }

    void OnGameOver(int currentFloor, int starGained)
    {
        BattleData battleData = BattleData.Instance;
        GameData gameData = GameData.Instance;

        rData.isTutorial = battleData.isTutorial;
        rData.isAdsAvailable = UnityAdsHelper.Instance.IsRewardedAvailable || NonConsumablePurchaser.Instance.RemoveAdsPurchased;
        rData.soulGained = battleData.soulGained;
        rData.treasureFillWords = treasureFillWords;

        ApplyTreasure(battleData, gameData);
        ApplyPetExp(battleData);
        ApplyLoot(battleData, gameData);

        // Souls are the coins: every soul gained is added to the total, with the chest's coins.
        battleData.coinGained = rData.soulGained + rData.charonCoinReward;
        rData.coinGained = battleData.coinGained;
        gameData.totalCoin = (long)gameData.totalCoin + rData.coinGained;
        gameData.totalSoulCollected += rData.soulGained;

        battleData.lastFloorReached = currentFloor;
        battleData.lastMaxHitReached = battleManager.BestComboCount;
        gameData.maxHitReached = Mathf.Max(gameData.maxHitReached, battleManager.BestComboCount);
        gameData.maxMonsterKilledCount = Mathf.Max(gameData.maxMonsterKilledCount, battleData.monsterKilledCount);

        if (rData.isTutorial)
        {
            gameData.tutorialDoneCount++;
        }
        else if (starGained > 0)
        {
            // Only a better rating on the floor adds to the stars collected.
            int oldStar = gameData.GetFloorStar(currentFloor);
            if (starGained > oldStar)
            {
                gameData.accumulatedStars += starGained - oldStar;
                gameData.SetFloorStar(currentFloor, starGained);
            }
            gameData.maxFloorReached = Mathf.Max(gameData.maxFloorReached, currentFloor);
        }

        gameData.ForceSave();
        battleData.ForceSave();
        MonsterDatabase.Instance.ForceSave();

        resultView.ShowOverlay().OnComplete(() => {
            battleManager.TurnOffManagers();
            resultView.ShowResultScreen();
        });
    }

    /// <summary>
    /// The souls gained go into Charon's chest. Each time they reach the requirement of the next
    /// level, that level's souls are used up, the chest opens and gives that level's coins and eggs.
    /// </summary>
    void ApplyTreasure(BattleData battleData, GameData gameData)
    {
        CharonChestData chest = battleData.charonChestData;
        rData.charonBaseSoul = chest.baseValue;
        rData.charonSoulUp = chest.upFactor;

        int level = gameData.charonChestLevel;
        int soul = gameData.charonSoulCollected;

        rData.prevTreasureLevel = level;
        rData.prevSoul = soul;
        rData.maxSoul = CharonChestDatabase.GetSoulRequirement(level + 1, rData.charonBaseSoul, rData.charonSoulUp);

        rData.charonCoinReward = 0;
        foreach (RARITY rarity in GameData.rarityList)
        {
            rData.charonEggRewards[rarity] = 0;
        }

        soul += rData.soulGained;
        int requirement = rData.maxSoul;
        while (soul >= requirement)
        {
            soul -= requirement;
            level++;

            rData.charonCoinReward += charonChestDatabase.GetCoinReward(level);
            CharonEggData eggs = charonChestDatabase.GetEggRewardData(level);
            if (eggs != null)
            {
                rData.charonEggRewards[RARITY.COMMON] += eggs.commonCount;
                rData.charonEggRewards[RARITY.UNCOMMON] += eggs.uncommonCount;
                rData.charonEggRewards[RARITY.RARE] += eggs.rareCount;
                rData.charonEggRewards[RARITY.EPIC] += eggs.epicCount;
                rData.charonEggRewards[RARITY.LEGENDARY] += eggs.legendaryCount;
            }

            requirement = CharonChestDatabase.GetSoulRequirement(level + 1, rData.charonBaseSoul, rData.charonSoulUp);
        }

        rData.nextTreasureLevel = level;
        rData.afterSoul = soul;
        rData.isTreasureFilled = level > rData.prevTreasureLevel;

        gameData.treasureOpened += level - rData.prevTreasureLevel;
        gameData.charonChestLevel = level;
        gameData.charonSoulCollected = soul;
        chest.RecalculateCharonReq(level + 1);

        foreach (RARITY rarity in GameData.rarityList)
        {
            gameData.totalEggData[rarity] += rData.charonEggRewards[rarity];
        }
    }

    /// <summary>
    /// The equipped pet gains one exp per soul gained.
    /// </summary>
    void ApplyPetExp(BattleData battleData)
    {
        MonsterData pet = null;
        if (battleData.equipedPetData.isEquiped)
        {
            pet = MonsterDatabase.Instance.GetMonsterData(battleData.equipedPetData.petID);
        }

        rData.isPetEquipped = pet != null;
        if (pet == null) return;

        rData.petName = pet.monsterName;
        rData.petIconSprite = pet.spriteDataAssigned ? pet.spriteData.iconSprite : null;
        rData.petStarProgress = pet.starProgress;
        rData.baseExp = pet.baseExpReq;
        rData.expReqUp = pet.expReqUp;

        rData.prevPetLevel = pet.currentLevel;
        rData.prevPetExp = pet.currentExp;
        rData.petExpReq = pet.expReq;

        rData.isPetLevelUp = MonsterDatabase.Instance.AddMonsterExp(pet, rData.soulGained);

        rData.nextPetLevel = pet.currentLevel;
        rData.nextPetExp = pet.currentExp;
        rData.isPetMaxLevel = pet.isMaxLevel;
        rData.petStarLevelCap = pet.starLevelCap;
    }

    void ApplyLoot(BattleData battleData, GameData gameData)
    {
        rData.commonEgg = battleData.eggGained[RARITY.COMMON];
        rData.uncommonEgg = battleData.eggGained[RARITY.UNCOMMON];
        rData.rareEgg = battleData.eggGained[RARITY.RARE];
        rData.epicEgg = battleData.eggGained[RARITY.EPIC];
        rData.legendaryEgg = battleData.eggGained[RARITY.LEGENDARY];

        foreach (RARITY rarity in GameData.rarityList)
        {
            gameData.totalEggData[rarity] += battleData.eggGained[rarity];
        }
    }

    /// <summary>
    /// Double-coin button: after a rewarded ad (or at once with ads removed) the battle's coins
    /// are added a second time.
    /// </summary>
    public void DoubleCoin()
    {
        if (NonConsumablePurchaser.Instance.RemoveAdsPurchased)
        {
            OnDoubleCoinAdWatched(true);
        }
        else
        {
            UnityAdsHelper.Instance.ShowRewardedVideo(OnDoubleCoinAdWatched);
        }
    }

    void OnDoubleCoinAdWatched(bool success)
    {
        if (!success) return;

        GameData.Instance.totalCoin = (long)GameData.Instance.totalCoin + rData.coinGained;
        rData.coinGained *= 2;
        BattleData.Instance.coinGained = rData.coinGained;
        GameData.Instance.ForceSave();

        // The view counts from half of coinGained, so it is doubled first.
        resultView.AnimateDoubleCoin();
    }
}
