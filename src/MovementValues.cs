/*
 * Holds movement tuning values as an asset made from the editor's create menu: curves and
 * multipliers for sliding, limits and speed multipliers for gliding, and a slope limit and force
 * multiplier for surfing.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Traces/Movement Values")]
public class MovementValues : ScriptableObject
{
    [Tooltip("How much and fast should the initial speed decay - currently not used")]
    public AnimationCurve speedDecay;

    [Header("Sliding")]
    public AnimationCurve slopeAngleDragFactor;
    public float dragMultiplier;
    public AnimationCurve slopeAngleForceFactor;

    [Header("Gliding")]
    public float forwardBias = 0.2f;
	public float decayDuration = 5.0f;
	public float minimumGideSpeedMultiplier = 1.0f;
    public float maximumGlideSpeedMultiplier = 5.0f;
    public float maxSlopeAngle = 60f;

    [Header("Surfing")]
    public float maxSurfSlopeAngle = 60f;
	public float angleSlopeForceMultiplier = 1f;
}
