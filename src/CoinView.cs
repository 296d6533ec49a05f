using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coin counter of the town HUD. Updates count from a given old total up to GameData.totalCoin.
/// </summary>
public class CoinView : MonoBehaviour
{
    public CanvasGroup coinGroup;
    public Text coinText;
    public float countDuration = 1f;

    private Tween countTween;

    public void UpdateCoinView(long fromCoin)
    {
        // A newer update replaces a count still running, so two tweens never write the text.
        if (countTween != null)
        {
            countTween.Kill();
        }
        countTween = DOVirtual.Float(fromCoin, (long)GameData.Instance.totalCoin, countDuration, (float v) => coinText.text = NumberKMBFormatter.FormatNumber(v));
    }

    public void InstantUpdateCoinView()
    {
        if (countTween != null)
        {
            countTween.Kill();
        }
        coinText.text = NumberKMBFormatter.FormatNumber((double)(long)GameData.Instance.totalCoin);
    }

    public void ShowAndUpdateCoinView(long fromCoin)
    {
        coinGroup.gameObject.SetActive(true);
        coinGroup.alpha = 1f;
        coinGroup.DOFade(0f, 0.5f).From();
        UpdateCoinView(fromCoin);
    }

    public void InstantHideCoinView()
    {
        coinGroup.gameObject.SetActive(false);
    }
}
