using System;
using UnityEngine;

/// <summary>
/// Fits the main camera to the screen at start: the orthographic size is the smallest that still
/// shows the given world width and height, whatever the screen's aspect. Other cameras follow
/// through OnCameraRecalculated.
/// </summary>
public class CameraFrustrum : MonoBehaviour
{
    public static event Action OnCameraRecalculated;

    [SerializeField]
    private float visibleWidth = 10f;

    [SerializeField]
    private float visibleHeight = 10f;

    void Start()
    {
        Recalculate();
    }

    public void Recalculate()
    {
        Camera cam = Camera.main;

        if (cam == null)
        {
            Debug.LogWarning("CameraFrustrum: no main camera.");
            return;
        }

        float aspect = cam.aspect;
        float halfHeight = visibleHeight / 2;

        if (aspect > 0)
            halfHeight = Mathf.Max(halfHeight, visibleWidth / aspect / 2);

        cam.orthographicSize = halfHeight;

        if (OnCameraRecalculated != null)
            OnCameraRecalculated();
    }
}
