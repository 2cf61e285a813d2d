/*
 * Drives surfing movement on a rigidbody while enabled, with a forward push in place of drag.
 * Steering comes only from InputEventArgs events. Each physics step it yaws the body, recomputes
 * the surface from the grounded ray hit, tilts the visual pivot and applies the shared speed
 * boost. While grounded it adds a base forward force, a slope force, stability and magnetism
 * forces, then clamps speed. In the air the pivot instead pitches toward the velocity. Enabling
 * copies tuning from surfValues, reparents the shield and sets the surf physic material; disabling
 * levels the pivot.
 */
using UnityEngine;


namespace Traces
{
    public class SurfController : EventListener<InputEventArgs>
    {
        [SerializeField]
        private MovementValues surfValues;
        [SerializeField]
        private PhysicMaterial surfPhysicMaterial;

        [SerializeField]
        private ParticleSystem dustTrail;
        [SerializeField]
        private Transform meshPivot;
        [SerializeField]
        private Transform shieldMesh;
        [SerializeField]
        private Vector3 equipShieldPosition = new Vector3(0, 0.02f, 0.35f);
        [SerializeField]
        private Vector3 equipShieldRotation = new Vector3(-8.0f, 0.0f, 0.0f);
        [SerializeField]
        private float slopeAlignRotationSpeed = 5;
        [Range(0.0f, 2.0f)]
        [Tooltip("Corrects the direction of movement. This value determines howfast the movement direction should match the facing direction")]
        [SerializeField]
        private float sideForceMultiplier = 1;
        [Tooltip("Hard limit on how fast you can move while surfing (meter/s)")]
        [Range(0f, 80f)]
        [SerializeField]
        private float maxSpeed = 40.0f;
        [Tooltip("How much the surfing should stick to the surface")]
        [Range(0f, 20f)]
        [SerializeField]
        private float magnetismForce = 10f;
        [SerializeField]
        private float turnSpeed;

        [Tooltip("The base forward force of surfing")]
        [SerializeField]
        private float baseForce;

        private Vector3 slopeForceDirection;
        private Rigidbody surfRigidbody;
        private bool isGrounded;
        private float angleSlopeForceMultiplier = 1.0f;
        /// <summary>
        /// Default slope limit until InitValues copies it from surfValues; GetSlopeForce divides by
        /// it, so it must be above zero.
        /// </summary>
        private float maxSlopeAngle = 60.0f;
        private float forwardAngle;
        private bool isSurfing;
        private AnimStateController animState;
        private CharacterIsGrounded characterGroundedState;
        private Vector3 currentVelocity;
        private float accelerationInput;
        private RaycastHit hit;
        private Collider collider;
        private bool isInitialized;
        private AnimationCurve slopeAngleForceFactor;
        [SerializeField]
        private SharedFloat speedBoost;


        void Start()
        {
            surfRigidbody = GetComponent<Rigidbody>();
            animState = GetComponentInChildren<AnimStateController>();
            characterGroundedState = GetComponent<CharacterIsGrounded>();
        }

        protected override void OnEnable()
        {
            if (!isInitialized)
            {
                InitValues();
            }
            EquipShield();

            base.OnEnable();

            // OnEnable precedes Start on the first enable, so references are fetched here too; the
            // collider is fetched only here.
            if (!surfRigidbody)
            {
                surfRigidbody = GetComponent<Rigidbody>();
            }
            if (!characterGroundedState)
            {
                characterGroundedState = GetComponent<CharacterIsGrounded>();
            }
            if (!collider)
            {
                collider = GetComponent<Collider>();
            }

            isSurfing = true;
            // Gives the collider surf friction while this controller is active.
            collider.material = surfPhysicMaterial;
        }

        protected override void OnDisable()
        {
            ResetPivotRotation();

            base.OnDisable();

            isSurfing = false;
        }

        private void ResetPivotRotation()
        {
            meshPivot.localRotation = Quaternion.identity;
        }

        private void Update()
        {
            // Only the grounded flag is refreshed per frame; all movement work happens in
            // FixedUpdate.
            isGrounded = characterGroundedState.GetGroundedState();

            if (Application.isEditor && isSurfing)
            {
                // No accelaration controller hooked up yet.
            }

        }

        private void EquipShield()
        {
            shieldMesh.parent = meshPivot;
            shieldMesh.localPosition = equipShieldPosition;
            shieldMesh.localRotation = Quaternion.Euler(equipShieldRotation);
        }

        private void InitValues()
        {
            angleSlopeForceMultiplier = surfValues.angleSlopeForceMultiplier;
            maxSlopeAngle = surfValues.maxSlopeAngle;
            slopeAngleForceFactor = surfValues.slopeAngleForceFactor;
        }


        private void FixedUpdate()
        {
            if (isSurfing)
            {
                currentVelocity = surfRigidbody.velocity;

                animState.SetSurfSteering(accelerationInput);

                Rotate();

                // Recomputed every physics step, so the forces below use this step's ray hit and
                // slope direction.
                ComputeSurface();

                // Applied grounded or not; speedBoost is the SharedFloat that SpeedBoost instances
                // raise on spawn and then decay.
                surfRigidbody.AddForce(speedBoost.Value * transform.forward);

                if (isGrounded)
                {
                    AddTotalForce(GetForwardForce() + GetSlopeForce() + GetStabilityForce() + GetMagneticForce());
                }

                // Clamps the velocity sampled at the start of the step to maxSpeed; the forces
                // added above are integrated afterwards by the physics step.
                LimitVelocity();
            }
        }

        private void Rotate()
        {
            // Time.deltaTime here is the fixed step, so turnSpeed 90 with input 1 turns 1.8
            // degrees per 0.02 s step.
            Quaternion turn = Quaternion.Euler(new Vector3(0, turnSpeed, 0) * Time.deltaTime * accelerationInput);


            surfRigidbody.MoveRotation(surfRigidbody.rotation * turn);

        }


        private void ComputeSurface()
        {
            hit = characterGroundedState.GetRayHit();
            if (isGrounded)
            {
                //Calculates the slope the gameobject is on. The direction of the character
                slopeForceDirection = -Vector3.Cross(hit.normal, transform.right);
                // Right laid into the surface plane, equal to transform.right on flat ground, just
                // as the slope direction above equals forward there.
                Vector3 sidewaysSteerDirection = -Vector3.Cross(transform.forward, hit.normal);

                // Positive when the slope direction climbs and negative when it descends;
                // Mathf.Sign(0) gives +1 on level ground.
                forwardAngle = Vector3.Angle(transform.forward, slopeForceDirection) * Mathf.Sign(Vector3.Dot(slopeForceDirection, Vector3.up));


                float sideAngle = Vector3.Angle(transform.right, sidewaysSteerDirection) *
                                        Mathf.Sign(Vector3.Dot(slopeForceDirection, Vector3.up)) *
                                        Mathf.Sign(Vector3.Dot(sidewaysSteerDirection, slopeForceDirection));


                // The negated pitch tips the mesh nose down on descents, and the Lerp covers only
                // part of the remaining rotation each step.
                meshPivot.localRotation = Quaternion.Lerp(meshPivot.localRotation, Quaternion.Euler(-forwardAngle, 0.0f, sideAngle), Time.deltaTime * slopeAlignRotationSpeed);
            }
            else
            {
                // Airborne, only the pitch of the flight path is kept, so the mesh noses up when
                // rising and down when falling while yaw and roll stay zero.
                Quaternion to = Quaternion.LookRotation(surfRigidbody.velocity.normalized);
                Quaternion airToRot = Quaternion.Euler(to.eulerAngles.x, 0, 0);

                meshPivot.localRotation = Quaternion.Lerp(meshPivot.localRotation, airToRot, Time.deltaTime * slopeAlignRotationSpeed);
            }
        }
        private void LimitVelocity()
        {
            surfRigidbody.velocity = Vector3.ClampMagnitude(currentVelocity, maxSpeed);
        }

        private Vector3 GetForwardForce()
        {
            // A constant push along the facing direction laid into the surface, whatever the
            // slope.
            return slopeForceDirection * baseForce;
        }

        private Vector3 GetSlopeForce()
        {
            // Turns the climb angle into 0..1 before sampling the curve, and descents clamp to 0.
            // With maxSlopeAngle 60, a 30 degree climb samples the curve at 0.5 and a 20 degree
            // descent samples it at 0.
            float angleAlpha = Mathf.Clamp(forwardAngle, 0, maxSlopeAngle) / maxSlopeAngle;

            return slopeForceDirection * slopeAngleForceFactor.Evaluate(angleAlpha);
        }
        private Vector3 GetMagneticForce()
        {
            // Pushes into the surface along the negative normal to hold the body against it.
            return -hit.normal * magnetismForce;
        }

        private void AddTotalForce(Vector3 force)
        {
            surfRigidbody.AddForce(force);
        }

        private Vector3 GetStabilityForce()
        {
            // 0 when moving straight ahead and plus or minus 1 when drifting purely sideways; zero
            // horizontal velocity normalizes to zero and gives no force.
            float stabilityFactor = Vector3.Dot(transform.right, new Vector3(currentVelocity.x, 0, currentVelocity.z).normalized);

            // Opposes sideways drift and adds push along the slope, both scaling with speed
            // squared; unlike the sliding version, the slope term is not halved. At 10 m/s
            // drifting 30 degrees right with multiplier 1, each term has magnitude 50.
            return stabilityFactor * -transform.right * currentVelocity.magnitude * currentVelocity.magnitude * sideForceMultiplier
                     + Mathf.Abs(stabilityFactor) * slopeForceDirection * currentVelocity.magnitude * currentVelocity.magnitude * sideForceMultiplier;
        }

        protected override void onRaised(InputEventArgs args)
        {
            // Only the horizontal axis is used; it feeds the yaw turn and the steering animation.
            accelerationInput = args.MovementAxes.x;
        }
    }
}
