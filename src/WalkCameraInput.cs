/*
 * Feeds touch input to Cinemachine's camera axes in place of its default axis reading. Start
 * installs HandleAxisInputDelegate as CinemachineCore.GetInputAxis, a static hook shared by all
 * Cinemachine cameras. Only touches on the right half of the screen steer, and only after
 * UnlockCameraControls(true) sets canControl.
 */
using Cinemachine;
using UnityEngine;

public class WalkCameraInput : MonoBehaviour
{
    private bool mouseDown; 
    public float TouchSensitivity_x = 10.0f;
    public float TouchSensitivity_y = 10.0f;
    public bool canControl = false;

    void Start()
    {
        CinemachineCore.GetInputAxis = HandleAxisInputDelegate;
    }

    float HandleAxisInputDelegate(string axisName)
    {

        switch (axisName)
        {
            case "Mouse X":
                if (Input.touchCount > 0 && canControl)
                {
                    // The first touch at or right of the screen's middle wins. A 20-pixel
                    // horizontal drag with sensitivity 10 yields 2.
                    for (int i = 0; i <  Input.touchCount; i++)
                    {
                        if (Input.touches[i].position.x >= Screen.width * 0.5f) {
                            return Input.touches[i].deltaPosition.x / TouchSensitivity_x;   
                        }

                    }

                    // Touches only on the left half give no camera movement.
                    return 0;
                } 
                else 
                {
                    return 0.0f;
                }
            case "Mouse Y":
            
                if (Input.touchCount > 0 && canControl)
                {
                    for (int i = 0; i <  Input.touchCount; i++)
                    {
                        if (Input.touches[i].position.x >= Screen.width * 0.5f) {
                            return Input.touches[i].deltaPosition.y / TouchSensitivity_y;   
                        }

                    }
                    return 0;
                } 
                else 
                {
                    return 0.0f;
                }

            // Any other axis name is logged as an error and reads as 0.
            default:
                Debug.LogError(@"Input <" + axisName + "> not recognyzed.", this);
                break;
        }

        return 0f;
    }

    public void UnlockCameraControls(bool state)
    {
        canControl = state;
    }
}
