/*
 * Queues score changes and shows them one at a time. A single coroutine spawns a popup at each
 * object's position, adds the combined score to the score view, and waits 0.8 seconds before the
 * next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScorePlingManager : SingletonMonoBehaviour<ScorePlingManager>
{
    [SerializeField]
    private ScorePling _scorePlingPrefab;

    private class ShootableObjectScore
    {
        public int NormalScore { get; private set; }
        public int BonusScore { get; private set; }
        public ShootableObject ShootableObject { get; private set; }

        public ShootableObjectScore(int normalScore, int bonusScore, ShootableObject shootableObject)
        {
            NormalScore = normalScore;
            BonusScore = bonusScore;
            ShootableObject = shootableObject;
        }
    }

    private Queue<ShootableObjectScore> _scoreQueue = new Queue<ShootableObjectScore>();

    private Coroutine _scorePlingRoutine;

    public void ScoreIncreased(int normalScore, int bonusScore, ShootableObject origin)
    {
        _scoreQueue.Enqueue(new ShootableObjectScore(normalScore, bonusScore, origin));

        // Only one routine runs, and later calls just enqueue, e.g. three changes arriving
        // together appear at 0, 0.8 and 1.6 seconds.
        if (_scorePlingRoutine == null)
        {
            _scorePlingRoutine = StartCoroutine(ScorePlingRoutine());
        }
    }

    private IEnumerator ScorePlingRoutine()
    {
        while (_scoreQueue.Count > 0)
        {
            var so = _scoreQueue.Dequeue();
            var instance = Instantiate(_scorePlingPrefab, so.ShootableObject.transform.position, Quaternion.identity);
            instance.Initialize(so.NormalScore, so.BonusScore);

            // The score view's total grows in step with the popups rather than when each score was
            // computed.
            SingletonMonoBehaviour<ScoreView>.Instance.AddScore(so.NormalScore + so.BonusScore);

            yield return new WaitForSeconds(0.8f);
        }

        // Cleared after the queue empties, so the next ScoreIncreased starts a new routine.
        _scorePlingRoutine = null;
    }
}
