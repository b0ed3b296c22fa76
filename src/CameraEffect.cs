/*
 * Post-processing component that blits each camera frame through pass 0 of a material loaded at
 * Start. It releases its render texture when destroyed; SrceenEffect pairs an object with a screen
 * position.
 */
using UnityEngine;
using Object = UnityEngine.Object;

///屏幕效果相关代码
public class CameraEffect : MonoBehaviour {

    public Material mat;
    public Camera cam;

    private RenderTexture texture;
    // Use this for initialization
    void Start () {
        // Replaces any material assigned in the Inspector.
        mat = RENNETIXResource.Load("Materials/Mat") as Material;
        this.texture = new RenderTexture(Screen.width, Screen.height, 24);

    }
	
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (mat)
        {
            // Blits the camera source through the material's first pass.
            Graphics.Blit(source, destination, mat, 0);
        }
    }

    void OnDisabled()
    {
        texture.Release();
    }

    void OnDestroy()
    {
        if (texture != null)
        {
            texture.Release();
            Object.Destroy(texture);
            // Clearing the field keeps a second OnDestroy path from touching the released texture.
            texture = null;
        }
    }
}

///屏幕范围标记
public class SrceenEffect
{
    public GameObject Obj { get; set; }
    public Vector3 SrceenPosition { get; set; }
}
