/*
 * Tracks the current floor and the monster index within it, derives the enemy type for that slot
 * from BattleData, and pushes floor changes to the floor view. InitializeFloor sets the starting
 * state; SetNewFloor advances a floor and resets the monster index, and SetNewFloorMonsterIndex
 * moves to the next monster on the same floor. Each of these recomputes CurrentEnemyType.
 */
using UnityEngine;

public class FloorManager : MonoBehaviour {
    public FloorViewManager floorViewManager;

    public int currentFloorIndex;
    public int currentMonsterIndex;
    
    private EnemyType currentEnemyType;

    public EnemyType CurrentEnemyType { get { return currentEnemyType; } }
	private void Start () {
		
	}

    /// <summary>
    /// Checks the following slot on the current floor; an index past the last one also counts as
    /// non-creep because GetEnemyType uses &gt;=.
    /// </summary>
    public bool IsNextMonsterNotCreep() {
        return GetEnemyType(currentFloorIndex, currentMonsterIndex + 1) != EnemyType.CREEP;
    }

    /// <summary>
    /// True on floor indices that are multiples of floorPerNewBackground, e.g. 0, 10, 20 when it is
    /// 10.
    /// </summary>
    public bool IsNewArenaBackground() {
        return currentFloorIndex % BattleData.Instance.floorPerNewBackground == 0;
    }

	public void InitializeFloor () {
        currentFloorIndex = BattleData.Instance.initialFloorLevel;
        currentMonsterIndex = 0;

        currentEnemyType = GetEnemyType(currentFloorIndex, currentMonsterIndex);

        floorViewManager.InitializeFloor(currentFloorIndex, BattleData.Instance.monsterPerFloor);
        floorViewManager.SetFloorIndicator(currentMonsterIndex);
    }

    public void SetNewFloor() {
        currentFloorIndex++;
        currentMonsterIndex = 0;

        currentEnemyType = GetEnemyType(currentFloorIndex, currentMonsterIndex);

        floorViewManager.SetNewFloor(currentFloorIndex, BattleData.Instance.monsterPerFloor);
        floorViewManager.SetFloorIndicator(currentMonsterIndex);
        floorViewManager.ModifyBackground(currentFloorIndex);
    }

    public void SetNewFloorMonsterIndex() {
        currentMonsterIndex++;

        currentEnemyType = GetEnemyType(currentFloorIndex, currentMonsterIndex);

        floorViewManager.SetFloorIndicator(currentMonsterIndex);
        floorViewManager.SlideBackground();
    }

    /// <summary>
    /// Every slot before the last on a floor is a creep; the last slot is a boss type chosen from
    /// the one-based floor number currentFloor + 1.
    /// </summary>
    private EnemyType GetEnemyType(int currentFloor, int currentMonster) {
        // last monster of a floor
        EnemyType type;
        // With monsterPerFloor 5, monster index 4 and above is the last slot.
        if (currentMonster >= BattleData.Instance.monsterPerFloor - 1) {

            // determine the floor is boss, will fight boss monster
            if(BattleData.Instance.isTutorial) {
                // In the tutorial only the floor whose number matches tutorialBossLevel gets a
                // full boss.
                type = currentFloor + 1 == BattleData.Instance.tutorialBossLevel ? EnemyType.BOSS : EnemyType.MINI_BOSS;
            } else {
                int floorPerNewBackground = BattleData.Instance.floorPerNewBackground;
                // Integer halving, so floorPerNewBackground must be at least 2 or the modulo below
                // divides by zero.
                int middleBossRange = floorPerNewBackground / 2;
                bool isBossFloor = (currentFloor + 1) % floorPerNewBackground == 0;
                // With floorPerNewBackground 10: floor numbers 10 and 20 are boss floors, 5 and 15
                // are middle boss floors, and all others end with a mini boss.
                bool isMiddleBossFloor = (currentFloor + 1) % middleBossRange == 0 && !isBossFloor;

                if (isMiddleBossFloor) {
                    type = EnemyType.MIDDLE_BOSS;
                } else if (isBossFloor) {
                    type = EnemyType.BOSS;
                }
                else {
                    type = EnemyType.MINI_BOSS;
                }

            }
        }
        // not the last monster of a floor, will fight creep monster
        else {
            type = EnemyType.CREEP;
        }
        
        return type;
    }

}
