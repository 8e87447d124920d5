using System.Collections.Generic;
using UnityEngine;

public class ProximityBonus : MonoBehaviour
{
    [SerializeField]
    private float _radius = 1f;
    [SerializeField]
    private GameObject _effect;
    [SerializeField]
    private float _maxScore = 10f;
    [SerializeField]
    private AnimationCurve _scoreCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField]
    private AnimationCurve _facingMultiplierCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField]
    private ObjectType _proximityBonusType;

    public ObjectType ProximityBonusType
    {
        get { return _proximityBonusType; }
    }

    private void Awake()
    {
        // Scale is set only here, so later changes to _radius do not resize the effect.
        _effect.transform.localScale = _radius * Vector3.one;
    }

    public void SetVisible(bool visible)
    {
        _effect.SetActive(visible);
        // Reset to world identity so the indicator does not tilt with its parent object.
        _effect.transform.rotation = Quaternion.identity;
    }

    public float CalculateScore()
    {
        var scoreReceivers = new Dictionary<ShootableObject, float>();

        var score = 0f;

        // Measure distance to objects within the _radius range
        var colliders = Physics.OverlapSphere(transform.position, _radius);
        foreach (var c in colliders)
        {
            // Try get object from a parent
            var shootableObject = c.GetComponentInParent<ShootableObject>();
            // Only objects of this bonus's own type count.
            if (shootableObject != null && ProximityBonusType == shootableObject.Type)
            {
                // Figure the distance to the shootable object
                var distance = Vector3.Distance(transform.position, c.ClosestPoint(transform.position));

                // Find value in curve with normalized distance
                var distanceScore = 1 - (distance / _radius);

                // Figure out whether the proximity bonus is facing the object
                var rotationValue = Vector3.Angle(transform.forward, shootableObject.transform.forward);
                // 0 means both face the same way, and 1 means they face opposite ways.
                var rotationMultiplier = _facingMultiplierCurve.Evaluate(rotationValue / 180);

                // Score is maxscore * normal from curve
                var calculatedScore = _maxScore * _scoreCurve.Evaluate(distanceScore) * rotationMultiplier;

                // Attempt to add score, but only if it's not lower than the already
                // added score for that object by some other effect
                if (scoreReceivers.ContainsKey(shootableObject))
                {
                    var previousScore = scoreReceivers[shootableObject];
                    scoreReceivers[shootableObject] = Mathf.Max(calculatedScore, previousScore);

                    // Remove the score of the other effect
                    calculatedScore -= previousScore;
                }
                else
                {
                    scoreReceivers[shootableObject] = calculatedScore;
                }

                if (calculatedScore > 0)
                {
                    score += calculatedScore;
                }
            }
        }

        return score;
    }

    public string GetBonusName()
    {
        return ProximityBonusType.ToString();
    }
}
