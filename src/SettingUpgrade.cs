/*
 * Edits the three upgrade entries in UpgradeDatabase (hp, atk and combo). For each entry it shows
 * the upgrade value, base price, and exponential and linear price factors in InputFields, and
 * writes typed input back through parse helpers. The helpers keep the old value when parsing fails
 * and redraw every field after each write. A toggle stores useExponensial and shows only the panel
 * of factors that matches. Start caches the singleton before InitializeView, and every later
 * handler depends on that cached reference.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using Ixdeza.Module.Achievements;

public class SettingUpgrade : MonoBehaviour {
    public Toggle upFactorToggle;

    public GameObject expoUpView;
    public GameObject linearUpView;
    public InputField upgradeValueHP;
    public InputField upgradeValueATK;
    public InputField upgradeValueCombo;
    public InputField upgradePriceHP;
    public InputField upgradePriceATK;
    public InputField upgradePriceCombo;
    public InputField upgradeExpoUpHP;
    public InputField upgradeExpoUpATK;
    public InputField upgradeExpoUpCombo;
    public InputField upgradeLinearUpHP;
    public InputField upgradeLinearUpATK;
    public InputField upgradeLinearUpCombo;

    /// <summary>
    /// Cached in Start. Handlers that fire before Start has run would find it null.
    /// </summary>
    private UpgradeDatabase upgradeDatabase;

    void Start() {
        upgradeDatabase = UpgradeDatabase.Instance;
        InitializeView();
    }

    void InitializeView() {
        // The toggle is set to the stored mode before the view fills. Setting isOn may fire
        // OnUpFactorToggleChanged, which writes the same value back and shows the matching factor
        // panel. It does not fire when the toggle already matches, so it is called here as well.
        upFactorToggle.isOn = upgradeDatabase.useExponensial;
        OnUpFactorToggleChanged(upgradeDatabase.useExponensial);
        SetView();
    }

    void SetView() {
        // The view writes back into the same InputFields the user types into. After an edit of
        // "1.234", the field shows "1.23" while the stored value stays 1.234.
        upgradeValueHP.text = upgradeDatabase.hpUpgrade.upgradeValue.ToString("F2");
        upgradeValueATK.text = upgradeDatabase.atkUpgrade.upgradeValue.ToString("F2");
        upgradeValueCombo.text = upgradeDatabase.comboUpgrade.upgradeValue.ToString("F2");
        // Base prices use plain ToString because they are whole numbers parsed through SetLong.
        upgradePriceHP.text = upgradeDatabase.hpUpgrade.basePrice.ToString();
        upgradePriceATK.text = upgradeDatabase.atkUpgrade.basePrice.ToString();
        upgradePriceCombo.text = upgradeDatabase.comboUpgrade.basePrice.ToString();
        upgradeExpoUpHP.text = upgradeDatabase.hpUpgrade.priceExpoUpFactor.ToString("F2");
        upgradeExpoUpATK.text = upgradeDatabase.atkUpgrade.priceExpoUpFactor.ToString("F2");
        upgradeExpoUpCombo.text = upgradeDatabase.comboUpgrade.priceExpoUpFactor.ToString("F2");
        upgradeLinearUpHP.text = upgradeDatabase.hpUpgrade.priceLinearUpFactor.ToString("F2");
        upgradeLinearUpATK.text = upgradeDatabase.atkUpgrade.priceLinearUpFactor.ToString("F2");
        upgradeLinearUpCombo.text = upgradeDatabase.comboUpgrade.priceLinearUpFactor.ToString("F2");
    }

    public void ResetUpgrade() {
        // The fields are not redrawn afterwards, so they keep showing the old numbers until the
        // next edit calls SetView.
        UpgradeDatabase.Instance.ResetData();
    }

    /// <summary>
    /// The two panels are always set to opposite states, so exactly one set of price factors is
    /// shown.
    /// </summary>
    public void OnUpFactorToggleChanged(bool value) {
        upgradeDatabase.useExponensial = value;
        expoUpView.SetActive(value);
        linearUpView.SetActive(!value);
    }

    public void SetUpgradeValueHP(string input) {
        SetFloat(input, ref upgradeDatabase.hpUpgrade.upgradeValue);
    }

    public void SetUpgradeValueATK(string input) {
        SetFloat(input, ref upgradeDatabase.atkUpgrade.upgradeValue);
    }

    public void SetUpgradeValueCombo(string input) {
        SetFloat(input, ref upgradeDatabase.comboUpgrade.upgradeValue);
    }

    public void SetUpgradePriceHP(string input) {
        // The long or ObscuredLong overload is chosen by the declared type of basePrice.
        SetLong(input, ref upgradeDatabase.hpUpgrade.basePrice);
    }

    public void SetUpgradePriceATK(string input) {
        SetLong(input, ref upgradeDatabase.atkUpgrade.basePrice);
    }

    public void SetUpgradePriceCombo(string input) {
        SetLong(input, ref upgradeDatabase.comboUpgrade.basePrice);
    }

    public void SetUpgradeExpoUpHP(string input) {
        SetFloat(input, ref upgradeDatabase.hpUpgrade.priceExpoUpFactor);
    }

    public void SetUpgradeExpoUpATK(string input) {
        SetFloat(input, ref upgradeDatabase.atkUpgrade.priceExpoUpFactor);
    }

    public void SetUpgradeExpoUpCombo(string input) {
        SetFloat(input, ref upgradeDatabase.comboUpgrade.priceExpoUpFactor);
    }

    public void SetUpgradeLinearUpHP(string input) {
        SetFloat(input, ref upgradeDatabase.hpUpgrade.priceLinearUpFactor);
    }

    public void SetUpgradeLinearUpATK(string input) {
        SetFloat(input, ref upgradeDatabase.atkUpgrade.priceLinearUpFactor);
    }

    public void SetUpgradeLinearUpCombo(string input) {
        SetFloat(input, ref upgradeDatabase.comboUpgrade.priceLinearUpFactor);
    }

    void SetLong(string input, ref long valueToChange) {
        long newVal = valueToChange;
        // A failed TryParse zeroes newVal, so the ternary keeps the old value. For example, "12x"
        // leaves the price unchanged and "500" stores 500.
        bool parsed = long.TryParse(input, out newVal);
        valueToChange = parsed ? newVal : valueToChange;
        SetView();
    }

    void SetLong(string input, ref CodeStage.AntiCheat.ObscuredTypes.ObscuredLong valueToChange) {
        long newVal = valueToChange;
        bool parsed = long.TryParse(input, out newVal);
        // The cast wraps the parsed number back into an obscured value. On failure the existing
        // obscured value is reassigned unchanged.
        valueToChange = parsed ? (CodeStage.AntiCheat.ObscuredTypes.ObscuredLong)newVal : valueToChange;
        SetView();
    }

    void SetFloat(string input, ref float valueToChange) {
        float newVal = valueToChange;
        bool parsed = float.TryParse(input, out newVal);
        valueToChange = parsed ? newVal : valueToChange;
        SetView();
    }

    void SetFloat(string input, ref CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat valueToChange) {
        float newVal = valueToChange;
        bool parsed = float.TryParse(input, out newVal);
        valueToChange = parsed ? (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)newVal : valueToChange;
        SetView();
    }

    void SetInt(string input, ref int valueToChange) {
        int newVal = valueToChange;
        bool parsed = int.TryParse(input, out newVal);
        valueToChange = parsed ? newVal : valueToChange;
        SetView();
    }

    void SetInt(string input, ref CodeStage.AntiCheat.ObscuredTypes.ObscuredInt valueToChange) {
        int newVal = valueToChange;
        bool parsed = int.TryParse(input, out newVal);
        valueToChange = parsed ? (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)newVal : valueToChange;
        SetView();
    }

    void SetDouble(string input, ref double valueToChange) {
        double newVal = valueToChange;
        bool parsed = double.TryParse(input, out newVal);
        valueToChange = parsed ? newVal : valueToChange;
        SetView();
    }

    void SetDouble(string input, ref CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble valueToChange) {
        double newVal = valueToChange;
        bool parsed = double.TryParse(input, out newVal);
        valueToChange = parsed ? (CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble)newVal : valueToChange;
        SetView();
    }
}
