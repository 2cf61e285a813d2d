using UnityEngine;
using Cinemachine;

namespace Traces
{
	/// <summary>
	/// Takes the camera from Cinemachine for a scripted pan to a target, holds there for
	/// ruinRebuildAnimationTime, then either pans again or hands control back.
	/// </summary>
	public class RuinCamera : MonoBehaviour
	{
		Transform targetLocation;

		[SerializeField] float cameraSpeed;
		float timer = 0;
		float moveTime;

		[SerializeField] Camera mainCamera;
		[SerializeField] float orthographicSizeBonus;
		[SerializeField] CinemachineBrain brainScript;

		float cameraBackOffAmount;
		float originalOrthographicSize;

		bool startPanCamera = false;
		bool stayInPlace = false;
		[SerializeField] float ruinRebuildAnimationTime;
		float ruinRebuildAnimationTimePassed;

		Vector3 startPosition;
		Quaternion startRotation;

		bool secondPan;
		Transform fairyLocation;

		// Use this for initialization
		void Start()
		{
			targetLocation = mainCamera.transform;
		}

		// Update is called once per frame
		void Update()
		{
			//Pan the camera up if flag
			if (startPanCamera)
			{
				// Exact Vector3 equality; the snap below makes it true so the else branch ends the
				// pan next frame.
				if (mainCamera.transform.position != targetLocation.position)
				{
					timer += Time.deltaTime;
					// l goes past 1 if the snap threshold is missed; Lerp clamps, so the camera
					// just holds at the target.
					float l = timer / moveTime;
					mainCamera.transform.position = Vector3.Lerp(startPosition, targetLocation.position, l);
					mainCamera.transform.rotation = Quaternion.Slerp(startRotation, targetLocation.rotation, l);

					if (mainCamera != null)
					{
						// Sine bump: size grows by the bonus times back-off mid-pan (l = 0.5) and
						// is back to the original at both ends.
						mainCamera.orthographicSize = originalOrthographicSize + orthographicSizeBonus * cameraBackOffAmount * Mathf.Sin(l * Mathf.PI);
					}

					// Within 0.02 units the camera snaps exactly onto the target so the equality
					// check ends the pan.
					if (Vector3.Distance(mainCamera.transform.position, targetLocation.position) < 0.02f)
					{
						mainCamera.transform.position = targetLocation.position;
						mainCamera.transform.rotation = targetLocation.rotation;
						mainCamera.orthographicSize = originalOrthographicSize;
						timer = 0f;
						moveTime = 0f;
					}
				}
				else
				{
					startPanCamera = false;
					stayInPlace = true;
				}	
			}

			//Stay in place for a small amount of time before panning again, play the rebuild Ruin on first pan
			if (stayInPlace)
			{
				ruinRebuildAnimationTimePassed += Time.deltaTime;
				if (ruinRebuildAnimationTimePassed > ruinRebuildAnimationTime)
				{
					//During second part, assign new transform that only rotates the camera
					if (secondPan) {
						// Passing null for the second target clears secondPan, so the chain ends
						// after this pan.
						PanCamera(fairyLocation, null);
					}
					else
					{
						// Cinemachine takes over again only after a pan with no follow-up.
						brainScript.enabled = true;
						stayInPlace = false;
					}
				}
			}
		}

		/// <summary>
		/// First pan the camera up, after a certain time length pan it back down
		/// </summary>
		public void PanCamera(Transform panLocation, Transform fairyLoc)
		{
			startPanCamera = true;
			stayInPlace = false;
			timer = 0f;
			targetLocation = panLocation;

			float distance = Vector3.Distance(mainCamera.transform.position, targetLocation.position);

			startPosition = mainCamera.transform.position;
			startRotation = mainCamera.transform.rotation;
			originalOrthographicSize = mainCamera.orthographicSize;

			// A zero cameraSpeed gives an infinite moveTime and the camera never moves.
			moveTime = distance / cameraSpeed;

			//This is for back off amount if the camera is far off the position and need to zoom out to fit it.
			float angularDistance = Quaternion.Angle(startRotation, targetLocation.rotation);
			// Example: 10 units away with a 90 degree turn gives back-off 10 * 90 / 180 = 5.
			cameraBackOffAmount = (distance * angularDistance) / 180;

			// The brain is off for the whole pan and hold so it does not override the scripted
			// transform.
			brainScript.enabled = false;

			ruinRebuildAnimationTimePassed = 0f;

			if (fairyLoc != null)
			{
				fairyLocation = fairyLoc;
				secondPan = true;
			}
			else
			{
				secondPan = false;
			}
		}
	}
}
