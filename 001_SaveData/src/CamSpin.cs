/*
 * Copies the fog, ambient light and skybox values set on this component into the global
 * RenderSettings once at start, then turns the object every frame by RotSpeed degrees on each
 * axis.
 */
using UnityEngine;

public class CamSpin : MonoBehaviour
{
    public Color _Fog_Color;
    public Color _AmbientColor;
    public FogMode _Fog_Mode = FogMode.Linear;
    public float _Fog_Density = 0.1f;
    public float _Fog_StarDistance;
    public float _Fog_EndDistance = 75;

    public Material Skybox_mat;
    Vector3 rot = default(Vector3);
    public Vector3 RotSpeed = new Vector3(0, 0.01f, 0);

    void Start()
    {
        RenderSettings.fog = true;
        RenderSettings.fogColor = _Fog_Color;
        RenderSettings.ambientLight = _AmbientColor;

        RenderSettings.fogMode = _Fog_Mode;
        RenderSettings.fogDensity = _Fog_Density;
        RenderSettings.fogStartDistance = _Fog_StarDistance;
        RenderSettings.fogEndDistance = _Fog_EndDistance;

        RenderSettings.skybox = Skybox_mat;

        // rot keeps a running Euler total, so each frame adds RotSpeed without scaling by frame
        // time; at the default 0.01 on y, 60 frames add 0.6 degrees.
        rot = transform.localRotation.eulerAngles;
    }

    void Update()
    {
        transform.localRotation = Quaternion.Euler(rot = rot + RotSpeed);
    }
}
