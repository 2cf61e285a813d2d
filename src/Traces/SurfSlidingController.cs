/*
 * Drives a rigidbody slide on each physics step while enabled. It yaws by the steering input,
 * derives the along-surface direction from the ground hit, tilts a visual pivot to match, applies
 * forces and caps speed. Unlocked surfing pushes with forward, slope, stability and
 * ground-pressing forces. The locked mode swaps propulsion for drag and triples stability.
 * Enabling and disabling swap the collider's physic material and show or hide the shield mesh.
 */
using UnityEngine;

namespace Traces
{
    public class SurfSlidingController : EventListener<InputEventArgs>
    {
        [SerializeField] private float baseForce;
        [SerializeField] private float turnSpeed;
        [SerializeField] private float sideForceMultiplier;
        [SerializeField] private float dragMultiplier;
        [SerializeField] private float angleSlopeForceMultiplier = 1f;
        [SerializeField] private float maxSlopeAngle = 60f;
        [SerializeField] private float slopeLerpRotation = 5f;
        [SerializeField] private float maxSpeed = 40f;
        [SerializeField] private float magnetismForce = 10f;
        [SerializeField] private AnimationCurve slopeAngleForceFactor;
        [SerializeField] private AnimationCurve slopeAngleDragFactor;
        [SerializeField] private PhysicMaterial surfPhysicMaterial;

        [SerializeField] GameObject shieldMesh;

        [SerializeField] private ParticleSystem dustTrail;
        [SerializeField] private Transform meshPivot;

        private Vector3 slopeForceDirection;

        private Rigidbody surfRigidbody;
        private bool isGrounded;
        public float forwardAngle;
        private bool isSurfing = false;
        private AnimStateController animState;
        private CharacterIsGrounded characterGroundedState;

        private Vector3 currentVelocity;
        private float accelerationInput;
        private RaycastHit hit;
        private Collider collider;
        private PhysicMaterial originalMaterial;

        public bool isSurfingUnlocked = false;

        private void Start()
        {
            surfRigidbody = GetComponent<Rigidbody>();
            animState = GetComponent<AnimStateController>();
            characterGroundedState = GetComponent<CharacterIsGrounded>();
        }

        /// <summary>
        /// OnEnable can run before Start, so the components it needs are fetched here if they are
        /// still missing.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if(!surfRigidbody) surfRigidbody = GetComponent<Rigidbody>();
            if(!characterGroundedState) characterGroundedState = GetComponent<CharacterIsGrounded>();
            if (!collider) collider = GetComponent<Collider>();
            isSurfing = true;
            shieldMesh.SetActive(true);

            // The collider's own material is kept and given back on disable.
            originalMaterial = collider.material;
            collider.material = surfPhysicMaterial;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            isSurfing = false;
            shieldMesh.SetActive(false);

            collider.material = originalMaterial;
        }

        private void Update()
        {
            // Grounded state is sampled once per frame, and FixedUpdate acts on the latest sample.
            isGrounded = characterGroundedState.GetGroundedState();

            if (Application.isEditor && isSurfing) { accelerationInput = Input.GetAxis("Horizontal"); }
        }

        void FixedUpdate()
        {
            if (isSurfingUnlocked)
            {
                if (isSurfing)
                {
                    // The velocity is captured before forces are added; LimitVelocity writes it
                    // back clamped, and this step's forces then act on top of that.
                    currentVelocity = surfRigidbody.velocity;

                    // The animator gets the same steering value the board turns by.
                    animState.SetSurfSteering(accelerationInput);

                    Rotate();
                    ComputeSurface();
                    if (isGrounded)
                    {
                        if (dustTrail && !dustTrail.isPlaying) dustTrail.Play();
                        AddTotalForce(GetForwardForce() + GetSlopeForce() + GetStabilityForce(1) + GetMagneticForce());
                    }
                    else
                    {
                        if (dustTrail) dustTrail.Stop();
                    }
                    LimitVelocity();
                }
            }
            else
            {
                if (isSurfing)
                {
                    currentVelocity = surfRigidbody.velocity;

                    animState.SetSurfSteering(accelerationInput);

                    Rotate();
                    ComputeSurface();
                    if (isGrounded)
                    {
                        if (dustTrail && !dustTrail.isPlaying) dustTrail.Play();
                        // The locked mode has no forward or slope push; it uses only drag against
                        // motion, a stability force three times stronger, and the pull into the
                        // ground.
                        AddTotalForce(GetDrag() + GetStabilityForce(3) + GetMagneticForce());
                    }
                    else
                    {
                        if (dustTrail) dustTrail.Stop();
                    }
                    LimitVelocity();
                }
            }
        }

        private void Rotate()
        {
            // In FixedUpdate, Time.deltaTime is the fixed step, so turnSpeed 90, input 1 and a
            // 0.02 s step yaw the body by 1.8 degrees.
            Quaternion angleRot = Quaternion.Euler(Vector3.up * turnSpeed * Time.deltaTime * accelerationInput);
            surfRigidbody.MoveRotation(surfRigidbody.rotation * angleRot);
        }

        private void ComputeSurface()
        {
            hit = characterGroundedState.GetRayHit();
            if (isGrounded)
            {
                // On flat ground with the body facing +z, normal (0,1,0) and right (1,0,0) cross
                // to (0,0,-1), so the direction is (0,0,1), straight ahead.
                slopeForceDirection = -Vector3.Cross(hit.normal, transform.right);

                Vector3 sideForceDirection = -Vector3.Cross(transform.forward, hit.normal);
                // The angle is positive when that direction climbs and negative when it descends;
                // Mathf.Sign returns 1 at zero, so flat ground counts as positive.
                forwardAngle = Vector3.Angle(transform.forward, slopeForceDirection) * Mathf.Sign(Vector3.Dot(slopeForceDirection, Vector3.up));
                float sideAngle = Vector3.Angle(transform.right, sideForceDirection) * Mathf.Sign(Vector3.Dot(slopeForceDirection, Vector3.up)) * Mathf.Sign(Vector3.Dot(sideForceDirection, slopeForceDirection));

                // Eases the visual pivot toward the surface tilt; slopeLerpRotation 5 with a 0.02
                // s step closes a tenth of the gap on each step.
                meshPivot.localRotation = Quaternion.Lerp(meshPivot.localRotation, Quaternion.Euler(-forwardAngle, 0, sideAngle), Time.deltaTime * slopeLerpRotation);
            }
        }

        private void LimitVelocity()
        {
            surfRigidbody.velocity = Vector3.ClampMagnitude(currentVelocity, maxSpeed);
        }

        private Vector3 GetForwardForce()
        {
            return slopeForceDirection * baseForce;
        }

        private Vector3 GetSlopeForce()
        {
            // Only climbing angles count: forwardAngle 30 with maxSlopeAngle 60 gives 0.5, and any
            // descending angle gives 0, so the curve is read on the range 0 to 1.
            float angleFactor = Mathf.Clamp(forwardAngle,0,maxSlopeAngle) / maxSlopeAngle;
            return slopeForceDirection * slopeAngleForceFactor.Evaluate(angleFactor);
        }

        private Vector3 GetMagneticForce()
        {
            return -hit.normal * magnetismForce;
        }

        private void AddTotalForce(Vector3 force)
        {
            surfRigidbody.AddForce(force);
        }

        /// <summary>
        /// Sideways motion, from -1 to 1, scales a push against it and an equal push along the
        /// slope, both growing with speed squared. Moving straight right at speed 10 with
        /// sideForceMultiplier 0.01 makes each part 1. Zero velocity normalizes to zero, which
        /// gives no force.
        /// </summary>
        private Vector3 GetStabilityForce(float multiplier)
        {
            float percentTowardsRight = Vector3.Dot(transform.right, new Vector3(currentVelocity.x, 0, currentVelocity.z).normalized);

            return (percentTowardsRight) * -transform.right * currentVelocity.magnitude * currentVelocity.magnitude * sideForceMultiplier * multiplier
                 + Mathf.Abs(percentTowardsRight) * slopeForceDirection * currentVelocity.magnitude * currentVelocity.magnitude * sideForceMultiplier * multiplier;
        }

        private Vector3 GetDrag()
        {
            // Unlike in GetSlopeForce, this curve is read on the clamped angle in degrees, from
            // -maxSlopeAngle to maxSlopeAngle.
            float angleFactor = slopeAngleDragFactor.Evaluate(Mathf.Clamp(forwardAngle, -maxSlopeAngle, maxSlopeAngle));
            // This is quadratic drag opposite the velocity: speed 4, curve value 1 and
            // dragMultiplier 1 give a force of 8.
            return -currentVelocity.normalized * currentVelocity.magnitude * currentVelocity.magnitude * 0.5f * angleFactor * dragMultiplier;
        }

        protected override void onRaised(InputEventArgs args)
        {
            accelerationInput = args.MovementAxes.x;
        }

        public void UnlockSurfing()
        {
            isSurfingUnlocked = true;
        }
    }
}
