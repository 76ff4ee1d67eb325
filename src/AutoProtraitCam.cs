/*
 * Renders this object's camera into its RawImage, creating a 1920x1080 render texture when none is
 * assigned. It narrows the orthographic view on screens thinner than 16:9.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Camera))]
[RequireComponent(typeof(RawImage))]
public class AutoProtraitCam : MonoBehaviour
{
    [HideInInspector]
    public Camera cam;
    [HideInInspector]
    public RawImage image;

    void Awake()
    {
        cam = GetComponent<Camera>();
        image = GetComponent<RawImage>();
        if (image.texture == null)
        {
            RenderTexture rt = new RenderTexture(1920, 1080, 1);
            image.texture = rt;
        }
    }

    void OnEnable()
    {
        // The texture is cast with `as`, so a texture that is not a RenderTexture leaves the
        // camera with no target.
        cam.targetTexture = image.texture as RenderTexture;
    }

    void OnDisable()
    {
        cam.targetTexture = null;
    }

    void Update()
    {
        float w_ratio = (float)Screen.width / (float)Screen.height;
        if (w_ratio < 16f / 9f)
        {
            // On screens narrower than 16:9 the size scales by the ratio; e.g. a 4:3 screen gives
            // 5 × 1.333 / 1.778 = 3.75.
            cam.orthographicSize = 5f * w_ratio / (16f / 9f);
        }
        else
        {
            cam.orthographicSize = 5f;
        }
    }
}
