/*
 * On Start, enables depth texture rendering on the attached camera.
 */
using UnityEngine;
[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour
{
	void Start()
    {
        Set();
    }
    private void Set()
    {
        // Only replaces None, so any depth mode already requested is kept.
        if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
        {
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
        }
    }
}
