/*
 * Drives sliding movement on a rigidbody while the component is enabled. Steering comes from
 * InputEventArgs events, and in the editor also from the Horizontal axis each frame. Update
 * samples the grounded state and ray hit and tilts the visual pivot to the slope. FixedUpdate yaws
 * the body and applies the shared speed boost. While grounded it also adds stability,
 * surface-magnetism and quadratic drag forces, then clamps speed. Enabling reparents the shield
 * mesh, copies tuning from slideValues and sets the slide physic material; disabling levels the
 * pivot again.
 */
using UnityEngine;

namespace Traces
{

    public class SlideController : EventListener<InputEventArgs>
    {
        // ----------------- INSPECTOR VARIABLES -------------------
        [SerializeField]
        private MovementValues slideValues;
        [SerializeField]
        private PhysicMaterial slidePhysicMaterial;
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
        [Tooltip("Hard limit on how fast you can move while sliding (meter/s)")]
        [Range(0f, 40f)]
        [SerializeField]
        private float maxSpeed = 15.0f;
        [Tooltip("How much the sliding should stick to the surface")]
        [Range(0f, 20f)]
        [SerializeField]
        private float magnetismForce = 5f;
        [SerializeField]
        private float turnSpeed;
        [SerializeField]
        private SharedFloat speedBoost;

        // ----------------- PRIVATE ------------------
        private Vector3 slopeForceDirection;
        private Rigidbody slideRigidbody;
        private bool isGrounded;
        /// <summary>
        /// Default used until InitValues overwrites it from slideValues; GetDrag limits the slope
        /// angle to plus or minus this many degrees.
        /// </summary>
        private float maxSlopeAngle = 60.0f;
        private float forwardAngle;
        private bool isSliding;
        private AnimStateController animState;
        private CharacterIsGrounded characterGroundedState;
        private Vector3 currentVelocity;
        private float accelerationInput;
        private RaycastHit hit;
        private Collider collider;
        private bool hasInitialized;
        private AnimationCurve slopeAngleDragFactor;
        private float dragMultiplier;


        private void Start()
        {
            slideRigidbody = GetComponent<Rigidbody>();
            animState = GetComponentInChildren<AnimStateController>();
            characterGroundedState = GetComponent<CharacterIsGrounded>();
        }

        protected override void OnEnable()
        {
            if (!hasInitialized)
            {
                InitValues();
            }
            EquipShield();

            base.OnEnable();

            // OnEnable runs before Start on the first enable, so references are fetched here too;
            // the collider is fetched only here and is needed two lines below.
            if (!slideRigidbody)
            {
                slideRigidbody = GetComponent<Rigidbody>();
            }
            if (!characterGroundedState)
            {
                characterGroundedState = GetComponent<CharacterIsGrounded>();
            }
            if (!collider)
            {
                collider = GetComponent<Collider>();
            }


            isSliding = true;
            // Gives the collider sliding friction while this controller is active.
            collider.material = slidePhysicMaterial;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            isSliding = false;
            ResetPivotRotation();
        }

        private void InitValues()
        {
            slopeAngleDragFactor = slideValues.slopeAngleDragFactor;
            dragMultiplier = slideValues.dragMultiplier;
            maxSlopeAngle = slideValues.maxSlopeAngle;
        }

        private void ResetPivotRotation()
        {
            meshPivot.localRotation = Quaternion.identity;
        }

        private void Update()
        {
            isGrounded = characterGroundedState.GetGroundedState();

            // In the editor the keyboard axis is read every frame and overwrites any value set by
            // onRaised.
            if (Application.isEditor && isSliding)
            {
                accelerationInput = Input.GetAxis("Horizontal");
            }

            // Runs per rendered frame, so the forces in FixedUpdate use the slope direction and
            // forwardAngle from the latest frame.
            ComputeSurface();
        }

        private void FixedUpdate()
        {
            if (isSliding)
            {
                currentVelocity = slideRigidbody.velocity;

                animState.SetSlidingSteering(accelerationInput);

                Rotate();

                // Applied every physics step, grounded or not; speedBoost is the SharedFloat that
                // SpeedBoost instances raise and decay.
                slideRigidbody.AddForce(speedBoost.Value * transform.forward);


                if (isGrounded)
                {
                    AddTotalForce(GetStabilityForce() + GetMagneticForce() + GetDrag());
                }

                // The clamp acts on the velocity sampled at the top of this step; the forces
                // queued above are integrated afterwards by the physics step.
                LimitVelocity();
            }
        }

        private void EquipShield()
        {
            shieldMesh.parent = meshPivot;
            shieldMesh.localPosition = equipShieldPosition;
            shieldMesh.localRotation = Quaternion.Euler(equipShieldRotation);
        }

        private void Rotate()
        {
            // In FixedUpdate Time.deltaTime is the fixed step: turnSpeed 90, input 1 and a 0.02 s
            // step turn the body 1.8 degrees, or 90 degrees per second.
            Quaternion turn = Quaternion.Euler(new Vector3(0, turnSpeed, 0) * Time.deltaTime * accelerationInput);


            slideRigidbody.MoveRotation(slideRigidbody.rotation * turn);

        }

        private void ComputeSurface()
        {
            hit = characterGroundedState.GetRayHit();
            if (isGrounded)
            {
                // Equals the cross of right with the normal, i.e. the facing direction laid into
                // the surface plane; on flat ground it is exactly forward. forwardAngle is
                // positive when this direction climbs and negative when it descends; Mathf.Sign(0)
                // gives +1 on level ground.
                slopeForceDirection = -Vector3.Cross(hit.normal, transform.right);
                // The right direction laid into the surface plane, used to measure roll; on flat
                // ground it equals transform.right.
                Vector3 sidewaysSteerDirection = -Vector3.Cross(transform.forward, hit.normal);

                forwardAngle = Vector3.Angle(transform.forward, slopeForceDirection) * Mathf.Sign(Vector3.Dot(slopeForceDirection, Vector3.up));


                float sideAngle = Vector3.Angle(transform.right, sidewaysSteerDirection) *
                                        Mathf.Sign(Vector3.Dot(slopeForceDirection, Vector3.up)) *
                                        Mathf.Sign(Vector3.Dot(sidewaysSteerDirection, slopeForceDirection));


                // Negating forwardAngle pitches the mesh nose down on a descent. The Lerp moves
                // only part of the way: at 60 fps with speed 5, each frame covers about 8% of the
                // remaining rotation.
                meshPivot.localRotation = Quaternion.Lerp(meshPivot.localRotation, Quaternion.Euler(-forwardAngle, 0.0f, sideAngle), Time.deltaTime * slopeAlignRotationSpeed);

            }

        }

        private void LimitVelocity()
        {
            slideRigidbody.velocity = Vector3.ClampMagnitude(currentVelocity, maxSpeed);
        }

        private Vector3 GetMagneticForce()
        {
            return -hit.normal * magnetismForce;
        }

        private void AddTotalForce(Vector3 force)
        {
            slideRigidbody.AddForce(force);
        }

        private Vector3 GetStabilityForce()
        {
            // Dot of facing right with the horizontal velocity direction: 0 when moving straight
            // ahead and plus or minus 1 when moving purely sideways. A zero horizontal velocity
            // normalizes to zero and gives no force.
            float stabilityFactor = Vector3.Dot(transform.right, new Vector3(currentVelocity.x, 0, currentVelocity.z).normalized);

            // The first term pushes against sideways drift, and the second adds half as much push
            // along the slope direction; both scale with speed squared. At 10 m/s drifting 30
            // degrees right with multiplier 1, the factor is 0.5, giving 50 units toward the left
            // and 25 along the slope.
            return stabilityFactor * -transform.right * currentVelocity.magnitude * currentVelocity.magnitude * sideForceMultiplier
                     + Mathf.Abs(stabilityFactor) * slopeForceDirection * currentVelocity.magnitude * currentVelocity.magnitude * sideForceMultiplier * 0.5f;
        }

        private Vector3 GetDrag()
        {
            // Sampled at the signed slope angle in degrees, limited to plus or minus
            // maxSlopeAngle.
            float dragMagnitude = slopeAngleDragFactor.Evaluate(Mathf.Clamp(forwardAngle, -maxSlopeAngle, maxSlopeAngle));

            // Quadratic drag opposing the motion: 10 m/s with a curve value of 0.2 and multiplier
            // 1 gives 0.5 * 100 * 0.2 = 10 units of force backwards.
            return -currentVelocity.normalized * currentVelocity.magnitude * currentVelocity.magnitude * 0.5f * dragMagnitude * dragMultiplier;
        }

        protected override void onRaised(InputEventArgs args)
        {
            // Only the horizontal axis is used; it feeds both the yaw turn and the steering
            // animation.
            accelerationInput = args.MovementAxes.x;
        }

    }
}
