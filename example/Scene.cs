/*
 * Assembles the game's objects in code under two inactive roots. Each GameObject gets its
 * components, and their private serialized fields are filled by reflection through Set, which
 * takes name/value pairs and returns its target so calls can nest. Templates under Prefabs, which
 * stays inactive, are handed to fields such as _containers and _scorePlingPrefab. Nothing under
 * Scene becomes active until the last line of Build, after every field is written.
 */
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Builds the scene as Unity loads it: objects and serialized fields first, then all wake. Clips are placeholders.
public static class Scene
{
    public static void Build()
    {
        Engine.Reset();
        var scene = new GameObject("Scene");
        scene.SetActive(false);
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        // Bonus types rotate: the Chair piece carries a Table bonus, Table a Lamp bonus and Lamp a
        // Chair bonus. This array order becomes the inventory order, so key 1 selects Chair.
        var pieces = new[] { Piece(prefabs, ObjectType.Chair, ObjectType.Table), Piece(prefabs, ObjectType.Table, ObjectType.Lamp), Piece(prefabs, ObjectType.Lamp, ObjectType.Chair) };
        var pling = Child(prefabs, "Pling");
        pling.AddComponent<Billboard>();
        var scorePling = Set(pling.AddComponent<ScorePling>(), "_plusText", Text(pling, "Plus"), "_minusText", Text(pling, "Minus"), "_bonusText", Text(pling, "Bonus"));
        var exclamation = Child(prefabs, "Exclamation");
        var exclamationPrefab = Set(exclamation.AddComponent<Exclamation>(), "_text", exclamation.AddComponent<TMP_Text>());
        var picture = Child(prefabs, "Large picture");
        var picturePrefab = Set(picture.AddComponent<LargePicture>(), "_image", picture.AddComponent<RawImage>());

        var pivot = Child(scene, "Pivot", Quaternion.Euler(30, 0, 0));
        var cameraObject = Child(pivot, "Camera");
        // The camera sits ten units back along the pivot's local z, so its view carries the
        // pivot's 30° tilt.
        cameraObject.transform.localPosition = new Vector3(0, 0, -10);
        var camera = cameraObject.AddComponent<Camera>();
        camera.backgroundColor = new Color { r = 0.8f, g = 0.7f, b = 0.6f };
        cameraObject.AddComponent<RenderDepth>();
        Set(cameraObject.AddComponent<CameraController>(), "_focus", pivot.transform, "_rotateAcceleration", 5f, "_rotateDeceleration", 4f, "_maxSpeed", 2f);
        // As a child of the camera, Shooter spawns shots at the camera's position and launches
        // them along the camera's forward direction.
        Child(cameraObject, "Shooter").AddComponent<Shooter>();

        var ui = Child(scene, "Canvas");
        var score = Child(ui, "Score");
        Set(score.AddComponent<ScoreView>(), "_text", score.AddComponent<TMP_Text>());
        var leaderboard = Child(ui, "Leaderboard");
        Set(leaderboard.AddComponent<LeaderboardView>(), "_text", leaderboard.AddComponent<TMP_Text>());

        var managers = Child(scene, "Managers");
        Set(managers.AddComponent<AudioManager>(),
            "_backgroundMusicAudioSource", Child(managers, "Music").AddComponent<AudioSource>(),
            "_soundEffectAudioSource", Child(managers, "Sound effects").AddComponent<AudioSource>(),
            "_soundEffects", Clips<AudioManager.SoundEffectType>("SoundEffect", "_sound"),
            "_music", Clips<AudioManager.BackgroundMusicType>("BackgroundMusic", "_music"));
        // In the stub curve, EaseInOut(0, 0, 1, 1) maps 0.25 to 0.15625 and 0.5 to 0.5.
        Set(managers.AddComponent<ScoreManager>(), "_facingUpRotationMaxScore", 10f, "_facingUpRotationScoreCurve", AnimationCurve.EaseInOut(0, 0, 1, 1), "_masterScoreMultiplier", 10f);
        Set(managers.AddComponent<ScorePlingManager>(), "_scorePlingPrefab", scorePling);
        Set(managers.AddComponent<ExclamationManager>(), "_exclamationPrefab", exclamationPrefab, "_exclamationParent", Child(ui, "Exclamations").transform,
            "_texts", new[] { "Gorgeous!", "Nice!", "Hmm...", "Oh no!" });
        Set(managers.AddComponent<ShootableObjectInventory>(), "_containers",
            Array.ConvertAll(pieces, p => Set(new ShootableObjectInventory.ShootableObjectContainer(), "_shootableObject", p)));
        managers.AddComponent<ProximityBonusManager>();
        managers.AddComponent<LeaderboardManager>();
        Set(managers.AddComponent<PictureManager>(), "_camera", camera, "_largePicturePrefab", picturePrefab, "_pictureParent", Child(ui, "Pictures").transform);

        scene.SetActive(true);
    }

    /// <summary>
    /// Builds one piece template named after its type, for example Chair with a child named Table
    /// bonus. It returns the piece's ShootableObject, which is the type the inventory containers
    /// hold.
    /// </summary>
    private static ShootableObject Piece(GameObject prefabs, ObjectType type, ObjectType bonusType)
    {
        var piece = Child(prefabs, type.ToString());
        piece.AddComponent<Rigidbody>();
        piece.AddComponent<SphereCollider>();
        // In front of the piece, looking back at it
        var bonus = Child(piece, bonusType + " bonus", Quaternion.Euler(0, 180, 0));
        bonus.transform.localPosition = Vector3.forward;
        Set(bonus.AddComponent<ProximityBonus>(), "_effect", Child(bonus, "Area"), "_radius", 2f, "_proximityBonusType", bonusType);
        return Set(piece.AddComponent<ShootableObject>(), "_type", type);
    }

    /// <summary>
    /// Rotation is set after SetParent so that it is taken relative to the parent.
    /// </summary>
    private static GameObject Child(GameObject parent, string name, Quaternion? rotation = null)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.transform.localRotation = rotation ?? Quaternion.identity;
        return child;
    }

    private static TMP_Text Text(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<TMP_Text>();
    }

    /// <summary>
    /// Builds an array of AudioManager's non-public nested type named entryName, with one entry per
    /// value of T except the first in GetValues order, so a four-value enum gives three entries.
    /// Each entry gets a clip named after its value and has _type set to that value.
    /// </summary>
    private static Array Clips<T>(string entryName, string clipField) where T : struct, Enum
    {
        var types = Enum.GetValues<T>()[1..];
        var entryType = typeof(AudioManager).GetNestedType(entryName, BindingFlags.NonPublic);
        var entries = Array.CreateInstance(entryType, types.Length);
        for (var i = 0; i < types.Length; i++)
        {
            entries.SetValue(Set(Activator.CreateInstance(entryType, true), clipField, new AudioClip { name = types[i].ToString() }, "_type", types[i]), i);
        }
        return entries;
    }

    /// <summary>
    /// Reads fields as name/value pairs: each even slot names a non-public instance field of the
    /// target's runtime type, and the next slot holds its value. An unknown name makes GetField
    /// return null, so the write throws.
    /// </summary>
    private static T Set<T>(T target, params object[] fields)
    {
        for (var i = 0; i < fields.Length; i += 2)
        {
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
        }
        return target;
    }
}
