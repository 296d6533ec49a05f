using UnityEngine;

/// <summary>
/// The enemy on the field: the look of the monster picked for it and its max HP for this floor.
/// </summary>
public class EnemyData
{
    public string name;
    public RARITY rarity;
    public EnemyType type;

    public Sprite sprite;
    public AnimationData animData;

    public float HPMax;

    public EnemyData(MonsterData monster, EnemyType type, float HPMax)
    {
        this.name = monster.monsterName;
        this.rarity = monster.rarity;
        this.type = type;
        this.sprite = monster.spriteData.defaultSprite;
        this.animData = monster.spriteData.animData;
        this.HPMax = HPMax;
    }
}
