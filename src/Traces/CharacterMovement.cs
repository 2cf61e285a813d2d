/*
 * Moves a Rigidbody character along the ground slope at the animator's root-motion distance,
 * steered by input events that set moveDirection. Each input event restarts the decay timer and
 * picks how fast the velocityDecay curve advances; every physics step Move sets the velocity from
 * the ground normal reported by CharacterIsGrounded, places futurePosObject ahead, and decays
 * moveDirection. LateUpdate rotates either by a one-shot tilt rotation from ReceiveRotationInput
 * or toward the camera-relative move direction. The Get/Set methods expose and restore timers,
 * direction, rotation and walking state.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Traces {
    public class CharacterMovement : EventListener<InputEventArgs>
    {
        
        private CharacterIsGrounded groundedState;
        [SerializeField] private LayerMask groundMask;
        [SerializeField] private Transform rayPos;
        [SerializeField] private Transform shieldMesh;
        [SerializeField] private Transform shieldArm;
        [SerializeField] private GameObject futurePosObject;
        [SerializeField] private Vector3 shieldEquipRotation = new Vector3(180, 0, 0);
        [SerializeField] private Vector3 shieldEquipPosition = new Vector3(0f, 0.19f, 0f);
        /// <summary>
        /// Compared with the cosine of the averaged ground normal's angle to up; the default 0.7
        /// allows slopes up to about 45.6 degrees.
        /// </summary>
        [Tooltip("What the maximum slope should be. Anything below this factor will cause the character to not be able to move. 1 is pointing straight up, 0 is a 90 degree slope.")]
        [SerializeField] float maxSlopeFactor = 0.7f;
        [SerializeField] float rotationDuration = 1f; // Deklaration der der Zeit, in welcher die Rotation von einer Rotation zur Anderen stattfindet
        [SerializeField] float movementSpeedMultiplier = 200;
        [SerializeField] private PhysicMaterial frictionMaterial;
        [SerializeField] private AnimationCurve velocityDecay;
        [SerializeField] private Transform meshPivot;
        /// <summary>
        /// Multiplier on how fast timeSinceMoveStart runs through velocityDecay; onRaised sets it
        /// for each input.
        /// </summary>
        float velocityDecaySpeed = 1f;
        [SerializeField] private float rotationSpeedTilt;
        [SerializeField] private float rotationSpeedJoystick;
        private Collider collider; // Wichtig gibt es bei Player 2 x, da einer von inGameplay auf false gesetzt wird
        private float rotationTarget = 0f;//Deklaration in welche Richtung die Rotation stattfindet 
        private Rigidbody rigidbody;
        private Quaternion desiredRotation; // Repressentiert die derzeitige Rotation des Gameobjects
        private Vector3 moveDirection = Vector3.zero;
        private float timeSinceMoveStart = 0f;
        private float timeSinceRotationStart = 0f;
        private Vector3 fakeObjectStart; // Speichert die Position der animator deltamove
        /// <summary>
        /// Scales how far ahead of the character futurePosObject is placed.
        /// </summary>
        private float trajectoryDistance = 5f;
        private Animator animator;
        private bool isWalking;
        private bool receivedTiltRotation = false;
        private float lerpRoot;
        

        private void Start()
        {
            Application.targetFrameRate = 60;
            rigidbody = GetComponent<Rigidbody>();
            animator = GetComponentInChildren<Animator>(); // Muss eigentlich im OnEnable sein, dient als workaround im basecharacter container setup
            // Detaching stops the marker from inheriting the character's movement; FixedUpdate
            // places it in world space instead.
            futurePosObject.transform.SetParent(null);
            fakeObjectStart = transform.position;
        }

        protected override void OnEnable()
        {
            // OnEnable runs before Start, so each component is fetched here if still unset; the
            // collider must exist before its material is replaced below.
            if (!groundedState) {
                groundedState = GetComponent<CharacterIsGrounded>();
            }
            EquipShield();
            isWalking = true;
            if (!collider) {
                collider = GetComponent<Collider>();
            }
            if (!rigidbody) {
                rigidbody = GetComponent<Rigidbody>();
            }
            if (!animator) {
                // Here the Animator is looked up on this object only, while Start also searches
                // children.
                animator = GetComponent<Animator>();
            }

            base.OnEnable();
            collider.material = frictionMaterial;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            isWalking = false;
        }

        private void FixedUpdate()
        {
            if (isWalking) {
                Move();
                // Example: a moveDirection magnitude of 0.6 places the marker 0.6 * 5 = 3 units
                // ahead along transform.forward.
                futurePosObject.transform.position = transform.position + moveDirection.magnitude * transform.forward * trajectoryDistance;
                timeSinceMoveStart += velocityDecaySpeed * Time.fixedDeltaTime;
                // Decay compounds: the already-decayed direction is scaled again each step, so
                // curve values 0.9 then 0.8 leave 0.72 of the input.
                moveDirection = DecayedVelocity(moveDirection);
            }
        }

        private void LateUpdate()
        {
            // A tilt input rotates only once and is then consumed; a zero one is consumed without
            // rotating, so the joystick rotation goes on from the next frame.
            if (receivedTiltRotation) {
                if (rotationTarget != 0) {
                    Rotate();
                    rotationTarget = 0;
                }
                receivedTiltRotation = false;
            }
            else {
                if (isWalking) {
                    Rotate();
                }
            }
        }

        private void EquipShield()
        {
            shieldMesh.parent = shieldArm;
            shieldMesh.localPosition = shieldEquipPosition;
            shieldMesh.localRotation = Quaternion.Euler(shieldEquipRotation);
        }

        private Vector3 DecayedVelocity(Vector3 initialMoveDir)
        {
            // Curve time is timeSinceMoveStart, which onRaised resets to zero for each input.
            return initialMoveDir * velocityDecay.Evaluate(timeSinceMoveStart);
        }

        private void Rotate()
        {

            if (receivedTiltRotation) {
                // rotationTarget already includes rotationSpeedTilt from ReceiveRotationInput.
                var deltaRotation = Quaternion.Euler(new Vector3(0, rotationTarget, 0) * Time.deltaTime);
                // Example: rotation 0.5 with rotationSpeedTilt 90 gives 45 degrees per second,
                // about 0.75 degrees in a 1/60 s frame.
                rigidbody.MoveRotation(rigidbody.rotation * deltaRotation);
            }
            else {
                if (moveDirection != Vector3.zero) {
                    // Maps the input's horizontal axes through the camera's orientation and
                    // flattens the result to the ground plane, so forward means away from the
                    // camera; Camera.main must exist.
                    Vector3 frontView = Camera.main.transform.TransformDirection(new Vector3(moveDirection.x, 0, moveDirection.z));
                    frontView.y = 0.0f;
                    // A factor of 5 * deltaTime turns about 8% of the remaining angle per frame at
                    // 60 fps.
                    rigidbody.rotation = Quaternion.Lerp(rigidbody.rotation, Quaternion.LookRotation(frontView), Time.deltaTime * 5);
                }
            }

        }

        private RaycastHit hit;
        private Vector3 inFrontRayHit;

        private void Move()
        {
            // Distance the animator's root motion covered this frame; it sets the speed, while
            // moveDirection only decides whether to move.
            float magnitude = animator.deltaPosition.magnitude;

            // Crossing the ground normal with the character's right axis gives forward along the
            // slope: with normal up and right (1,0,0) the cross is (0,0,-1), and its negation
            // (0,0,1) is forward.
            Vector3 cross = -Vector3.Cross(groundedState.GetSphereHit().normal, transform.right);
            float dotWithUp = Vector3.Dot(Vector3.up, groundedState.GetSphereHit().normal);
            Vector3 normalVector = groundedState.GetSphereHit().normal;
           
            // Code um eine glatte Interpolation über die Rampe zu ermöglichen
            // Prüft ob man davor ein Boden hat, welcher einem dann über die Rampe helfen soll
            if (Physics.Raycast(rayPos.position + transform.forward * 0.1f, Vector3.down, out hit, 4f, groundMask, QueryTriggerInteraction.Ignore)) {
                // Averaging with the normal 0.1 ahead lets the direction start tilting before the
                // character reaches a ramp, halfway between the flat and the ramp normal.
                normalVector = (normalVector + hit.normal) * 0.5f;
                cross = -Vector3.Cross(normalVector.normalized, transform.right);
            } 
            // Cosine of the angle between the averaged normal and up: 1 on flat ground, about 0.87
            // at 30 degrees.
            dotWithUp = Vector3.Dot(Vector3.up, normalVector.normalized);

            // Velocity is only set while grounded; in the air the Rigidbody keeps its simulated
            // velocity.
            if (groundedState.isGrounded) {
                if (moveDirection != Vector3.zero) {
                    if (dotWithUp < maxSlopeFactor) {
                        // Too steep: horizontal motion is replaced by a straight-down velocity
                        // equal to gravity's y, e.g. (0, -9.81, 0).
                        rigidbody.velocity = Vector3.up * Physics.gravity.y;
                    }
                    else {
                        // Example: a root-motion magnitude of 0.01 with multiplier 200 gives a
                        // speed of 2 along the slope.
                        rigidbody.velocity = cross.normalized * magnitude * movementSpeedMultiplier;
                    }
                }
                else { // sorgt für einen smootheren übergang in den idle state
                    rigidbody.velocity = Vector3.zero; 
                }
            }

        }

        protected override void onRaised(InputEventArgs args)
        {
            // Every input restarts the decay curve at time zero, so fresh input starts again from
            // the curve's first value.
            resetTimers();
            moveDirection = args.MovementAxes;
            float moveDistance = args.MoveDistance;
            if (moveDirection != Vector3.zero) {
                // A zero input keeps the previous desiredRotation, so the angle check below
                // compares against the last non-zero direction.
                desiredRotation = Quaternion.LookRotation(moveDirection, Vector3.up);
            }

            // Code zum Dämpfen der Velocity falls Richtungsänderung um mehr als 45 Grad
            float angleDifference = Mathf.DeltaAngle(desiredRotation.eulerAngles.y, transform.rotation.eulerAngles.y);
            if (angleDifference < 45 && angleDifference > -45) {
                // Decay speed also scales with moveDistance, so a zero distance holds the curve at
                // its start value.
                velocityDecaySpeed = 1f * moveDistance;
            }
            else {
                velocityDecaySpeed = 4f * moveDistance;
            }
        }

        private void resetTimers() {
            timeSinceMoveStart = 0f;
            timeSinceRotationStart = 0f;
        }

        public Transform getFutureState()
        {
            return futurePosObject.transform;
        }

        public bool IsWalking()
        {
            return isWalking;
        }

        public void ReceiveRotationInput(float rotation) // Gets Called in CharacterRotationMovement
        { 
            receivedTiltRotation = true;
            // Scaled by rotationSpeedTilt here; LateUpdate applies and consumes it in the
            // following frame.
            rotationTarget = rotation * rotationSpeedTilt;
        }

        public List<float> GetFloats()
        {
            List<float> floats = new List<float>();
            // Index 0 is timeSinceMoveStart and index 1 timeSinceRotationStart, the order
            // SetFloats reads.
            floats.Add(timeSinceMoveStart);
            floats.Add(timeSinceRotationStart);
            return floats;
        }

        public Vector3 GetMoveDirection()
        {
            return moveDirection;
        }

        public Quaternion GetDesiredRotation()
        {
            return desiredRotation;
        }

        public bool GetIsWalking()
        {
            return isWalking;
        }

        public void SetFloats(List<float> floats)
        {
            timeSinceMoveStart = floats[0];
            timeSinceRotationStart = floats[1];
        }

        public void SetMoveDirection(Vector3 movDir) 
        {
            moveDirection = movDir;
        }

        public void SetDesiredRotation(Quaternion desRot)
        {
            desiredRotation = desRot;
        }

        public void SetIsWalking(bool iw)
        {
            // FixedUpdate movement and joystick rotation only run while this is true; OnEnable and
            // OnDisable also set it.
            isWalking = iw;
        }
    }
}
