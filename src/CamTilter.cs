/*
 * Tilts a Cinemachine FreeLook camera's vertical axis according to whether the player is going up
 * or down a slope. Each frame it folds the player's height into a running average and scales the
 * change from the last average. From that change it picks a tilted or default target Y value,
 * which the axis then eases toward.
 */
using UnityEngine;

using Cinemachine;
public class CamTilter : MonoBehaviour
{
    [SerializeField] private Transform playerTransform;
    [SerializeField] private CinemachineFreeLook freeLook;
    [SerializeField, Range(0.01f, 1), Tooltip(
    "This is how much the current slope avg should deviate from the last to begin tilting. " +
    "How basically how steep the slope need to be before reacting")] private float cutOffVal = 0.2f;
    [SerializeField, Range(1, 50), Tooltip(
    "Amount of frames we remember back to construct our slope avg. Basically how long a slope needs to be before we start to react."
    )] private int amountOfFrames = 10;
    [SerializeField, Range(1, 2), Tooltip(
    "The amount we tilt the camera up when walking down. 1 means no tilt, 2 means max tilt.")] private float camTiltUp = 1.5f;
    [SerializeField, Range(0, 1), Tooltip(
    "The amount we tilt the camera down when walking up. 0 means max tilt, 1 means no tilt.")] private float camTiltDown = 0.5f;

    private float timer;
    private float lastAvg;
    private float currentAvg;
    private float currentYPlayer;
    private float defaultYvalCam;
    private float changeFromLastFrame;
    private float gotoVal;
    private const float MULTTOUSABLESIZES = 100f;
    // Start is called before the first frame update
    void Start()
    {
        lastAvg = playerTransform.position.y;
        defaultYvalCam = freeLook.m_YAxis.Value;
        gotoVal = defaultYvalCam;
    }

    // Update is called once per frame
    void Update()
    {
        currentYPlayer = playerTransform.position.y;
        // Running average over amountOfFrames: the last average keeps (n-1)/n of the weight.
        currentAvg = (((amountOfFrames-1)*lastAvg) + currentYPlayer)/amountOfFrames;
        // Positive when the average fell, meaning the player is descending. Example with 10
        // frames: last average 0 and player height 1 give a new average of 0.1 and a change of (0
        // − 0.1) × 100 = −10, below −cutOffVal, so the camera tilts down while climbing.
        changeFromLastFrame = (lastAvg - currentAvg) * MULTTOUSABLESIZES;

        if (changeFromLastFrame > (cutOffVal))
        {
            gotoVal = defaultYvalCam * camTiltUp;    
        }
        else if (changeFromLastFrame < (-cutOffVal))
        {
            gotoVal = defaultYvalCam * camTiltDown;      
        }
        else
        {
            gotoVal = defaultYvalCam;
        }

        // Using deltaTime as the lerp factor moves the axis a small fraction of the remaining gap
        // each frame instead of snapping it.
        freeLook.m_YAxis.Value = Mathf.Lerp(freeLook.m_YAxis.Value, gotoVal, Time.deltaTime);
        lastAvg = currentAvg;
    }
}
