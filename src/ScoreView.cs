/*
 * Adds each AddScore amount to a running total and shows the total as text.
 */
using TMPro;
using UnityEngine;

public class ScoreView : SingletonMonoBehaviour<ScoreView>
{
    [SerializeField]
    private TMP_Text _text;

    private int _score;

    public void AddScore(int score)
    {
        _score += score;
        _text.text = _score.ToString();
    }
}
