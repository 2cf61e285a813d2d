/*
 * Repairs a shrine once. While the player stands in its trigger, the required pickup count is
 * published, and a SpendEnergy event runs BuildRuin, which sends energy from the player to the
 * shrine, swaps the broken model for the fixed one, pans the RuinCamera on this GameObject, forces
 * walking, shows an optional subtitle and raises the fix event. After the repair, entering and
 * leaving no longer react.
 */
using UnityEngine;

namespace Traces
{
	public class RuinRebuilding : EventListener<SpendEnergy>
	{
		[SerializeField] LevelProgressTracker pickUpTracker;
		[SerializeField] int numOfPickUps;
		[SerializeField] GameObject brokenRuin;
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
		[SerializeField] GameEvent tutorialSubtitle;

		// Use this for initialization
		void Start()
		{
			// One args instance is reused and mutated for every raise, so listeners receive the
			// same object each time.
			requiredEnergyArgs = new RequiredEnergyArgs(0);
			cameraRuinScript = gameObject.GetComponent<RuinCamera>();
		}

		private void OnTriggerEnter(Collider other)
		{
			if(!isRepaired && other.gameObject.CompareTag("Player"))
			{
				player = other.transform;
				requiredEnergyArgs.requiredEnergy = numOfPickUps;
				requiredEnergyEvent.Raise(requiredEnergyArgs);
				AkSoundEngine.PostEvent("SFX_Shrine_Enter", gameObject);
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if(!isRepaired && other.gameObject.CompareTag("Player"))
			{
				player = null;
				// A requirement of -1 is raised on exit, which sets it apart from any count set on
				// entry.
				requiredEnergyArgs.requiredEnergy = -1;
				requiredEnergyEvent.Raise(requiredEnergyArgs);
				AkSoundEngine.PostEvent("SFX_Shrine_Exit", gameObject);
			}
		}

		void BuildRuin()
		{
			// Without the player inside, as set by OnTriggerEnter, a SpendEnergy event does
			// nothing here.
			if(player != null && !isRepaired){
				AkSoundEngine.PostEvent("SFX_Rebuilding_Structures", gameObject);
				if(!isRepaired){
					player.GetComponent<EnergyEmitter>().Emit(transform);
					isRepaired = true;
				}
				if (pickupEvent != null)
				{
					pickupEvent.Raise(new PickedupArgs(0));
				}
				brokenRuin.SetActive(false);
				fixedRuin.SetActive(true);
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
