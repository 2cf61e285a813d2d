/*
 * Shrine repair driven by an Animator. Entering the trigger publishes the required count, and
 * leaving publishes -1. A SpendEnergy event repairs the shrine once, and only while the player is
 * inside. The repair replays ArchitectBuilding, turns on the fixed ruin and starts a timer that
 * Update uses to swap the animated mesh for the static rebuilt one. It then pans the camera and
 * raises the walk, subtitle and fix events.
 */
using UnityEngine;

namespace Traces
{
	public class RuinRebuildingAnimation : EventListener<SpendEnergy>
	{
		[SerializeField] LevelProgressTracker pickUpTracker;
		[SerializeField] int numOfPickUps;
		[SerializeField] Animator ruinAnimator;
		[SerializeField] GameObject fixedRuin;
		[SerializeField] GameEvent ruinFixEvent;
		[SerializeField] LevelProgressTracker ruinsCompletedTracker;
		[SerializeField] int ruinID;
		[SerializeField] GameEvent pickupEvent;
		[SerializeField] GameEvent requiredEnergyEvent;
		[SerializeField] GameEvent walkEvent;
		RequiredEnergyArgs requiredEnergyArgs;
		[SerializeField] GameObject cameraVirtualPlace;//Where the camera pans to
		Transform player;
		bool isRepaired = false;
		RuinCamera cameraRuinScript;
		bool startAnimationTimer;
		float startAnimationTime;
		[SerializeField] GameObject ruinRebuiltMesh;
		[SerializeField] GameObject ruinAnimationMesh;
		[SerializeField] GameEvent tutorialSubtitle;

		// Use this for initialization
		void Start()
		{
			requiredEnergyArgs = new RequiredEnergyArgs(0);
			cameraRuinScript = gameObject.GetComponent<RuinCamera>();

			// Start poses ArchitectBuilding at normalized time 1 on the first layer holding that
			// state, with Direction 0; BuildRuin replays it from the same point with Direction -1.
			ruinAnimator.SetFloat("Direction", 0f);
			ruinAnimator.Play("ArchitectBuilding", -1, 1f);
		}

		private void OnTriggerEnter(Collider other)
		{
			if (!isRepaired && other.gameObject.CompareTag("Player"))
			{
				player = other.transform;
				requiredEnergyArgs.requiredEnergy = numOfPickUps;
				requiredEnergyEvent.Raise(requiredEnergyArgs);
				AkSoundEngine.PostEvent("SFX_Shrine_Enter", gameObject);
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if (!isRepaired && other.gameObject.CompareTag("Player"))
			{
				player = null;
				requiredEnergyArgs.requiredEnergy = -1;
				requiredEnergyEvent.Raise(requiredEnergyArgs);
				AkSoundEngine.PostEvent("SFX_Shrine_Exit", gameObject);
			}
		}

		void Update()
		{
			if (startAnimationTimer)
			{
				startAnimationTime += Time.deltaTime;
				// Fixed 12-second wait after the repair; once it passes, the flag is cleared so
				// the mesh swap happens a single time.
				if (startAnimationTime > 12f)
				{
					startAnimationTimer = false;
					ruinRebuiltMesh.SetActive(true);
					ruinAnimationMesh.SetActive(false);
				}
			}
		}

		void BuildRuin()
		{
			if (player != null && !isRepaired)
			{
				AkSoundEngine.PostEvent("SFX_Rebuilding_Structures", gameObject);
				if (!isRepaired)
				{
					player.GetComponent<EnergyEmitter>().Emit(transform);
					isRepaired = true;
				}
				if (pickupEvent != null)
				{
					pickupEvent.Raise(new PickedupArgs(0));
				}
				ruinAnimator.SetFloat("Direction", -1f);
				ruinAnimator.Play("ArchitectBuilding", -1, 1f);
				fixedRuin.SetActive(true);

				//Animator is off after the remake is over, so collider is deactivated
				startAnimationTimer = true;
				// Resetting here makes the 12 seconds count from this repair and not from earlier
				// frames.
				startAnimationTime = 0f;

				// A null fairy location gives a single pan that ends by re-enabling the
				// Cinemachine brain.
				cameraRuinScript.PanCamera(cameraVirtualPlace.transform, null);
				walkEvent.Raise(new CharacterInputArgs(CharacterStateManager.Input.Walk));
				if (tutorialSubtitle != null)
				{
					tutorialSubtitle.Raise(new TutorialSubtitleArgs(TutorialUIManager.TutorialSubtitle.RuinRepair, 15f));
				}
				ruinFixEvent.Raise();
			}
		}

		protected override void onRaised(SpendEnergy args)
		{
			BuildRuin();
		}
	}
}
