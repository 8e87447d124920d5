/*
 * Keeps a local copy of an online leaderboard, fetched once in Start and refreshed from the
 * response to each score submission. Both requests are HTTP GETs run in coroutines. Any non-empty
 * response text is parsed into name and score pairs, sorted highest first and announced through
 * LeaderboardUpdatedEvent. The Score property hands out the same list that each refresh clears and
 * refills.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class LeaderboardManager : SingletonMonoBehaviour<LeaderboardManager>
{
    public delegate void LeaderboardUpdatedDelegate();

    public event LeaderboardUpdatedDelegate LeaderboardUpdatedEvent;

    public class ScoreContainer
    {
        public string Name { get; private set; }
        public int Score { get; private set; }

        public ScoreContainer(string name, int score)
        {
            Name = name;
            Score = score;
        }
    }

    private List<ScoreContainer> _scoreContainers = new List<ScoreContainer>();

    private const string URL = "http://dreamlo.com/lb/";
    private const string PrivateKey = @"YOUR_PRIVATE_KEY";
    private const string PublicKey = @"YOUR_PUBLIC_KEY";

    /// <summary>
    /// Reads go through the public key and writes through the private one.
    /// </summary>
    private static readonly string BasePublicURL = string.Format("{0}{1}/", URL, PublicKey);
    private static readonly string BasePrivateURL = string.Format("{0}{1}/", URL, PrivateKey);

    public List<ScoreContainer> Score
    {
        get { return _scoreContainers; }
    }

    private void Start()
    {
        GetScores();
    }

    public void SubmitScore(string name, int score)
    {
        StartCoroutine(SubmitScoreRoutine(name, score));
    }

    private void GetScores()
    {
        StartCoroutine(GetScoresRoutine());
    }

    private IEnumerator GetScoresRoutine()
    {
        var webRequest = UnityWebRequest.Get(BasePublicURL + "/quote");
        yield return webRequest.SendWebRequest();

        if (!string.IsNullOrEmpty(webRequest.downloadHandler.text))
        {
            CacheLeaderboard(webRequest.downloadHandler.text);
        }
    }

    private IEnumerator SubmitScoreRoutine(string name, int score)
    {
        // The name is URL-escaped so spaces or slashes stay inside one path segment, and a null
        // name is sent as empty.
        var webRequest = UnityWebRequest.Get(string.Format("{0}/add-quote/{1}/{2}", BasePrivateURL, System.Uri.EscapeDataString(name ?? string.Empty), score));
        yield return webRequest.SendWebRequest();

        if (!string.IsNullOrEmpty(webRequest.downloadHandler.text))
        {
            CacheLeaderboard(webRequest.downloadHandler.text);
        }
    }

    /// <summary>
    /// Drops the first and last character of a field, e.g. a 5-character field yields its middle 3.
    /// </summary>
    private string GetValue(string splitValue)
    {
        return splitValue.Substring(1, splitValue.Length - 2);
    }

    private void CacheLeaderboard(string text)
    {
        // Old entries are cleared before parsing, so the list reflects only the latest response.
        _scoreContainers.Clear();

        var split = text.Split('\n');
        foreach (var line in split)
        {
            var mini_split = line.Split(',');

            // Lines with fewer than two comma-separated fields, such as a trailing empty line, are
            // skipped. Lines whose second field is not an integer are skipped too.
            if (mini_split.Length < 2)
            {
                continue;
            }

            var name = GetValue(mini_split[0]);

            int score;
            if (int.TryParse(GetValue(mini_split[1]), out score))
            {
                _scoreContainers.Add(new ScoreContainer(name, score));
            }
        }

        // Highest score at the top
        _scoreContainers.Sort((a, b) => b.Score.CompareTo(a.Score));

        // Raised after sorting, so handlers reading Score see the new order. It is raised even
        // when no line parsed.
        if (LeaderboardUpdatedEvent != null)
        {
            LeaderboardUpdatedEvent();
        }

        Debug.Log("Updated leaderboard. Items: " + _scoreContainers.Count);
    }
}
