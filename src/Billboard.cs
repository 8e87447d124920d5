/*
 * Each frame turns this object so its forward and up axes match the camera controller's rotation,
 * keeping it parallel to the view.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    private void Update()
    {
        transform.LookAt(transform.position + SingletonMonoBehaviour<CameraController>.Instance.transform.rotation * Vector3.forward, 
                         SingletonMonoBehaviour<CameraController>.Instance.transform.rotation * Vector3.up);
    }
}
