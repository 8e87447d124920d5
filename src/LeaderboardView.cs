/*
 * Lists the leaderboard as numbered lines, rebuilding its text whenever LeaderboardManager raises
 * its updated event. It also submits ScoreManager's total score under the name it is given.
 */
using TMPro;
using UnityEngine;

public class LeaderboardView : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _text;

    private void Start()
    {
        // Start runs after every Awake, and Instance is only set in Awake, so the manager exists
        // here.
        SingletonMonoBehaviour<LeaderboardManager>.Instance.LeaderboardUpdatedEvent += OnLeaderboardUpdated;
    }

    // The name field's submit event
    public void OnNameSubmitted(string name)
    {
        SingletonMonoBehaviour<LeaderboardManager>.Instance.SubmitScore(name, SingletonMonoBehaviour<ScoreManager>.Instance.GetTotalScore());
    }

    private void OnLeaderboardUpdated()
    {
        var scores = SingletonMonoBehaviour<LeaderboardManager>.Instance.Score;
        var text = "";
        for (int i = 0, len = scores.Count; i < len; i++)
        {
            text += (i + 1) + ". " + scores[i].Name + " " + scores[i].Score + "\n";
        }
        _text.text = text;
    }
}
