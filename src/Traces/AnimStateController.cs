/*
 * Translates character state events into Animator parameters and inverse-kinematics targets.
 * onRaised clears every state bool, then sets the bool for the new state and chooses which IK
 * setup OnAnimatorIK applies. Steering methods feed blend parameters and a glide IK target. A
 * damped spring trails a follow point's height while surfing and supplies a vertical blend value.
 * Picking up the shield runs through a trigger, and Update restores the walking bool once that
 * clip nears its end.
 */
using UnityEngine;

namespace Traces {
    public class AnimStateController : EventListener<CharacterStateArgs>
    {
        protected Animator animator;
        public Transform shieldMesh;
        [SerializeField] private Transform shieldArm;


        [Header("Debugging stuff")]
        [SerializeField] private bool debugging;
        [SerializeField, Range(-1, 1)] private float surfSteering;
        [SerializeField, Range(-1, 1)] private float glideSteering;

        [Header("Gliding")]
        [SerializeField] private Transform leftFootLook;
        [SerializeField] private Transform rightFootLook;
        [SerializeField] private Transform glideController;

        [Header("Surfing")]
        [SerializeField] private Transform leftFootSurf;
        [SerializeField] private Transform rightFootSurf;
        [SerializeField] private Transform leftHandSurf;
        [SerializeField] private Transform rightHandSurf;
        [SerializeField] private Transform lookPos;

        [Header("Surfing")]
        [SerializeField] private Transform leftFootSlide;
        [SerializeField] private Transform rightFootSlide;

        public bool ikActive = false;

        [Header("Spring")]
        [SerializeField] private Transform springFollowPoint;
        [SerializeField] private Transform visualSpring;

        /// <summary>
        /// Spring state is kept in world Y only: springPosition trails the follow point's height
        /// with its own velocity.
        /// </summary>
        private float springVelocity;
        private float springAcceleration;
        private float springPosition;

        private CharacterState currentIKState;
        private SurfSlideSwapper isSurfingUnlockedScript;
        bool triggerPickUpShield;

        [SerializeField]
        private Vector3 shieldEquipRotation = new Vector3(-100, -65, -20.5f);
        [SerializeField]
        private Vector3 shieldEquipPosition = new Vector3 (-0.05f, -0.077f, 0.016f);

        [SerializeField]
        private float IKGlideInfluence = 0.3f;

        [SerializeField] private float dampening = 0.1f;
        [SerializeField] private float springForce = 5f;
        [SerializeField] private float mass = 1f;
        [SerializeField] private float maxBlendDistance = 1f;

        #region Animator Hashes
        /// <summary>
        /// Parameter names are hashed once so that per-frame Animator calls avoid string lookups;
        /// each name must match an Animator parameter exactly.
        /// </summary>
        private int glidingHash = Animator.StringToHash("Gliding");
        private int surfingHash = Animator.StringToHash("Surfing");
        private int slidingHash = Animator.StringToHash("Sliding");
        private int walkingHash = Animator.StringToHash("Walking");
        private int fallingHash = Animator.StringToHash("Falling");
        private int deadHash = Animator.StringToHash("Dead");
        private int wreckHash = Animator.StringToHash("Wreck");
        private int pickShieldHash = Animator.StringToHash("PickShield");
        private int slidingSteerHash = Animator.StringToHash("SlidingSteer");
        private int surfSteerXHash = Animator.StringToHash("SurfSteerX");
        private int surfSteerYHash = Animator.StringToHash("SurfSteerY");
        #endregion

        void Awake()
        {
            animator = GetComponent<Animator>();
            // Looked up in the parent hierarchy; onRaised asks it whether surfing is unlocked to
            // choose between the surfing and sliding animations.
            isSurfingUnlockedScript = gameObject.GetComponentInParent<SurfSlideSwapper>();
        }

        void Start()
        {
            // Starting the spring at the follow point's height makes the first vertical blend
            // value zero.
            springPosition = springFollowPoint.position.y;
        }

        private void Update()
        {
            if(triggerPickUpShield)
            {
                // normalizedTime counts clip loops, so a value above 0.99 means the first play of
                // the pickup clip is almost done; only then is walking switched on and the wait
                // cleared.
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("Pick up shield"))
                {
                    if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.99)
                    {
                        ActivateState(walkingHash);
                        triggerPickUpShield = false;
                    }
                }
            }
        }


        /// <summary>
        /// Unity calls this during the IK pass of a layer that has IK Pass enabled. Only the
        /// Surfing and Gliding IK states set targets; the remaining cases do nothing.
        /// </summary>
        private void OnAnimatorIK()
        {
            if (animator)
            {
                if (ikActive)
                {
                    switch (currentIKState)
                    {
                        case CharacterState.Walking:
                        {
                            break;
                        }
                        case CharacterState.Surfing:
                        {
                            SetSurfingWeights();
                            break;
                        }
                        case CharacterState.Falling:
                        {
                            break;
                        }
                        case CharacterState.Gliding:
                        {
                            SetGlidingWeights();
                            break;
                        }
                        case CharacterState.Wrecking:
                        {
                            break;
                        }
                        case CharacterState.Dying:
                        {
                            break;
                        }
                        case CharacterState.Respawning:
                        {
                            break;
                        }
                    }
                }

                else
                {
                    // With IK off, these weights are zeroed so that the animation alone drives the
                    // right hand, the foot rotations and the look direction.
                    animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
                    animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);
                    animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, 0);
                    animator.SetIKRotationWeight(AvatarIKGoal.RightFoot, 0);
                    animator.SetLookAtWeight(0);
                }
        
            }
        }

        public void EquipShield()
		{
            // Reparents the shield to the arm and snaps it to its place there.
            shieldMesh.parent = shieldArm;
            // The shield is snapped into place with local offsets under the arm, so these values
            // are relative to the arm bone.
            shieldMesh.localPosition = shieldEquipPosition;
            shieldMesh.localRotation = Quaternion.Euler(shieldEquipRotation);
        }

        void SetIKState(CharacterState state)
        {
            currentIKState = state;
        }



        void SetGlidingWeights()
        {
            // Half weight puts the feet midway between the animated pose and the foot look
            // targets.
            animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot,  0.5f);
            animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, 0.5f);

            animator.SetIKPosition(AvatarIKGoal.LeftFoot, leftFootLook.position);
            animator.SetIKPosition(AvatarIKGoal.RightFoot, rightFootLook.position);
        }

        private void SetSurfingWeights()
        {
            // Full weight pins the feet to the surf targets. The look-at uses full body weight
            // with zero head and eye weight.
            animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 1);
            animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, 1);

            animator.SetIKPosition(AvatarIKGoal.LeftFoot, leftFootSurf.position);
            animator.SetIKPosition(AvatarIKGoal.RightFoot, rightFootSurf.position);
            
            animator.SetLookAtWeight(1,1,0,0); //(weight, bodyWeight, headWeight, eyesWeight, clampWeight)
            animator.SetLookAtPosition(lookPos.position);
        }

        void SetSlidingWeights()
        {
            animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 1);
            animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, 1);

            animator.SetIKPosition(AvatarIKGoal.LeftFoot, leftFootSlide.position);
            animator.SetIKPosition(AvatarIKGoal.RightFoot, rightFootSlide.position);

            animator.SetLookAtWeight(1, 1, 0, 0); //(weight, bodyWeight, headWeight, eyesWeight, clampWeight)
            animator.SetLookAtPosition(lookPos.position);
        }

        #region Steering Functions
        //Pass in ForwardVector.x from surfing controller here
        public void SetSurfSteering(float steer)
        {
            // The spring advances one step per call, so it only moves on frames when surf steering
            // is passed in.
            ApplySpring(springFollowPoint.position.y, springForce, dampening);

            animator.SetFloat(surfSteerXHash, steer);
            // The vertical blend is the spring's lag behind the follow point, scaled and clamped
            // to [−1, 1]. For example, spring at 2, point at 1.5 and maxBlendDistance 1 give 0.5,
            // while a lag of 3 clamps to 1.
            animator.SetFloat(surfSteerYHash, Mathf.Clamp((springPosition - springFollowPoint.position.y) / maxBlendDistance, -1f, 1f));

            if (debugging == true)
            {
                visualSpring.gameObject.SetActive(true);
                visualSpring.position = new Vector3(springFollowPoint.position.x, springPosition, springFollowPoint.position.z);
            }
        }

        public void SetSlidingSteering(float steer)
        {
            animator.SetFloat(slidingSteerHash, steer);
        }

        public void SetGlidingSteering(float steer)
        {
            ikActive = true;
            // Moves the glide controller along its local X, opposite to the steer input: steer 1
            // with influence 0.3 gives (−0.3, 0, 0). This call is also what turns IK on while
            // gliding, because onRaised leaves IK off for that state.
            glideController.localPosition = Vector3.right * -steer * IKGlideInfluence;
        }
        #endregion

        #region State Changing Functions
        void DeactivateStates()
        {
            // Respawning has no IK case, so OnAnimatorIK sets no targets until a new IK state is
            // chosen.
            currentIKState = CharacterState.Respawning;

            ikActive = false;
            animator.SetBool(glidingHash, false);
            animator.SetBool(surfingHash, false);
            animator.SetBool(slidingHash, false);
            animator.SetBool(walkingHash, false);
            animator.SetBool(fallingHash, false);
            animator.SetBool(deadHash, false);
        }

        void ActivateState(int stateHash)
        {
            animator.SetBool(stateHash, true);
        }

        void ActivateTrigger(int triggerHash)
        {
            animator.SetTrigger(triggerHash);
        }

        void InitializeSurfing()
        {
            // Resets the spring to rest at the follow point, so a new surf run starts with a zero
            // vertical blend.
            springPosition = springFollowPoint.position.y;
            springVelocity = 0;
        }
        #endregion

        #region Spring Calculations

        float ApplySpring(float targetPos, float springForce, float springDampening)
        {
            // Semi-implicit Euler step of a damped spring using the serialized springForce,
            // dampening and mass. The force pulls springPosition toward the follow point's height
            // and damping opposes velocity; velocity is updated before position.
            float force = -this.springForce * (springPosition - springFollowPoint.position.y) - springVelocity * dampening;
            springAcceleration = force / mass;
            springVelocity += springAcceleration * Time.deltaTime;
            springPosition += springVelocity * Time.deltaTime;
            return springPosition;
        }
        #endregion



        public void PickUpShield()
        {
            // States are cleared first so that no movement bool competes with the pickup trigger;
            // Update restores walking later.
            DeactivateStates();
            ActivateTrigger(pickShieldHash);
            triggerPickUpShield = true;
        }



        #region State Evaluation

        protected override void onRaised(CharacterStateArgs args)
        {
            // Every bool is cleared before the new one is set, so at most one of these state bools
            // is true afterwards.
            DeactivateStates();

            switch (args.State)
            {
                case CharacterState.Walking:
                {
                    ActivateState(walkingHash);
                    break;
                }
                case CharacterState.Surfing:
                {
                    // Both branches use the Surfing IK state, so sliding also gets the surf foot
                    // and look targets; only true surfing resets the spring.
                    if(isSurfingUnlockedScript.GetIsSurfingUnlocked())
                    {
                        ActivateState(surfingHash);
                        SetIKState(CharacterState.Surfing);
                        ikActive = true;
                        InitializeSurfing();
                    }

                    else
                    {
                        ActivateState(slidingHash);
                        SetIKState(CharacterState.Surfing);
                        ikActive = true;
                    }

                    break;
                }
                case CharacterState.Falling:
                {
                    ActivateState(fallingHash);
                    // Entering a fall attaches the shield to the arm.
                    EquipShield();
                    break;
                }
                case CharacterState.Gliding:
                {

                    ActivateState(glidingHash);
                    SetIKState(CharacterState.Gliding);
                    break;
                }
                case CharacterState.Wrecking:
                {
                    // Wrecking has no bool of its own; it fires the Wreck trigger and reuses the
                    // falling bool.
                    ActivateTrigger(wreckHash);
                    ActivateState(fallingHash);
                    break;
                }
                case CharacterState.Dying:
                {
                    ActivateState(deadHash);
                    break;
                }
            }
        }
        #endregion
    }
}
