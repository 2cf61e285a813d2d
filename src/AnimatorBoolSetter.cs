/*
 * Exposes one public call that sets a configured bool parameter on a chosen Animator.
 */
using UnityEngine;

public class AnimatorBoolSetter : MonoBehaviour
{
    [SerializeField]
    Animator target;
    [SerializeField]
    string boolName;


    public void SetBool(bool newValue)
    {
        target.SetBool(boolName, newValue);
    }
}
