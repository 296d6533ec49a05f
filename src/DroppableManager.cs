using UnityEngine;

/// <summary>
/// Rolls what a killed enemy drops: souls (added to the battle's soulGained), whether a treasure
/// chest drops and the rarity of the egg inside it, from the floor's drop chances.
/// </summary>
public class DroppableManager : MonoBehaviour
{
    public DropChanceDatabase dropChanceDatabase;

    /// <summary>
    /// 1 to maxSoulDrop souls per floor number, times the enemy type's soul multiplier: floor 3 with
    /// maxSoulDrop 1 and a creep multiplier of 2 gives 6.
    /// </summary>
    public int DropSouls(int floorNumber, EnemyType type)
    {
        BattleData battleData = BattleData.Instance;

        int soulPerFloor = Random.Range(1, battleData.maxSoulDrop + 1);
        int souls = Mathf.RoundToInt(soulPerFloor * floorNumber * battleData.GetMultiplier(type).soul);

        battleData.soulGained += souls;

        return souls;
    }

    /// <summary>
    /// Creeps drop no treasure. Bosses and middle bosses drop it with treasureDropChance; mini
    /// bosses by the floor's treasure weight against its nothing weight.
    /// </summary>
    public bool CanDropTreasure(int floorIndex, EnemyType type)
    {
        if (type == EnemyType.CREEP) return false;

        float chance;
        if (type == EnemyType.MINI_BOSS)
        {
            DropChanceData dropChance = dropChanceDatabase.GetCurrentFloorDropChanceData(floorIndex);
            float total = dropChance.chanceOfNothing + dropChance.chanceOfTreasure;
            chance = total > 0 ? dropChance.chanceOfTreasure / total : 0;
        }
        else
        {
            chance = BattleData.Instance.treasureDropChance;
        }

        return Random.Range(0f, 1f) < chance;
    }

    /// <summary>
    /// Picks the egg rarity by the floor's egg weights; with no egg weight at all it is COMMON.
    /// </summary>
    public RARITY DropEgg(int floorIndex)
    {
        DropChanceData dropChance = dropChanceDatabase.GetCurrentFloorDropChanceData(floorIndex);

        float[] weights = new float[] {
            dropChance.chanceOfCommonEgg,
            dropChance.chanceOfUncommonEgg,
            dropChance.chanceOfRareEgg,
            dropChance.chanceOfEpicEgg,
            dropChance.chanceOfLegendaryEgg
        };

        float total = 0;
        foreach (float weight in weights) total += weight;
        if (total <= 0) return RARITY.COMMON;

        // The float Range includes its upper end; a roll of exactly total keeps the last rarity.
        float roll = Random.Range(0f, total);
        RARITY rarity = RARITY.COMMON;
        for (int i = 0; i < weights.Length; i++)
        {
            if (weights[i] <= 0) continue;

            rarity = GameData.rarityList[i];
            if (roll < weights[i]) break;
            roll -= weights[i];
        }

        return rarity;
    }
}
