/*
 * Plays PlayableDirector cutscenes by list index, placing the player, disabling CharacterMovement
 * and showing cams while a coroutine waits for the director to stop. When it stops or Skip is
 * called, control and cameras are restored and cutsceneEvent is raised; the first finished
 * cutscene and any named Cutscene_Shield also raise tutorial and shield events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;


namespace Traces
{
    public class CutSceneManager : EventListener<CutsceneEventArgs>
    {
        [SerializeField] private bool playFirstCutScene = true;
        [SerializeField] private CharacterMovement characterMovement;
        [SerializeField] private Transform playerTransform;
        [SerializeField] private Rigidbody playerRigidbody;
        [SerializeField] private GameEvent shieldEvent;
        [SerializeField] private GameEvent tutorialEvent;
        [SerializeField] private GameEvent cutsceneEvent;
        [SerializeField] List<PlayableDirector> cutScenes = new List<PlayableDirector>();
        [SerializeField] GameObject cams;
        private PlayableDirector currentTLA;
        private bool first = true;
        private bool oneOrTwo = false;
        private Coroutine player;
        int currentCutscene;
 

        // Start is called before the first frame update
        void Start()
        {
            // Needs at least one cutscene; this default is what Play uses until SetBinding changes
            // it.
            currentTLA = cutScenes[0];
            if (playFirstCutScene) {
                onRaised(new CutsceneEventArgs(0, playerTransform));
            }
        }

        private void Update()
        {
        }

        public void SetBinding()
        {
            // Alternates: the first call picks index 1 because oneOrTwo starts false, the next
            // index 0, and so on.
            if (oneOrTwo) {
                currentTLA = cutScenes[0];
                oneOrTwo = !oneOrTwo;
            }
            else {
                currentTLA = cutScenes[1];
                oneOrTwo = !oneOrTwo;
            }

        }

        public void Play()
        {
            // Kept with its index, so Skip stops this cutscene and its coroutine.
            currentCutscene = cutScenes.IndexOf(currentTLA);
            // Unlike onRaised, this neither disables characterMovement nor repositions the player.
            player = StartCoroutine(play(currentTLA));
        }

        public void Skip()
        {
            cutScenes[currentCutscene].Stop();
            // Stopping the coroutine skips its tail, so the same restore steps are repeated here.
            StopCoroutine(player);
            
            characterMovement.enabled = true;
            cams.SetActive(false);
            cutsceneEvent.Raise();

            // first is shared with the coroutine, so the Walk tutorial is raised once whichever
            // path ends the first cutscene.
            if (first) {
                first = false;
                tutorialEvent.Raise(new TutorialEventArgs(TutorialUIManager.TutorialState.Walk));
            }

            if (cutScenes[currentCutscene].name.Equals("Cutscene_Shield")) {
                shieldEvent.Raise();
                tutorialEvent.Raise(new TutorialEventArgs(TutorialUIManager.TutorialState.ActivateSliding));
            }
        }

        protected override void onRaised(CutsceneEventArgs args)
        {
            if (args.placement != null) {
                // Velocities are cleared before the position is set, so the player carries no
                // momentum into the cutscene.
                playerRigidbody.angularVelocity = Vector3.zero;
                playerRigidbody.velocity = Vector3.zero;
                playerRigidbody.position = args.placement.position;
            }
            characterMovement.enabled = false;
            currentCutscene = args.index;
            player = StartCoroutine(play(cutScenes[args.index]));
        }

        IEnumerator play(PlayableDirector cutscene)
        {
            cams.SetActive(true);
            cutscene.Play();

            // Checked once per frame; any state other than Playing, such as stopped or paused,
            // ends the wait.
            while(cutscene.state == PlayState.Playing) {
                yield return null;
            }

            characterMovement.enabled = true;
            cams.SetActive(false);
            cutsceneEvent.Raise();
            if (first) {
                first = false;
                tutorialEvent.Raise(new TutorialEventArgs(TutorialUIManager.TutorialState.Walk));
            }

            if (cutscene.name.Equals("Cutscene_Shield")) {
                shieldEvent.Raise();
                tutorialEvent.Raise(new TutorialEventArgs(TutorialUIManager.TutorialState.ActivateSliding));
            }
        }
    }

}
