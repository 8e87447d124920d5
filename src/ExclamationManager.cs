/*
 * Spawns a text popup chosen from a list by score, at most once every two seconds, and destroys it
 * after ten seconds. Higher scores pick earlier entries: with 5 texts, a score of 100 gives index
 * 0 or 1 after the random 0..0.3 is added, while a score of 0 gives 4 after clamping.
 */
using UnityEngine;

public class ExclamationManager : SingletonMonoBehaviour<ExclamationManager>
{
    [SerializeField]
    private Exclamation _exclamationPrefab;
    [SerializeField]
    private Transform _exclamationParent;
    [SerializeField]
    private string[] _texts;

    private float _lastSpawnTime;

    public void TrySpawnExclamation(int score)
    {
        if (Time.time - _lastSpawnTime > 2)
        {
                _lastSpawnTime = Time.time;

                // Determine goodness value based on score
                var value = 1 - (score / 100f);
                // Add some randomness
                value += Random.value * 0.3f;

                // Select text based on goodness
                var text = _texts[Mathf.Clamp(Mathf.RoundToInt(value * (_texts.Length - 1)), 0, _texts.Length - 1)];

                var exclamation = Instantiate(_exclamationPrefab, _exclamationParent);
                exclamation.Init(text);
                Destroy(exclamation.gameObject, 10);
        }
    }
}
