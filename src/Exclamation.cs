/*
 * Shows the string passed to Init in its text component.
 */
using TMPro;
using UnityEngine;

public class Exclamation : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _text;

    public void Init(string text)
    {
        _text.text = text;
    }
}
