/*
 * Keeps this camera's orthographic size equal to the main camera's. It copies the size at Start,
 * on each CameraFrustrum recalculation event, and every frame while editing outside play mode.
 */
using UnityEngine;


[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class SetOrtoSize : MonoBehaviour
{
	private Camera mainCam;
	private Camera currentCam;

	// Use this for initialization
	void Start () {
    
		mainCam = Camera.main;
		currentCam = GetComponent<Camera>();
		SetOrto();
	}

	void OnEnable()
	{
		CameraFrustrum.OnCameraRecalculated += SetOrto;
	}

	void OnDisable()
	{
		CameraFrustrum.OnCameraRecalculated -= SetOrto;
	}

	// Update is called once per frame
	void Update()
	{
		if (Application.isEditor && !Application.isPlaying)
              SetOrto();
    }

    private void SetOrto()
    {
		// Start caches both cameras, so an event that arrives between OnEnable and Start does
		// nothing.
		if(currentCam != null && mainCam != null){
			currentCam.orthographicSize = mainCam.orthographicSize;
		}
	}


}
