/*
 * Base of the input sources: each Update, when a subclass reports new input and the event is
 * assigned, it raises the subclass's evaluated InputEventArgs.
 */
using UnityEngine;

namespace Traces
{
  public abstract class InputProvider : MonoBehaviour
  {
    [SerializeField] private GameEvent inputEvent;
    private Vector3 lastInput;

    protected abstract bool inputChanged { get; }

    protected void Update()
    {
      if(inputChanged && inputEvent != null)
      {
        inputEvent.Raise(evaluateAxes());
      }
    }

    protected abstract InputEventArgs evaluateAxes();

  }
}
