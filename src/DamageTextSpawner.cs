using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating numbers: damage over the enemy (one look per kind of hit), damage and buffs over the
/// hero. Each text is a pooled copy of its template that pops up, rises and goes back to the pool.
/// </summary>
public class DamageTextSpawner : MonoBehaviour {
    public enum ENEMY_DAMAGE_TYPE {
        SINGLE,
        COMBO,
        AUTO
    }

    public Transform enemyTextParent;
    public Transform charTextParent;

    [Header("templates")]
    public Text singleDamageText;
    public Text comboDamageText;
    public Text autoDamageText;
    public Text charDamageText;
    public Text healText;
    public Text atkUpText;
    public Text comboUpText;

    public float riseHeight = 80f;
    public float riseDuration = 0.8f;
    /// <summary>
    /// Texts start up to this far left or right of the template, so quick hits do not overlap.
    /// </summary>
    public float spreadX = 40f;

    private void Start() {
        singleDamageText.gameObject.SetActive(false);
        comboDamageText.gameObject.SetActive(false);
        autoDamageText.gameObject.SetActive(false);
        charDamageText.gameObject.SetActive(false);
        healText.gameObject.SetActive(false);
        atkUpText.gameObject.SetActive(false);
        comboUpText.gameObject.SetActive(false);
    }

    public void SpawnEnemyDamageText(float damage, ENEMY_DAMAGE_TYPE type) {
        Text template = singleDamageText;
        switch (type) {
            case ENEMY_DAMAGE_TYPE.COMBO:
                template = comboDamageText;
                break;
            case ENEMY_DAMAGE_TYPE.AUTO:
                template = autoDamageText;
                break;
        }
        Spawn(template, enemyTextParent, NumberKMBFormatter.FormatNumber(damage));
    }

    public void SpawnCharDamageText(float damage) {
        Spawn(charDamageText, charTextParent, "-" + NumberKMBFormatter.FormatNumber(damage));
    }

    public void SpawnHealText(float heal) {
        Spawn(healText, charTextParent, "+" + NumberKMBFormatter.FormatNumber(heal));
    }

    public void SpawnATKUpText(float value) {
        Spawn(atkUpText, charTextParent, "+" + value + " atk");
    }

    public void SpawnComboUpText(float value) {
        Spawn(comboUpText, charTextParent, "+" + value + " combo");
    }

    void Spawn(Text template, Transform parent, string value) {
        Text text = template.Spawn(parent);
        text.gameObject.SetActive(true);
        text.text = value;

        Vector2 pos = template.rectTransform.anchoredPosition;
        pos.x += Random.Range(-spreadX, spreadX);
        text.rectTransform.anchoredPosition = pos;
        text.transform.localScale = Vector3.one;

        Sequence sequence = DOTween.Sequence();
        sequence
        .Append(text.transform.DOScale(0f, 0.2f).From().SetEase(Ease.OutBack))
        .Join(text.rectTransform.DOAnchorPosY(pos.y + riseHeight, riseDuration).SetEase(Ease.OutQuad))
        .AppendCallback(() => {
            text.gameObject.SetActive(false);
            text.Recycle();
        });
    }
}
