/*
 * At Start it requests a potion from the PotionDatabase singleton, lowers its ownedCount to zero
 * one step at a time, and returns it together with the original count.
 */
using UnityEngine;

public class PowerupTester : MonoBehaviour {
    public PotionDatabase Pdatabase;
    public int powerupID;
    public int consumeCount;

    private void Start() {
        Pdatabase = PotionDatabase.Instance;
        PotionData p = Pdatabase.RequestPotion(powerupID, consumeCount);
        int max = p.ownedCount;
        for (int i = 0; i < max; i++) {
            p.ownedCount--;
        }
        Pdatabase.ReturnPotion(p, max);
    }
}
