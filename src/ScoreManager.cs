/*
 * Scores each shot object once it settles. The normal score comes from how upright the object
 * stands and the bonus from its proximity-bonus children, both scaled by a master multiplier.
 * Scores are stored per object and replaced when they change, and each change goes to
 * ScorePlingManager as a difference. Start listens for fired objects, and each fired object's
 * done-moving event triggers rescoring of all settled objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreManager : SingletonMonoBehaviour<ScoreManager>
{
    [SerializeField]
    private float _facingUpRotationMaxScore;
    [SerializeField]
    private AnimationCurve _facingUpRotationScoreCurve;
    [SerializeField]
    private float _masterScoreMultiplier;

    private readonly Dictionary<ShootableObject, ScoreContainer> _scores = new Dictionary<ShootableObject, ScoreContainer>();

    private class ScoreContainer
    {
        public int NormalScore;
        public int BonusScore;
    }

    private void Start()
    {
        SingletonMonoBehaviour<Shooter>.Instance.ShootableObjectFiredEvent += OnShootableObjectFired;
    }

    public int GetTotalScore()
    {
        var totalScore = 0f;

        foreach (var s in _scores)
        {
            totalScore += s.Value.NormalScore + s.Value.BonusScore;
        }

        return Mathf.RoundToInt(totalScore);
    }

    private void CalculateScore(ShootableObject obj)
    {
        // Vector3.Angle gives 0..180, turned into 1 for upright, 0.5 on its side and 0 upside down
        // before the curve is applied.
        var angle = Vector3.Angle(obj.transform.up, Vector3.up);
        var angleOffFromUp = angle > 180 ? 360 - angle : angle;
        var angles = 1 - (angleOffFromUp / 180);

        var facingUpRotationScore = _facingUpRotationMaxScore * _facingUpRotationScoreCurve.Evaluate(angles);
        var containerScore = new ScoreContainer();

        // Add proximity score
        var proximityBonuses = obj.GetComponentsInChildren<ProximityBonus>();
        foreach (var proximityBonus in proximityBonuses)
        {
            // Each bonus is scaled and rounded on its own, so the bonus total is a sum of rounded
            // values.
            var score = Mathf.RoundToInt(proximityBonus.CalculateScore() * _masterScoreMultiplier);
            containerScore.BonusScore += score;

            if (containerScore.BonusScore > 0)
            {
                Debug.Log(proximityBonus.GetBonusName() + ":" + score);
            }
        }

        containerScore.NormalScore = Mathf.RoundToInt(facingUpRotationScore * _masterScoreMultiplier);

        // Only an object's first scoring can spawn an exclamation, and it uses the normal score.
        if (!_scores.ContainsKey(obj))
        {
            SingletonMonoBehaviour<ExclamationManager>.Instance.TrySpawnExclamation(containerScore.NormalScore);
        }

        if (!_scores.ContainsKey(obj) || 
             (_scores[obj].NormalScore != containerScore.NormalScore || _scores[obj].BonusScore != containerScore.BonusScore))
        {
            // For a new object the previous score counts as zero, so the pling shows the full
            // score. A change from 30+5 to 20+10 reports -10 normal and +5 bonus, and an unchanged
            // score reports nothing.
            var delta = _scores.ContainsKey(obj) ? _scores[obj] : new ScoreContainer();

            _scores[obj] = containerScore;
            SingletonMonoBehaviour<ScorePlingManager>.Instance.ScoreIncreased(containerScore.NormalScore - delta.NormalScore, 
                                                                              containerScore.BonusScore - delta.BonusScore, obj);
        }
    }

    private void OnShootableObjectFired(ShootableObject shootableObject)
    {
        shootableObject.OnDoneMovingEvent += OnDoneMoving;
    }

    private void OnDoneMoving(ShootableObject shootableobject)
    {
        // Rescores every settled object, not only the one that stopped, since a landing can change
        // the proximity bonuses of objects already in place.
        foreach (var obj in SingletonMonoBehaviour<Shooter>.Instance.ShotObjects)
        {
            if (obj.DoneMoving)
            {
                CalculateScore(obj);
            }
        }
    }
}
