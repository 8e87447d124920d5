// Stand-in for the dreamlo leaderboard: each name's best score, in memory, listed highest first.
using System.Collections.Concurrent;

var scores = new ConcurrentDictionary<string, (int Score, DateTime Date)>();
var app = WebApplication.Create(args);
app.MapGet("/lb/{**path}", (string path) =>
{
    var parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
    if (parts.Length == 4 && parts[1] == "add-quote" && int.TryParse(parts[3], out var score))
    {
        scores.AddOrUpdate(parts[2], (score, DateTime.Now), (name, best) => score > best.Score ? (score, DateTime.Now) : best);
    }
    return string.Join("\n", scores.OrderByDescending(s => s.Value.Score).Select(s => $"\"{s.Key}\",\"{s.Value.Score}\",\"0\",\"\",\"{s.Value.Date}\""));
});
app.Run();
