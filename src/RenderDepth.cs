/*
 * Turns on the depth texture of this GameObject's Camera whenever it is enabled, in the editor as
 * well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderDepth : MonoBehaviour
{
    private void OnEnable()
    {
        GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
    }
}
