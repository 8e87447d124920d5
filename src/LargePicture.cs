/*
 * Shows a render texture in a UI RawImage at a given depth and tilt, and saves it as a PNG through
 * a native save dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using SFB;

public class LargePicture : MonoBehaviour
{
    [SerializeField]
    private RawImage _image;

    private RenderTexture _texture;

    public void Init(RenderTexture texture, float z, float rotation)
    {
        // The texture is kept so OnSaveClicked can read its pixels later.
        _texture = texture;
        _image.texture = texture;
        var target = transform.localPosition;
        target.z = z;
        transform.localPosition = target;
        transform.rotation = Quaternion.Euler(0, 0, rotation);
    }

    public void OnSaveClicked()
    {
        var filter = new[] { new ExtensionFilter("Image", "png") };

        var path = StandaloneFileBrowser.SaveFilePanel("Save File", "", "My beautiful interior design", filter);

        // An empty or null path means the dialog was cancelled, so nothing is written.
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        Texture2D renderResult = new Texture2D(_texture.width, _texture.height, TextureFormat.RGB24, false);
        // ReadPixels copies from the active render texture, so it is made active for the copy and
        // reset to null straight after. RGB24 drops any alpha.
        RenderTexture.active = _texture;
        renderResult.ReadPixels(new Rect(0, 0, _texture.width, _texture.height), 0, 0);
        RenderTexture.active = null;
        byte[] bytes = ImageConversion.EncodeToPNG(renderResult);
        // The temporary CPU-side texture is destroyed once encoded.
        Destroy(renderResult);

        System.IO.File.WriteAllBytes(path, bytes);
    }
}
