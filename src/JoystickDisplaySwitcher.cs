/*
 * Keeps the joystick display in step with this object's enabled state and can toggle it. Release
 * is called first so no joystick images stay visible.
 */
using UnityEngine;

public class JoystickDisplaySwitcher : MonoBehaviour
{
    [SerializeField] private JoystickDisplay joystickDisplay;
    private void OnDisable()
    {
        joystickDisplay.Release();
        joystickDisplay.enabled = false;
    }

    private void OnEnable()
    {
        joystickDisplay.Release();
        joystickDisplay.enabled = true;
    }

    public void Switch()
    {
        if (joystickDisplay.enabled)
        {
            joystickDisplay.Release();
        }
        joystickDisplay.enabled = !joystickDisplay.enabled;
    }
}
