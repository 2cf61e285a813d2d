/*
 * Listens for character state events and swaps which of two character objects is active. Entering
 * Surfing activates the slide object, copies the walk object's transform onto it and lifts it 0.5
 * units. Any other state does the reverse if the slide object is active, and stands the walk
 * object upright. Each event then points the camera, when assigned, at the active object and its
 * rigidbody.
 */
using UnityEngine;

namespace Traces
{
    ///<sumary>
    ///  Interface for switching some of the
    ///  characters functions.
    ///  Mostly activates the specific game objects.
    ///</sumary>
    public class SlideSwitch : EventListener<CharacterStateArgs>
    {

        [SerializeField]
        private GameObject slideGameObject;
        [SerializeField]
        private GameObject walkGameObject;
        [SerializeField]
        private SmoothCamera cameraScript;

        public void Jump(bool slideStatus)
        {
            // Moves this object 0.1 units up when true and 0.1 down when false.
            transform.position = new Vector3(transform.position.x, transform.position.y + (slideStatus ? 0.1f : (-0.1f)), transform.position.z);

        }

        /// <summary>
        /// This function switches between sliding and walking.
        /// </summary>
        private void switchMovement(CharacterState currentState)
        {
            //from WALK --> SLIDE
            if (currentState == CharacterState.Surfing)
            {
                slideGameObject.SetActive(true);
                walkGameObject.SetActive(false);

                slideGameObject.transform.CopyFrom(walkGameObject.transform);
                slideGameObject.transform.position += new Vector3(0, 0.5f, 0);
                

            }
            //from SLIDE --> WALK, on any state after Surfing
            else if (slideGameObject.activeSelf)
            {
                // The activeSelf check makes repeated non-Surfing states do nothing once the walk
                // object is already in use.
                slideGameObject.SetActive(false);
                walkGameObject.SetActive(true);

                walkGameObject.transform.CopyFrom(slideGameObject.transform);
                walkGameObject.transform.position += new Vector3(0, 0.5f, 0);

                // Only the rotation is reset, so the walking character stands level whatever tilt
                // the slide object had.
                walkGameObject.transform.rotation = Quaternion.identity;

            }

            if (cameraScript)
            {
                // Runs for every event, even when no swap happened, and targets the walk object
                // for any state but Surfing.
                setCameraTarget(currentState == CharacterState.Surfing);
            }
        }

        private void setCameraTarget(bool sliding)
        {
            Debug.Log("setCameraTarget");
            cameraScript.target = sliding ? slideGameObject.transform : walkGameObject.transform;
            cameraScript.parentRigidbody = cameraScript.target.GetComponent<Rigidbody>();
        }

        protected override void onRaised(CharacterStateArgs args)
        {
            Debug.Log(args);
            switchMovement(args.State);
        }
    }
}
