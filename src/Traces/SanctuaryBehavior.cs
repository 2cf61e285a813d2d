/*
 * Advances the sanctuary through stage objects indexed by how many ruins are rebuilt.
 * BuildSanctuaryFromSave shows the stage for a given count and replays its trail events, with no
 * camera work. On trigger entry, the LevelManager's count is compared with the last applied stage.
 * On a change it forces walking, swaps stages, raises a trail event and pans the RuinCamera to a
 * sanctuary view and then to a fairy circle. A Sanctuary tutorial subtitle is raised once, guarded
 * by a UISaver flag.
 */
using System.Collections.Generic;
using UnityEngine;
using Traces.SaveSystem;

namespace Traces
{
	public class SanctuaryBehavior : MonoBehaviour
	{
		[SerializeField] GameObject LevelManagerTracker;
		[SerializeField] GameEvent trailEvent;
		[SerializeField] GameEvent upgradeShieldEvent;
		[SerializeField] GameEvent walkEvent;
		[SerializeField] GameObject[] virtualCameraPan;
		[SerializeField] GameObject[] fairyCirclePan;
		LevelManager LevelManagerScript;
		RuinCamera cameraRuinScript;
		int rebuildRuins = 0;
		int rebuildRuinState = 0;
		[SerializeField] UISaver saveScript;
		[SerializeField] GameEvent tutorialSubtitle;

		[SerializeField]
		List<GameObject> sanctuaryStates = new List<GameObject>();
		// Use this for initialization
		void Start()
		{
			cameraRuinScript = gameObject.GetComponent<RuinCamera>();
			LevelManagerScript = LevelManagerTracker.GetComponent<LevelManager>();
		}

		// Update is called once per frame
		void Update()
		{
		}

		public void BuildSanctuaryFromSave(int numberOfRuinsRebuilt)
		{
			// Storing the count keeps the next trigger entry from replaying transitions already
			// shown; for example, a count of 2 hides stage 0, shows stage 2 and raises trails 1
			// and 2.
			rebuildRuinState = numberOfRuinsRebuilt;
			if (numberOfRuinsRebuilt != 0)
			{
				sanctuaryStates[0].SetActive(false);
			}
			if (numberOfRuinsRebuilt == 1)
			{
				sanctuaryStates[1].SetActive(true);
				trailEvent.Raise(new TrailArgs(1));
			}
			else if (numberOfRuinsRebuilt == 2)
			{
				sanctuaryStates[2].SetActive(true);
				trailEvent.Raise(new TrailArgs(1));
				trailEvent.Raise(new TrailArgs(2));
			}
			else if (numberOfRuinsRebuilt == 3)
			{
				sanctuaryStates[3].SetActive(true);
				trailEvent.Raise(new TrailArgs(1));
				trailEvent.Raise(new TrailArgs(2));
				trailEvent.Raise(new TrailArgs(3));
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			// There is no tag check, so any collider entering the trigger runs this.
			rebuildRuins = LevelManagerScript.GetRuinRebuilt();
			if (rebuildRuins != rebuildRuinState)
			{
				rebuildRuinState = rebuildRuins;
				walkEvent.Raise(new CharacterInputArgs(CharacterStateManager.Input.Walk));

				switch (rebuildRuinState)
				{
					case 1:
						sanctuaryStates[0].SetActive(false);
						sanctuaryStates[1].SetActive(true);
						trailEvent.Raise(new TrailArgs(1));
						// Passing a fairy circle makes RuinCamera hold on the first view and then
						// pan on to the circle.
						cameraRuinScript.PanCamera(virtualCameraPan[0].transform, fairyCirclePan[0].transform);
						tutorialSubtitle.Raise(new TutorialSubtitleArgs(TutorialUIManager.TutorialSubtitle.FairyCircles, 15f));
						upgradeShieldEvent.Raise();
						break;
					case 2:
						sanctuaryStates[1].SetActive(false);
						sanctuaryStates[2].SetActive(true);
						trailEvent.Raise(new TrailArgs(2));
						cameraRuinScript.PanCamera(virtualCameraPan[1].transform, fairyCirclePan[1].transform);
						upgradeShieldEvent.Raise();
						break;
					case 3:
						sanctuaryStates[2].SetActive(false);
						sanctuaryStates[3].SetActive(true);
						trailEvent.Raise(new TrailArgs(3));
						cameraRuinScript.PanCamera(virtualCameraPan[2].transform, fairyCirclePan[2].transform);
						// Stage 3 raises no shield upgrade.
						break;
					default:
						break;
				}
			}
			// This check runs on every entry, whether or not the stage changed.
			if (!saveScript.getSubtitle(UISaver.SubtitleSave.Sanctuary))
            {
				tutorialSubtitle.Raise(new TutorialSubtitleArgs(TutorialUIManager.TutorialSubtitle.Sanctuary, 15f));
				saveScript.setSubtitleTrue(UISaver.SubtitleSave.Sanctuary);
			}
		}
	}
}
