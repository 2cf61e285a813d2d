using UnityEngine;

namespace Traces
{
    /// <summary>
    /// Steers the surfing shield sideways from input and turns the character to face its flat
    /// velocity.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class ShieldMovement : EventListener<InputEventArgs>
    {

        [SerializeField, Tooltip("The base speed to use when calculating turning force.")]
        private SharedFloat
            turnSpeed;

        [SerializeField, Tooltip("Target tranform used for rotating the character's direction.")]
        private Transform
            character;

        [SerializeField, Tooltip("The force to add while surfing, relative to the character.")]
        private SharedVector3
            moveForce;

        // we need rigidbody for adding force, and apply movement
        new Rigidbody rigidbody;
        // the direction for movement
        Vector3 moveAmount;

        void Start()
        {
            rigidbody = GetComponent<Rigidbody>();
        }

        /// <summary>
        /// Input only sets the axes; force is applied in FixedUpdate.
        /// </summary>
        protected override void onRaised(InputEventArgs args)
        {
            // this function is called after the delegates fire, and argument is how far we are moving A D horizontal axis.
            moveAmount = args.MovementAxes;
        }

        // for physics calculations, this is the ideal loop to do this in.
        private void FixedUpdate()
        {
            var turnSpeed = this.turnSpeed.Value;
            // Sideways force scales with input, turn speed and the fixed step.
            var turnForce = new Vector3(moveAmount.x * turnSpeed * Time.fixedDeltaTime, 0, 0);
            rigidbody.AddForce(turnForce);
            // Constant forward push relative to the shield.
            rigidbody.AddRelativeForce(moveForce.Value);

            var vel = rigidbody.velocity.normalized;
            // Vertical velocity is dropped so the character only turns level; the direction is
            // normalized first, so it is not unit length after this.
            vel.y = 0;

            //Transform obejct y axis to current movment y axis
            character.rotation = Quaternion.FromToRotation(character.forward, vel) * character.rotation;
            // Reset each step, so steering stops unless input arrives again.
            moveAmount = Vector3.zero;
        }
    }
}
