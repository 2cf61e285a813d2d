/*
 * Tracks whether the character stands on ground by sphere-casting down from rayPosition every
 * physics step, and raises Land, LandHard or Fall inputs on inputEvent when that state changes.
 * FixedUpdate first records the per-step vertical displacement used to tell hard from soft
 * landings, then casts a ray against surfMask and a sphere against walkMask; only the sphere cast
 * drives the grounded state. LateUpdate clears the hit flags, while the hits, distance and
 * grounded flag stay for other components to read. Character state events update currentState so
 * that no Fall is raised while Gliding.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterIsGrounded : Traces.EventListener<Traces.CharacterStateArgs>
{
    [SerializeField] private Traces.GameEvent inputEvent;
    /// <summary>
    /// Distance below which the character counts as grounded; with airborneDistanceThreshold it
    /// forms a band where neither transition fires, e.g. thresholds 0.2 and 0.5 and a distance of
    /// 0.3 keep the current state.
    /// </summary>
    [SerializeField] float groundedDistanceThreshold;
    [SerializeField] float airborneDistanceThreshold;
    [SerializeField] float minVelocityFall;
    /// <summary>
    /// Compared with yVelocity, which is a per-physics-step displacement rather than units per
    /// second; a landing step whose value is below this raises LandHard.
    /// </summary>
    [SerializeField] float minVelocityDie;
    [SerializeField] Transform rayPosition;
    [SerializeField] LayerMask surfMask;
    [SerializeField] LayerMask walkMask;
    private QueryTriggerInteraction castTriggerInteraction = QueryTriggerInteraction.Ignore;
    [SerializeField] float rayRange;
    /// <summary>
    /// Starts true, so the first physics step with no ground in range raises Fall, and landing on
    /// ground already under the character raises nothing.
    /// </summary>
    public bool isGrounded = true;
    Vector3 prevPosition;
    Vector3 currentPosition;
    float yVelocity;
    RaycastHit rayHit;
    RaycastHit sphereHit;
    bool rayHitCreated = false;
    bool sphereHitCreated = false;
    float sphereDistanceToGround;
    Traces.CharacterState currentState;
    float colliderRadius;

    private void Start()
    {
        currentPosition = transform.position;
        // The sphere cast radius is derived from this, so a CapsuleCollider must be on this object
        // when Start runs.
        colliderRadius = GetComponent<CapsuleCollider>().radius;
        prevPosition = transform.position;
    }

    private void FixedUpdate()
    {
        // Shifting before reading keeps exactly one step of history; Start seeds currentPosition,
        // so the first step measures movement since Start.
        prevPosition = currentPosition;
        currentPosition = transform.position;
        // current - prev = yDistance
        yVelocity = currentPosition.y - prevPosition.y;
        RaycastGround();
        SphereCastGround();
    }

    private void LateUpdate()
    {
        // Hit flags are true only from the physics step that set them until the end of that frame;
        // later reads see false until a cast succeeds again.
        rayHitCreated = false;
        sphereHitCreated = false;
    }

    public float GetSphereDistanceToGround()
    {
        return sphereDistanceToGround;
    }

    public bool DidRayHit()
    {
        return rayHitCreated;
    }

    public bool DidSphereHit()
    {
        return sphereHitCreated;
    }

    private void RaycastGround() 
    {
        // The ray result only feeds DidRayHit and GetRayHit; the grounded state does not depend on
        // it.
        if (Physics.Raycast(rayPosition.position, Vector3.down, out rayHit, rayRange, surfMask, castTriggerInteraction)) {
            rayHitCreated = true;
        }
        else {
            rayHitCreated = false;
        }
    }

    private void SphereCastGround()
    {
        // The sphere is 0.05 wider than the capsule radius, and the distance is measured
        // vertically from rayPosition to the contact point rather than taken from the cast
        // distance.
        if (Physics.SphereCast(rayPosition.position, colliderRadius + 0.05f, Vector3.down, out sphereHit, rayRange, walkMask, castTriggerInteraction)) {
            sphereHitCreated = true;
            sphereDistanceToGround = rayPosition.position.y - sphereHit.point.y;
            // Immer wenn Distanz zu Boden < groundedDistanceThreshold user ist grounded
            if (sphereDistanceToGround < groundedDistanceThreshold) {
                if (!isGrounded) {
                    isGrounded = true;
                    // Example: with minVelocityDie at -0.3, a step that moved the character down
                    // by 0.4 gives yVelocity -0.4 and raises LandHard.
                    if (yVelocity < minVelocityDie) {
                        inputEvent.Raise(new Traces.CharacterInputArgs(Traces.CharacterStateManager.Input.LandHard));
                    }
                    else {
                        inputEvent.Raise(new Traces.CharacterInputArgs(Traces.CharacterStateManager.Input.Land));
                    }
                }
            }
            // Immer wenn Distanz zu Boden > airborneDistanceThreshold user ist Falling
            else if (sphereDistanceToGround >= airborneDistanceThreshold && isGrounded) {
                isGrounded = false;
                // isGrounded still becomes false while Gliding; only the Fall input is withheld.
                if (currentState != Traces.CharacterState.Gliding) {
                    inputEvent.Raise(new Traces.CharacterInputArgs(Traces.CharacterStateManager.Input.Fall));
                }
            }
        }
        else {
            sphereHitCreated = false;
            // Leaving the ground with no ground in range raises Fall once.
            if (isGrounded) {
                // With nothing hit, the distance is set to rayRange only on this transition; later
                // misses keep the stored value, which Falling then reads.
                sphereDistanceToGround = rayRange;
                isGrounded = false;
                if (currentState != Traces.CharacterState.Gliding) {
                    inputEvent.Raise(new Traces.CharacterInputArgs(Traces.CharacterStateManager.Input.Fall));
                }
            }
        }
    }

    public RaycastHit GetRayHit()
    {
        return rayHit;
    }

    public RaycastHit GetSphereHit()
    {
        return sphereHit;
    }

    public bool GetGroundedState()
    {
        return isGrounded;
    }

    protected override void onRaised(Traces.CharacterStateArgs args)
    {
        // Keeps the latest state from the character state event; only the Gliding checks read it.
        currentState = args.State;
    }

    public bool Falling()
    {
        // Uses only the stored distance and not isGrounded, so inside the threshold band it can
        // differ from GetGroundedState.
        return sphereDistanceToGround >= airborneDistanceThreshold;
    }

    public List<Vector3> GetPositions()
    {
        // Index 0 is the previous and index 1 the current position; SetPosition reads the same
        // order.
        List<Vector3> list = new List<Vector3>();
        list.Add(prevPosition);
        list.Add(currentPosition);
        return list;
    }

    public List<float> GetFloats()
    {
        // Index 0 is yVelocity and index 1 the sphere distance, matching SetFloats.
        List<float> list = new List<float>();
        list.Add(yVelocity);
        list.Add(sphereDistanceToGround);
        return list;
    }

    public void SetPosition(List<Vector3> pos)
    {
        // Needs at least two entries; a shorter list makes the indexer throw
        // ArgumentOutOfRangeException.
        prevPosition = pos[0];
        currentPosition = pos[1];
    }

    public void SetFloats(List<float> floats)
    {
        yVelocity = floats[0];
        sphereDistanceToGround = floats[1];
    }

}
