/*
 * Drives a target skeleton from a source skeleton: each frame the target joints copy the source
 * joints' local rotations, and the first joint also copies its local position. Joints are paired
 * by list index, so both lists need matching joints in the same order. StartBlendAnimation
 * switches Update from copying to easing for the given duration.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationBlend : MonoBehaviour
{
    [SerializeField]
    private Transform sourceParent;
    [SerializeField]
    private Transform targetParent;

    [SerializeField]
    private List<Transform> sourceJoint;
    [SerializeField]
    private List<Transform> targetJoint;
    [SerializeField]
    string JointTagToMatch = "MotionMatch";
    [SerializeField]
    private float blendSpeed = 5;

    private float blendDuration = 0.2f;
    private float timeSinceBlendStart;
    private bool shouldBlend;

    // Start is called before the first frame update
    void Start()
    {
        // Lists filled in the inspector are kept; only empty lists are collected from the
        // hierarchy by tag.
        if (targetJoint.Count < 1)
        {
            initializeJoints(targetParent, targetJoint);
        }

        if (sourceJoint.Count < 1)
        {
            initializeJoints(sourceParent, sourceJoint);
        }
    }

    void Update()
    {
        if (shouldBlend)
        {
            timeSinceBlendStart += Time.deltaTime;
            // On the frame the duration runs out, Blend still runs once more, and plain copying
            // resumes on the next frame.
            if (timeSinceBlendStart >= blendDuration)
            {
                shouldBlend = false;
                timeSinceBlendStart = 0;
            }
            Blend();
        }
        else
        {
            FollowAnimation();
        }
    }

    /// <summary>
    /// Pre-order depth-first walk: each tagged child is added before its own descendants are
    /// visited, and the starting transform itself is never added.
    /// </summary>
    void initializeJoints(Transform source, List<Transform> listToPopulate)
    {
        for (int i = 0; i < source.childCount; i++)
        {
            if (source.GetChild(i).CompareTag(JointTagToMatch))
                listToPopulate.Add(source.GetChild(i));
            
            initializeJoints(source.GetChild(i), listToPopulate);
        }
    }

    public void StartBlendAnimation(float duration)
    {
        shouldBlend = true;
        blendDuration = duration;
        timeSinceBlendStart = 0;
    }

    private void Blend()
    {
        for (int i = 0; i < targetJoint.Count; i++)
        {
            if (i == 0)
            {
                targetJoint[i].localPosition = Vector3.Lerp(targetJoint[i].localPosition, sourceJoint[i].localPosition, Time.deltaTime * blendSpeed);
            }

            // The lerp factor is deltaTime times blendSpeed, e.g. 0.016 × 5 = 0.08, so each frame
            // closes about 8% of the remaining gap.
            targetJoint[i].localRotation = Quaternion.Lerp(targetJoint[i].localRotation, sourceJoint[i].localRotation, Time.deltaTime * blendSpeed);
        }
    }

    void FollowAnimation()
    {
        for (int i = 0; i < targetJoint.Count; i++)
        {
            if (i == 0)
            {
                targetJoint[i].localPosition = sourceJoint[i].localPosition;
            }

            targetJoint[i].localRotation = sourceJoint[i].localRotation;
        }
    }

}
