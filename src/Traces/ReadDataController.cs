/*
 * Picks walking animation frames at runtime from precomputed data instead of letting the clip play
 * straight through. Start loads two JSON resources into arrays: per-frame position and yaw of the
 * root and each body part, and, for each frame, 75 ranked candidate frames with stored costs.
 * While walking in WalkingUse, FixedUpdate steps one frame per tick. Every 16th tick it jumps to
 * the candidate whose predicted root path stays closest to the future target, and then poses the
 * animator at that frame. The save methods and computeSimilarityCost build those files, and the
 * draw methods trace predicted paths as debug lines.
 */
using UnityEngine;
using Traces.FX;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Traces;
using System;
using System.Globalization;

namespace Traces
{
    public class ReadDataController : MonoBehaviour
    {
        private Animator anim;

        /// <summary>
        /// Pose recording filled by saveAnimationLocations and written to disk once the last frame
        /// is reached.
        /// </summary>
        private JObject positions = new JObject();
        /// <summary>
        /// Candidate table built by saveBestFrames before it is written to disk.
        /// </summary>
        private JObject bestNeighbours = new JObject();
        /// <summary>
        /// Parsed candidate file, kept after loading so drawAllPossibleFutureAnimation can look up
        /// candidates by frame key.
        /// </summary>
        private JObject offlineBestFrames;

        private int totalFrames;

        private JObject data;

        [SerializeField]
        private bool showFutureLine, showAllPossibleFuturesLine;

        /// <summary>
        /// Order must match the recorded file: bodyParts[i] is entry i + 1, and
        /// computeSimilarityCost expects at least four entries.
        /// </summary>
        [SerializeField]
        private GameObject[] bodyParts;
        /// <summary>
        /// Target position that candidate paths are scored against, taken from CharacterMovement in
        /// Start.
        /// </summary>
        private Transform futureTransform;
        private CharacterMovement characterMovement;

        /// <summary>
        /// currentFrame is an index into the 1026 frames; frameCounter starts at 15 so the first
        /// walking tick searches at once.
        /// </summary>
        private int currentFrame = 4, frameCounter = 15, amountOfBestFrames = 75, candidateFrame;
        private float futureRotation, storedCost;

        /// <summary>
        /// Indexed [frame, part], where part 0 is the character root and 1 onward are body parts.
        /// Each vector holds x and z with y forced to 0, and the float array holds yaw in degrees.
        /// </summary>
        private Vector3[,] bodyPartsPositionArray;
        private float[,] bodyPartsRotationArray;
        /// <summary>
        /// Indexed [frame, rank]: the candidate frame and its stored cost, with rank 0 first as
        /// saved.
        /// </summary>
        private int[,] bestFrames;
        private float[,] bestValues;

        private bool isWalking = true, wasWalking;
        private Vector3 locationShift = Vector3.zero, newLocation = Vector3.zero;
        private int walkingHash;
        

        // Start is called before the first frame update
        void Start()
        {
            futureTransform = this.GetComponent<CharacterMovement>().getFutureState();
            characterMovement = this.GetComponent<CharacterMovement>();

            anim = this.GetComponentInChildren<Animator>();
            walkingHash = Animator.StringToHash("Walking");

            anim.speed = 2f;

            // Frame count of the recorded data; LoadData sizes every array from it, so it must be
            // set before that call.
            totalFrames = 1026;

            LoadData();
        }

        private void FixedUpdate()
        {
            // Walking requires both the movement component and the animator's Walking flag.
            isWalking = characterMovement.IsWalking() && anim.GetBool(walkingHash);

            if (isWalking != wasWalking)
            {
                wasWalking = isWalking;
                // Re-entering walking forces a fresh frame search on the next WalkingUse tick
                // instead of resuming the old count.
                if (wasWalking)
                {
                    frameCounter = 15;
                }
                else
                {

                }
            }

            if (isWalking)
            {

                if (anim.GetCurrentAnimatorStateInfo(0).IsName("WalkingUse"))
                {

                    // A search resets the counter to 0, and 15 single-frame steps bring it back to
                    // 15, so a search happens every 16th tick.
                    if (frameCounter == 15)
                    {
                        findNextBestAnimation();
                        frameCounter = 0;
                    }
                    else
                    {
                        currentFrame++;
                        frameCounter++;
                    }


                    // Maps the frame to the state's normalized time; for example, frame 512 gives
                    // 512 / 1025 ≈ 0.4995. Play seeks there each tick.
                    float normalizedTime = (1f / (totalFrames - 1)) * currentFrame;
                    anim.Play("WalkingUse", 0, normalizedTime);
                }
            }

        }

        private void LoadData()
        {
            bodyPartsPositionArray = new Vector3[totalFrames, bodyParts.Length + 1];
            bodyPartsRotationArray = new float[totalFrames, bodyParts.Length + 1];
            bestFrames = new int[totalFrames, amountOfBestFrames];
            bestValues = new float[totalFrames, amountOfBestFrames];

            LoadLocationData();
            LoadBestFramesData();
        }

        private void LoadLocationData()
        {
            var positionFile = Resources.Load("Preprocessing/bodyParts_positionsStraight") as TextAsset;
            JObject jsonLocationData = JObject.Parse(positionFile.text);

            for (int frame = 0; frame < totalFrames - 1; frame++)
            {
                // Each entry maps part keys "0" onward to "x,yaw,z" strings in invariant culture,
                // the format saveAnimationLocations writes.
                String[] locData = jsonLocationData[frame.ToString()][("0")].ToString().Split(',');
                bodyPartsPositionArray[frame, 0] = new Vector3(float.Parse(locData[0], CultureInfo.InvariantCulture), 0f, float.Parse(locData[2], CultureInfo.InvariantCulture));
                bodyPartsRotationArray[frame, 0] = float.Parse(locData[1], CultureInfo.InvariantCulture);

                for (int i = 1; i < bodyParts.Length + 1; i++)
                {
                    locData = jsonLocationData[frame.ToString()][i.ToString()].ToString().Split(',');
                    bodyPartsPositionArray[frame, i] = new Vector3(float.Parse(locData[0], CultureInfo.InvariantCulture), 0f, float.Parse(locData[2], CultureInfo.InvariantCulture)); //only x and z used in my project
                    bodyPartsRotationArray[frame, i] = float.Parse(locData[1], CultureInfo.InvariantCulture);
                }
            }
        }

        private void LoadBestFramesData()
        {
            var bestFramesFile = Resources.Load("Preprocessing/saveBestFramesStraight") as TextAsset;
            offlineBestFrames = JObject.Parse(bestFramesFile.text);

            // Frame 0 is not loaded, so its row stays zero. The file needs 75 ranks per frame,
            // each with "0" as the frame and "1" as the cost.
            for (int frame = 1; frame < totalFrames; frame++)
            {
                for (int rank = 0; rank < amountOfBestFrames; rank++)
                {
                    bestFrames[frame, rank] = offlineBestFrames[frame.ToString()][rank.ToString()][("0")].ToObject<int>();


                    bestValues[frame, rank] = offlineBestFrames[frame.ToString()][rank.ToString()][("1")].ToObject<float>();
                }
            }
        }

        /// <summary>
        /// Chains the root's per-frame displacement over the next 30 frames, rotated by the
        /// player's yaw minus the recorded root yaw, and draws it as red debug lines. Frames from
        /// totalFrames - 5 on are skipped so that i + 1 stays in range.
        /// </summary>
        private void drawFutureAnimation()
        {
            Vector3 previousPos = this.transform.position;
            float yRot = (this.gameObject.transform.rotation.eulerAngles.y - bodyPartsRotationArray[currentFrame, 0]);

            for (int i = currentFrame; i < currentFrame + 30; i++)
            {
                if (i < totalFrames - 5)
                {
                    Vector3 shift = Quaternion.Euler(0, yRot, 0) * (bodyPartsPositionArray[i + 1, 0] - bodyPartsPositionArray[i, 0]);
                    Vector3 newPos = previousPos + shift;
                    Debug.DrawLine(previousPos, newPos, Color.red);
                    previousPos = newPos;
                }
            }
        }

        private void drawAllPossibleFutureAnimation()
        {
            JToken allFrames = offlineBestFrames[currentFrame.ToString()];

            Vector3 direction = futureTransform.position - transform.position;
            float angle = Vector3.Angle(transform.forward, direction);

            // Makes the angle signed: a negative cross-product y means the target lies to the
            // left, so the angle turns negative.
            if (Vector3.Cross(transform.forward, direction).y < 0)
            {
                angle = -angle;
            }

            for (int bestFrameNum = 0; bestFrameNum < amountOfBestFrames; bestFrameNum++)
            {
                Vector3 previousPos = transform.position;
                int bestFrame = allFrames[bestFrameNum.ToString()][("0")].ToObject<int>();
                float yRot = (this.gameObject.transform.rotation.eulerAngles.y - bodyPartsRotationArray[bestFrame, 0]);

                // Each candidate path spans 75 frames and is turned by the target angle as well as
                // by the yaw alignment.
                for (int i = bestFrame; i < bestFrame + amountOfBestFrames; i++)
                {
                    if (i < totalFrames - 5)
                    {
                        Vector3 shift = Quaternion.Euler(0, yRot, 0) * (bodyPartsPositionArray[i + 1, 0] - bodyPartsPositionArray[i, 0]);
                        Vector3 newPos = previousPos + (Quaternion.Euler(0, angle, 0) * shift);
                        Debug.DrawLine(previousPos, newPos, Color.black);
                        previousPos = newPos;
                    }
                }
            }
        }

        /// <summary>
        /// Scores the 75 stored candidates of currentFrame. Each candidate's root path is rotated
        /// to the player's yaw and sampled at four points, and the distances from those points to
        /// the future target are summed with the candidate's stored cost; the lowest total becomes
        /// currentFrame. For example, distances 1, 2, 3 and 4 with stored cost 0.5 give 10.5.
        /// </summary>
        private void findNextBestAnimation()
        {
            float bestCost = 1000000f;
            int bestFrame = 10000000, usedFrames = 80, checkingDist = 4;

            float yRot = transform.rotation.eulerAngles.y;
            Vector3 previousPos = transform.position;

            //find the next best frame
            for (int i = 0; i < amountOfBestFrames; i++)
            {
                candidateFrame = bestFrames[currentFrame, i];
                storedCost = bestValues[currentFrame, i];
                float yPlayerRot = (yRot - bodyPartsRotationArray[candidateFrame, 0]);

                // Candidates closer than 80 frames to the end are skipped so that candidateFrame +
                // 80 stays inside the data.
                if (candidateFrame < totalFrames - usedFrames)
                {
                    float candidateCost = 0f;
                    for (int step = 1; step < checkingDist + 1; step++)
                    {
                        // usedFrames / checkingDist is 20, so step = 1..4 samples 20, 40, 60 and 80
                        // frames ahead.
                        locationShift = Quaternion.Euler(0, yPlayerRot, 0) * (bodyPartsPositionArray[candidateFrame + (usedFrames / checkingDist) * step, 0] - bodyPartsPositionArray[candidateFrame, 0]);
                        newLocation = previousPos + locationShift;
                        candidateCost += Vector3.Distance(futureTransform.position, newLocation);
                    }
                    candidateCost += storedCost * 1f;

                    if (candidateCost < bestCost)
                    {
                        bestCost = candidateCost;
                        bestFrame = candidateFrame;
                    }
                }
            }

            currentFrame = bestFrame;
        }

        /// <summary>
        /// Records the root and every body part of the current pose as "x,yaw,z" under the current
        /// frame key. Once currentFrame reaches totalFrames - 1, it writes the whole recording to
        /// the resource file instead. Each frame may be recorded only once, because JObject.Add
        /// throws on an existing key.
        /// </summary>
        private void saveAnimationLocations()
        {
            int bodyPartCount = 0;
            if (currentFrame < totalFrames - 1)
            {
                JObject pose = new JObject();
                pose.Add("0", this.transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + this.transform.rotation.eulerAngles.y.ToString(CultureInfo.InvariantCulture) + "," + this.transform.position.z.ToString(CultureInfo.InvariantCulture));

                foreach (GameObject bodyPart in bodyParts)
                {
                    bodyPartCount++;
                    pose.Add(bodyPartCount.ToString(), bodyPart.transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + bodyPart.transform.rotation.eulerAngles.y.ToString(CultureInfo.InvariantCulture) + "," + bodyPart.transform.position.z.ToString(CultureInfo.InvariantCulture));
                }
                positions.Add(currentFrame.ToString(), pose);
            }
            else
            {
                File.WriteAllText(@"Assets/Resources/Preprocessing/bodyParts_positionsStraight.json", positions.ToString());
            }
        }

        /// <summary>
        /// For each frame, ranks the 75 lowest-cost other frames by selection: each rank rescans
        /// all frames for the cheapest one not yet chosen, and costs are computed on the first pass
        /// only. The result maps frame to rank to {"0": frame, "1": cost} and is written to the
        /// resource that LoadBestFramesData reads.
        /// </summary>
        private void saveBestFrames()
        {
            Debug.Log("start");

            // currentFrame
            for (int frame = 1; frame < totalFrames; frame++)
            {
                Dictionary<string, string> sortingFrameDictionary = new Dictionary<string, string>();

                bool costsComputed = false;
                double[] frameCosts = new double[totalFrames];
                for (int rank = 0; rank < amountOfBestFrames; rank++)
                {
                    double lowestCost = 1000000;
                    int lowestFrame = 1000000;

                    // futureFrame
                    for (int futureFrame = 1; futureFrame < totalFrames; futureFrame++)
                    {

                        if (!costsComputed)
                        {
                            frameCosts[futureFrame] = computeSimilarityCost(frame, futureFrame);
                        }
                        if (frame != futureFrame)
                        {

                            //Find the frame on the same track, but in the past or the near future only.
                            if (futureFrame > frame || futureFrame < (frame - 10))
                            {
                                // The dictionary key marks frames already ranked, so each
                                // candidate appears only once.
                                if ((!sortingFrameDictionary.ContainsKey(futureFrame.ToString())) && frameCosts[futureFrame] < lowestCost)
                                {
                                    lowestCost = frameCosts[futureFrame];
                                    lowestFrame = futureFrame;
                                }
                            }
                        }
                    }
                    costsComputed = true;


                    // If every frame is taken, lowestFrame stays 1000000 and a second such add would
                    // throw on the duplicate key.
                    sortingFrameDictionary.Add(lowestFrame.ToString(), rank.ToString() + "," + lowestCost.ToString(CultureInfo.InvariantCulture));

                }

                JObject futureFrames = new JObject();
                // The rank travels in the value, so the output does not depend on the dictionary's
                // enumeration order.
                foreach (KeyValuePair<string, string> entry in sortingFrameDictionary)
                {
                    String[] valueScore = entry.Value.Split(',');
                    JObject valuesInside = new JObject();
                    valuesInside.Add("0", entry.Key);
                    valuesInside.Add("1", valueScore[1]);
                    futureFrames.Add(valueScore[0], valuesInside);
                }
                bestNeighbours.Add(frame.ToString(), futureFrames);
            }

            Debug.Log("stop");

            File.WriteAllText(@"Assets/Resources/Preprocessing/saveBestFramesStraight.json", bestNeighbours.ToString());
        }

        /// <summary>
        /// Compares the motion at two frames, so both must be at least 1. For the root and each
        /// part it adds the squared difference of position velocities and the squared difference of
        /// halved yaw changes divided by 50. It then takes the square root and adds 100000 if
        /// either ankle-to-knee direction differs by more than 55 degrees.
        /// </summary>
        private double computeSimilarityCost(int currentFrame, int futureFrame)
        {
            double score = 0;

            for (int bodyPart = 0; bodyPart < bodyParts.Length + 1; bodyPart++)
            {
                Vector3 firstVel = (bodyPartsPositionArray[currentFrame, bodyPart] - bodyPartsPositionArray[currentFrame - 1, bodyPart]) / Time.deltaTime;
                Vector3 secondVel = (bodyPartsPositionArray[futureFrame, bodyPart] - bodyPartsPositionArray[futureFrame - 1, bodyPart]) / Time.deltaTime;

                float scoreBodyPartPosVel = (firstVel - secondVel).magnitude;
                score = score + Math.Pow(Convert.ToDouble(scoreBodyPartPosVel), 2);

                // For example, yaw changes of 10 and 4 degrees halve to 5 and 2; their difference
                // of 3, divided by 50, is 0.06, which adds 0.0036.
                float firstRot = Math.Abs(bodyPartsRotationArray[currentFrame - 1, bodyPart] - bodyPartsRotationArray[currentFrame, bodyPart]) / 2f;
                float secondRot = Math.Abs(bodyPartsRotationArray[futureFrame - 1, bodyPart] - bodyPartsRotationArray[futureFrame, bodyPart]) / 2f;
                float scoreBodyPartRotVel = Math.Abs(firstRot - secondRot);
                score = score + Math.Pow(Convert.ToDouble(scoreBodyPartRotVel / 50), 2);
            }

            int knowsBackAngleCost = 0;
            float angleRightBackKnee = Vector3.Angle(bodyPartsPositionArray[futureFrame, 2] - bodyPartsPositionArray[futureFrame, 1], bodyPartsPositionArray[currentFrame, 2] - bodyPartsPositionArray[currentFrame, 1]);
            float angleLeftBackKnee = Vector3.Angle(bodyPartsPositionArray[futureFrame, 4] - bodyPartsPositionArray[futureFrame, 3], bodyPartsPositionArray[currentFrame, 4] - bodyPartsPositionArray[currentFrame, 3]);

            // 2 = right Knee, 1 = right Ankle, 4 = left Knee, 3 = left Ankle
            if (angleRightBackKnee > 55 || angleLeftBackKnee > 55)
            {
                // The penalty dwarfs ordinary motion costs, pushing such frames to the end of the
                // ranking.
                knowsBackAngleCost = 100000;
            }

            return Math.Sqrt(score) + knowsBackAngleCost;
            
        }


    }
}
