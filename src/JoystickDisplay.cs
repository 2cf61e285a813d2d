/*
 * Draws an on-screen joystick under the mouse pointer. A ring marks where the press began, a head
 * sits under the pointer, and a trail stretches back from the head to the start. Press and Release
 * show or hide these images and record the start point. Update calls them on button down and up
 * and, while pressed, re-aims and stretches the trail only when the pointer has moved.
 */
using UnityEngine;
using UnityEngine.UI;

public class JoystickDisplay : MonoBehaviour
{
    [SerializeField]
    private bool pressed;
    [SerializeField] 
    public Image joystickRing;
    [SerializeField]
    public Image dragHead;
    [SerializeField]
    public Image dragTrail;
    private Vector3 startPosition;
    private Vector3 currentPosition;
    private Vector3 direction;
    private float distance;
    

    private float scaleFactor;

    // Start is called before the first frame update
    void Start()
    {
        // Converts pixels to trail scale: with a 64-pixel-wide sprite, a 256-pixel drag gives an x
        // scale of 4.
        scaleFactor = 1f / dragTrail.sprite.rect.width;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Press();
        }else if (Input.GetMouseButtonUp(0))
        {
            Release();
        }

        if (pressed)
        {
            // When the pointer has not moved since the last frame, the visuals stay as they are.
            // The exception is the press frame, where direction becomes Vector3.forward; its x and
            // y are 0, so the angle below comes out as 0.
            if (currentPosition == Input.mousePosition)
            {
                currentPosition = Input.mousePosition;
                if (Input.GetMouseButtonDown(0))
                {
                    direction =  Vector3.forward;
                }
                else
                {
                    return;
                }
            }
            else
            {
                currentPosition = Input.mousePosition;

                direction = currentPosition - startPosition;
            }

            float rot_z = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            
            dragHead.transform.rotation = Quaternion.AngleAxis(rot_z, Vector3.forward);
            // The trail is turned half a turn from the head so it points back toward the start
            // point.
            dragTrail.transform.rotation = Quaternion.AngleAxis(rot_z + 180, Vector3.forward);

            dragHead.transform.position = currentPosition;
            dragTrail.transform.position = currentPosition;

            distance = (currentPosition - startPosition).magnitude;

            // The trail never gets shorter than the sprite's own width (scale 1).
            dragTrail.transform.localScale = new Vector3(Mathf.Max(distance * scaleFactor, 1f), 1f, 1f);
        }
    }

    public void Press()
    {
        pressed = true;
        joystickRing.enabled = true;
        dragHead.enabled = true;
        dragTrail.enabled = true;
        startPosition = Input.mousePosition;
        joystickRing.transform.position = startPosition;
        dragTrail.transform.position = startPosition;
    }

    public void Release()
    {
        pressed = false;
        joystickRing.enabled = false;
        dragHead.enabled = false;
        dragTrail.enabled = false;
    }
}
