/*
 * Draws a fading trail of UI images behind the pointer. CreateTrail spawns the segments once under
 * this transform, and the first becomes the head. In each Update, a mouse press resets the chain
 * at the pointer, holding the button pulls the head toward the pointer, and every other segment
 * eases toward the one before it. On release, FadeTrail shrinks all segments along a curve; when
 * the fade ends, the chain stops following until the next press.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITrailRenderer : MonoBehaviour
{
    [SerializeField]
    private GameObject trailPiece;
    [SerializeField]
    private AnimationCurve trailShape;
    [SerializeField]
    private AnimationCurve trailFadeShape;

    [SerializeField]
    private int trailSegmentAmount = 5;
    [SerializeField]
    private float trailFollowSpeed = 15f;
    [SerializeField]   
    private float fadeDuration = 1f;

    private Image[] trailImage;
    private Transform[] trailTransform;
    private Vector3[] originalScale;
    /// <summary>
    /// Same transform as trailTransform[0]; only this one is moved by the pointer.
    /// </summary>
    private Transform trailHead;

    /// <summary>
    /// Set once a fade completes, which halts FollowHead until ResetTrail clears it.
    /// </summary>
    private bool finishedFollowing;
    private bool shouldFade;
    private float timeSinceFadeStart;

    // Start is called before the first frame update
    void Start()
    {
        CreateTrail();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            ResetTrail();
        }

        if (Input.GetMouseButton(0))
        {
            HeadMovement();
        }

        if (Input.GetMouseButtonUp(0))
        {
            shouldFade = true;
        }

        if (!finishedFollowing)
        {
            FollowHead();
        }

        if (shouldFade)
        {
            FadeTrail();
        }
    }

    private void FadeTrail()
    {
        for (int i = 0; i < trailTransform.Length; i++)
        {
            // Scale is the spawn scale times the fade curve at the elapsed fraction of
            // fadeDuration, so a curve falling from 1 to 0 shrinks the trail away.
            trailTransform[i].localScale = originalScale[i] * trailFadeShape.Evaluate(timeSinceFadeStart / fadeDuration);
        }

        timeSinceFadeStart += Time.deltaTime;
        if (timeSinceFadeStart >= fadeDuration)
        {
            finishedFollowing = true;
            shouldFade = false;
        }
    }

    private void HeadMovement()
    {
        // Eases the head toward the pointer with a fixed factor of 15 per second. At 60 frames per
        // second it covers about a quarter of the gap each frame.
        trailHead.position = Vector3.Lerp(trailHead.position, Input.mousePosition, Time.deltaTime * 15f);
    }

    private void FollowHead()
    {
        float timeDelta = Time.deltaTime;

        // Starts at 1 because segment 0 is the head; each segment chases the one before it.
        for (int i = 1; i < trailImage.Length; i++)
        {
            // Later segments use a smaller factor, trailFollowSpeed - i, so they lag more. With a
            // speed of 15, segment 4 uses 11 per second against 14 for segment 1.
            trailTransform[i].position = Vector3.Lerp(trailTransform[i].position, trailTransform[i - 1].position, timeDelta * (trailFollowSpeed - i));
        }
    }

    private void ResetTrail()
    {
        finishedFollowing = false;
        shouldFade = false;
        timeSinceFadeStart = 0f;

        // Puts every segment on the pointer and restores its spawn scale, so a new stroke starts
        // from a single point.
        for (int i = 0; i < trailTransform.Length; i++)
        {
            trailTransform[i].position = Input.mousePosition;
            trailTransform[i].localScale = originalScale[i];
        }
    }

    private void CreateTrail()
    {
        trailImage = new Image[trailSegmentAmount];
        trailTransform = new Transform[trailSegmentAmount];
        originalScale = new Vector3[trailSegmentAmount];

        for (int i = 0; i < trailSegmentAmount; i++)
        {
            GameObject spawnedPiece = Instantiate(trailPiece);
            Image spawnedTrail = spawnedPiece.GetComponent<Image>();
            trailImage[i] = spawnedTrail;
            // Shapes the trail by sampling trailShape at i / trailSegmentAmount. With 5 segments
            // that is 0, 0.2, 0.4, 0.6 and 0.8, so the last segment never samples 1.
            spawnedTrail.transform.localScale *= trailShape.Evaluate((float)i / trailSegmentAmount);
            // Kept so ResetTrail and FadeTrail can rebuild scales from the shaped size.
            originalScale[i] = spawnedTrail.transform.localScale;
            trailTransform[i] = spawnedTrail.transform;
            // Parented without keeping world position, so the piece sits under this UI object.
            spawnedTrail.transform.SetParent(transform, false);
            spawnedTrail.transform.position = Vector3.zero;

            if (i == 0)
            {
                trailHead = spawnedTrail.transform;
            }
        }
    }
}
