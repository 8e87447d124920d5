/*
 * A background task reads one line while the loop keeps stepping engine frames about 60 times a
 * second, so the scene runs on between inputs; each finished line is acted on once before the next
 * read starts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;

// Plays typed lines in real time: a key name held for a second, `save`, `name TEXT` or `quit`; prints texts that change
Scene.Build();
var shown = new Dictionary<TMP_Text, string>();
var line = Task.Run(Read);
while (!line.IsCompleted || line.Result != "quit")
{
    if (line.IsCompleted)
    {
        if (line.Result == "save")
        {
            Object.FindObjectsOfType<LargePicture>().LastOrDefault()?.OnSaveClicked();
        }
        else if (line.Result.StartsWith("name "))
        {
            Object.FindObjectsOfType<LeaderboardView>()[0].OnNameSubmitted(line.Result.Substring(5));
        }
        else if (System.Enum.TryParse(line.Result, out KeyCode key))
        {
            Input.Hold(key, 60);
        }
        line = Task.Run(Read);
    }
    Engine.Frame();
    // A text not yet seen gives null here, so every text prints once at first.
    foreach (var text in Object.FindObjectsOfType<TMP_Text>().Where(t => shown.GetValueOrDefault(t) != t.text))
    {
        shown[text] = text.text;
        System.Console.WriteLine(text.gameObject.name + ": " + text.text);
    }
    Thread.Sleep(1000 / 60);
}

string Read()
{
    // End of input counts as quit.
    return System.Console.ReadLine() ?? "quit";
}
