/*
 * Each press of P renders the camera into a new screen-sized texture, plays the shutter sound and
 * spawns a LargePicture under _pictureParent to show it.
 */
using UnityEngine;

public class PictureManager : SingletonMonoBehaviour<PictureManager>
{
    [SerializeField]
    private Camera _camera;
    [SerializeField]
    private LargePicture _largePicturePrefab;
    [SerializeField]
    private Transform _pictureParent;

    private int _pictureCount;

    private void Update()
    {
        if (!Input.GetKeyDown(KeyCode.P))
        {
            return;
        }

        var texture = new RenderTexture(Screen.width, Screen.height, 24);
        _camera.targetTexture = texture;
        _camera.Render();
        // Clearing the target right after Render returns the camera to drawing on screen.
        _camera.targetTexture = null;

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySoundEffect(AudioManager.SoundEffectType.CameraShutter);

        // Newer pictures lie on top
        var picture = Instantiate(_largePicturePrefab, _pictureParent);
        picture.Init(texture, -_pictureCount++, 0);
    }
}
