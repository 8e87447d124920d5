/*
 * Sets up a floating score popup. It plays the cash-register effect if the audio manager exists,
 * shows either a plus or a minus text for the normal score, and shows a bonus text only when the
 * bonus is positive.
 */
using TMPro;
using UnityEngine;

public class ScorePling : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _plusText;
    [SerializeField]
    private TMP_Text _minusText;
    [SerializeField]
    private TMP_Text _bonusText;

    private int _normalScore;
    private int _bonusScore;

    public void Initialize(int normalScore, int bonusScore)
    {
        if (SingletonMonoBehaviour<AudioManager>.IsAvailable)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySoundEffect(AudioManager.SoundEffectType.CashRegister);
        }

        _normalScore = normalScore;
        _bonusScore = bonusScore;

        if (normalScore >= 0)
        {
            _plusText.text = "+" + normalScore;
            _minusText.gameObject.SetActive(false);
            _plusText.gameObject.SetActive(true);
        }
        else
        {
            // The negative score is negated so the sign isn't doubled, e.g. -10 shows as "-10".
            _minusText.text = "-" + -normalScore;
            _minusText.gameObject.SetActive(true);
            _plusText.gameObject.SetActive(false);
        }

        // A zero normal score shows "+0", while a zero bonus is hidden.
        _bonusText.text = "+" + bonusScore;
        _bonusText.gameObject.SetActive(bonusScore > 0);
    }
}
