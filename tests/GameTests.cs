/*
 * Tests the game end to end on the engine stub: the constructor, which xUnit runs for each test,
 * sends console output to a buffer and builds the scene, and helpers step frames with held keys
 * and read scores, texts and logged sounds. A module initializer starts the leaderboard server
 * in-process once, on a random local port, and sets HTTP_PROXY to its address. Tests run one after
 * another because engine, input and console are shared static state.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    private readonly StringWriter _output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(_output);
        Scene.Build();
    }

    [ModuleInitializer]
    internal static void StartDreamlo()
    {
        var url = "http://127.0.0.1:" + System.Random.Shared.Next(20000, 60000);
        Environment.SetEnvironmentVariable("HTTP_PROXY", url);
        var dreamlo = Assembly.Load("Dreamlo").EntryPoint;
        Task.Run(() => dreamlo.Invoke(null, new object[] { new[] { "--urls", url, "--Logging:LogLevel:Default=Warning" } }));
        // Any HTTP response counts as ready, while a failed request yields false and Until steps
        // another frame.
        Until(() => new HttpClient().GetAsync(url).ContinueWith(t => t.IsCompletedSuccessfully).Result);
    }

    [Fact]
    public void StartPlaysMusicAndAsksForDepth()
    {
        Run(0.1f);
        Assert.Equal(new[] { "[sound] Music" }, Sounds());
        Assert.Equal(DepthTextureMode.Depth, All<Camera>()[0].depthTextureMode);
    }

    [Fact]
    public void KeysTurnTheCameraWithinThePitchLimitsAndBillboardsFaceIt()
    {
        Shoot(KeyCode.Alpha1);
        var focus = All<CameraController>()[0].transform.parent;
        Input.Hold(KeyCode.W, 120);
        Input.Hold(KeyCode.A, 60);
        Run(3);
        var turned = focus.rotation.eulerAngles;
        Assert.Equal(60, turned.x, 0.01);
        Assert.InRange(turned.y, 45, 315);
        Run(1);
        // Both keys have expired by now, so the yaw must stay put.
        Assert.Equal(turned.y, focus.rotation.eulerAngles.y);
        // The score pling must face the same way as the camera, within 0.1 degrees.
        Assert.Equal(0, Vector3.Angle(All<Camera>()[0].transform.forward, All<ScorePling>()[0].transform.forward), 0.1);
    }

    [Fact]
    public void PickingAPieceShowsOnlyTheBonusAreasOfItsKind()
    {
        Shoot(KeyCode.Alpha1);
        Press(KeyCode.Alpha1, 0.1f);
        Assert.Empty(All<Transform>().Where(t => t.gameObject.name == "Area"));
        Press(KeyCode.Alpha2, 0.1f);
        Assert.Single(All<Transform>().Where(t => t.gameObject.name == "Area"));
    }

    [Fact]
    public void AShotPieceLandsAndIsScored()
    {
        Run(2);
        Shoot(KeyCode.Alpha1);
        Assert.Equal(new[] { "[sound] Music", "[sound] Pop", "[sound] Impact", "[sound] CashRegister" }, Sounds());
        Assert.Equal(new[] { "+" + Total() }, Shown(0));
        Assert.Equal(Total().ToString(), Text("Score"));
        Assert.Single(All<Exclamation>());
        Shoot(KeyCode.Alpha1);
        Assert.Single(All<Exclamation>());
        Shoot(KeyCode.Alpha1);
        Assert.Equal(2, All<Exclamation>().Length);
    }

    [Fact]
    public void OnlyTheNamedKindNearbyGivesABonusAndLandedPiecesAreRescored()
    {
        Shoot(KeyCode.Alpha2);
        var alone = Total();
        Input.Hold(KeyCode.A, 60);
        Run(3);
        Shoot(KeyCode.Alpha1);
        Shoot(KeyCode.Alpha1);
        Assert.Equal(0, Bonus(1));
        Shoot(KeyCode.Alpha2);
        Run(2);
        var bonus = Mathf.RoundToInt(Bonus(1) * 10);
        // The four pieces each add the lone score, and the bonus, ten times the second piece's
        // CalculateScore rounded, is expected twice.
        Assert.Equal(4 * alone + 2 * bonus, Total());
        Assert.Equal(new[] { "+0", "+" + bonus }, Shown(3));
        // CalculateScore is called again below, so the collider added to the fourth piece is
        // expected to lift the second piece's bonus to 10.
        All<ShootableObject>()[3].gameObject.AddComponent<SphereCollider>().radius = 1;
        Assert.Equal(10, Bonus(1), 0.1);
    }

    [Fact]
    public void NoneSoundPlaysNothingAndNoneMusicStops()
    {
        var audio = All<AudioManager>()[0];
        Run(0.1f);
        audio.PlaySoundEffect(AudioManager.SoundEffectType.None);
        audio.PlaySoundEffect(AudioManager.SoundEffectType.Pop);
        audio.PlayMusic(AudioManager.BackgroundMusicType.None);
        Assert.Equal(new[] { "[sound] Music", "[sound] Pop", "[sound] stop" }, Sounds());
    }

    [Fact]
    public void APictureIsSavedAsAPngOfTheRenderUnlessCancelled()
    {
        var path = Directory.CreateTempSubdirectory().FullName + "/room.png";
        Console.SetIn(new StringReader("save\nP\nsave\n\nsave\n" + path + "\nquit"));
        typeof(Scene).Assembly.EntryPoint.Invoke(null, new object[] { null });
        Assert.Equal("[sound] CameraShutter", Sounds().Last());
        var png = File.ReadAllBytes(path);
        // Bytes 16 to 23 of a PNG are the IHDR width and height, big-endian: 0x280 is 640 and
        // 0x168 is 360.
        Assert.Equal(new byte[] { 0, 0, 2, 128, 0, 0, 1, 104 }, png[16..24]);
        // The zlib stream starts right after the IDAT tag; its first byte is the filter type of
        // the top row, the next three the top-left pixel's first three channels.
        var data = png.AsSpan().IndexOf("IDAT"u8) + 4;
        var pixel = new byte[4];
        new ZLibStream(new MemoryStream(png, data, png.Length - data), CompressionMode.Decompress).ReadExactly(pixel);
        Assert.Equal(new byte[] { 204, 178, 153 }, pixel[1..]);
    }

    [Fact]
    public void SubmittedScoresAreListedHighestFirstAndFetchedAtStart()
    {
        Shoot(KeyCode.Alpha1);
        All<LeaderboardView>()[0].OnNameSubmitted("Ann");
        Until(() => Text("Leaderboard") != null);
        Shoot(KeyCode.Alpha1);
        All<LeaderboardView>()[0].OnNameSubmitted("Bob");
        Until(() => Text("Leaderboard").Contains("Bob"));
        // Ann submitted after one shot and Bob after two of the same piece, so Ann's score is
        // taken as half the total and Bob's as twice that.
        var ann = Total() / 2;
        // After rebuilding, the listing is expected to come from the fetch at start, since the
        // server still holds both names.
        Scene.Build();
        Until(() => Text("Leaderboard") != null);
        Assert.Equal("1. Bob " + 2 * ann + "\n2. Ann " + ann + "\n", Text("Leaderboard"));
    }

    private static void Run(float seconds)
    {
        for (var time = 0f; time < seconds; time += Time.deltaTime)
        {
            Engine.Frame();
        }
    }

    private static void Press(KeyCode key, float seconds)
    {
        // A one-frame hold makes GetKeyDown true for just the first frame; the rest of the time
        // lets the effects play out.
        Input.Hold(key, 1);
        Run(seconds);
    }

    private static void Shoot(KeyCode piece)
    {
        Press(piece, 0.1f);
        Press(KeyCode.Space, 1);
    }

    private static void Until(Func<bool> done)
    {
        // Gives up silently after 1000 frames with 10 ms sleeps, at least ten seconds, leaving the
        // failure to the next assertion.
        for (var i = 0; i < 1000 && !done(); i++)
        {
            Engine.Frame();
            Thread.Sleep(10);
        }
    }

    private static T[] All<T>()
    {
        return UnityEngine.Object.FindObjectsOfType<T>();
    }

    private static int Total()
    {
        return All<ScoreManager>()[0].GetTotalScore();
    }

    private string[] Sounds()
    {
        return _output.ToString().Split('\n').Where(l => l.StartsWith("[sound]")).ToArray();
    }

    private static string Text(string name)
    {
        // Matches come in creation order, so the newest text of that name wins; null when there is
        // none.
        return All<TMP_Text>().LastOrDefault(t => t.gameObject.name == name)?.text;
    }

    private static string[] Shown(int pling)
    {
        // The stub's GetComponentsInChildren includes inactive objects, so hidden texts are
        // dropped by their own active flag.
        return All<ScorePling>()[pling].GetComponentsInChildren<TMP_Text>().Where(t => t.gameObject.activeSelf).Select(t => t.text).ToArray();
    }

    private static float Bonus(int shot)
    {
        return All<ShootableObject>()[shot].GetComponentsInChildren<ProximityBonus>()[0].CalculateScore();
    }
}
