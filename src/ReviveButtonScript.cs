/*
 * When enabled, shows a countdown from 5 on the button and pulses its scale between 1.5 and 1.3.
 * Each one-second pulse lowers the number, never below 0, and afterward the button shrinks to zero
 * and deactivates itself.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class ReviveButtonScript : MonoBehaviour
{
    public GameObject text;
    private void OnEnable()
    {
        int time = 5;
        text.GetComponent<TextMeshProUGUI>().SetText(time.ToString());
        transform.localScale = new Vector3(1.5f, 1.5f, 1);
        var pulse = DOTween.Sequence();

        pulse.Append(transform.DOScale(1.3f, 0.5f).SetEase(Ease.InOutSine));
        pulse.Append(transform.DOScale(1.5f, 0.5f).SetEase(Ease.InOutSine));
        pulse.AppendCallback(() =>
        {
            if (time > 0) time--;
            text.GetComponent<TextMeshProUGUI>().SetText(time.ToString());
        });
        // Six loops take 6 seconds. The number reaches 0 after the fifth pulse and stays 0 through
        // the sixth.
        pulse.SetLoops(6);
        var sequence=DOTween.Sequence();
        sequence.Append(pulse);
        sequence.Append(transform.DOScale(0, 0.5f));
        sequence.AppendCallback(() => {
            gameObject.SetActive(false);
        });
        sequence.Play();
        
    }

    private void OnDisable()
    {
        gameObject.SetActive(false);
        // DOTween.Clear kills every tween, not only this button's.
        DOTween.Clear();
    }
}
