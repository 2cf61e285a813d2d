/*
 * On-screen joystick driven by UI pointer events. A press or drag turns the pointer into a
 * direction inside the background image, clamps it to length 1 and moves the knob to match, and
 * release recenters everything. While the direction is non-zero the base class raises it every
 * frame, with screen y sent as world z.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Traces
{
  public class Joystick : InputProvider, IDragHandler, IPointerUpHandler, IPointerDownHandler
  {
    [SerializeField] private Image joystickBg;
    [SerializeField] private RectTransform joystickFrame;
    [SerializeField] private Image joystickKnob;
    [SerializeField] private float sizeOfHandle;
    [SerializeField] private Image rayBlocker;

    private Vector3 previousDirection;
    private Vector3 inputDirection;

    public void OnDrag(PointerEventData eventData)
    {
      previousDirection = inputDirection;
      Vector2 pos = Vector2.zero;
      if(RectTransformUtility.ScreenPointToLocalPointInRectangle(joystickBg.rectTransform, eventData.position,
             eventData.pressEventCamera, out pos))
      {
        pos.x = (pos.x / joystickBg.rectTransform.sizeDelta.x);
        pos.y = (pos.y / joystickBg.rectTransform.sizeDelta.y);

        // Local position divided by size is offset into -1..1; for example a point at local (-w/2,
        // h/2) in a w×h background gives (0, 0).
        inputDirection = new Vector3(pos.x * 2 + 1, pos.y * 2 - 1, 0);
        rayBlocker.rectTransform.position = eventData.position;
        if(inputDirection.sqrMagnitude > 1)
        {
          inputDirection = inputDirection.normalized;
        }

        // The knob moves by direction × size / sizeOfHandle, so a larger sizeOfHandle keeps it
        // nearer the centre.
        joystickKnob.rectTransform.anchoredPosition = new Vector3(inputDirection.x * (joystickBg.rectTransform.sizeDelta.x / sizeOfHandle),
          inputDirection.y * (joystickBg.rectTransform.sizeDelta.y / sizeOfHandle));
      }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
      inputDirection = Vector3.zero;
      previousDirection = Vector3.zero;
      joystickKnob.rectTransform.anchoredPosition = Vector2.zero;
      rayBlocker.rectTransform.position = Vector2.zero;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
      OnDrag(eventData);
    }

    protected override bool inputChanged
    {
      get { return inputDirection != Vector3.zero; }
    }

    protected override InputEventArgs evaluateAxes()
    {
      return new InputEventArgs(new Vector3(inputDirection.x, 0, inputDirection.y), 1);
    }
  }
}
