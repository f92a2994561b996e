/*
 * Pans and zooms the main camera from mouse input. Each frame Update changes the orthographic size
 * from the scroll wheel and clamps it. On a right or middle button press it records the cursor
 * position and starts a coroutine that drags the camera every frame until both buttons are
 * released.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GravityCameraController : MonoBehaviour
{
    private const int orthographicSizeMin = 1;
    private const int orthographicSizeMax = 25;
    private const float cameraZoomDelta = 0.5f;
    private const float horizontalSpeed = 5f;
    private const float verticalSpeed = 5f;

    private Vector3 lastMousePosition;

    IEnumerator cameraMove()
    {
        while (Input.GetMouseButton(1) || Input.GetMouseButton(2))
        {
            // The camera moves against the cursor's screen delta, scaled by 0.05, so a 100-pixel
            // drag to the right shifts it 5 units along its own negative x.
            transform.Translate(0.05f * (lastMousePosition - Input.mousePosition));
            lastMousePosition = Input.mousePosition;
            yield return null;
        }
    }

    void Update()
    {
        float mouseScroll = Input.GetAxis("Mouse ScrollWheel");
        if (mouseScroll < 0)
        {
            Camera.main.orthographicSize += cameraZoomDelta;
        }
    
        if (mouseScroll > 0)
        {
            Camera.main.orthographicSize -= cameraZoomDelta;
        }
        // The clamp runs after both scroll branches, so the size stays within 1..25 whichever way
        // it was changed.
        Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize, orthographicSizeMin, orthographicSizeMax);

        if (Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
        {
            // The start point is recorded before the coroutine's first step, so the first delta is
            // measured from the press position.
            lastMousePosition = Input.mousePosition;
            StartCoroutine(cameraMove());
        }
    }
}
