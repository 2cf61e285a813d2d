/*
 * Holds the character's movement state and changes it in response to inputs that arrive through
 * the CharacterInputArgs event, debug keys or setCharacterState. EvaluateState applies each input
 * only from the states allowed for it and only when the matching ability is unlocked. It then
 * raises the characterState event with the new state if the state changed. Unlock flags can be
 * toggled, and saved or restored as a small bool list. setCharacterState reaches a requested state
 * by replaying the input that leads to it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Traces {
    public class CharacterStateManager : EventListener<CharacterInputArgs>
    {
        //Debug parameters for editor gameplay
        [SerializeField] private GameEvent characterState;
        [SerializeField] private bool debugMode;
        [SerializeField] private bool surfingUnlocked;
        [SerializeField] private bool glidingUnlocked;
        [SerializeField] private GameObject playerObject;

        private global::CharacterIsGrounded groundRayComponent;
        /// <summary>
        /// Public, so other code or the inspector can set it directly, which bypasses EvaluateState
        /// and raises no event.
        /// </summary>
        public CharacterState currentState;
        [SerializeField] KeyCode debugWalkKey;
        [SerializeField] KeyCode debugSurfingKey;
        [SerializeField] KeyCode debugGlidingKey;
        [SerializeField] KeyCode debugDieKey;

        void Awake()
        {
            groundRayComponent = playerObject.GetComponent<global::CharacterIsGrounded>();
        }

        void Start()
        {
            // Keeps the device screen from dimming while the game runs.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        void Update()
        {
            if(debugMode)
            {
                // The nested Input enum hides UnityEngine.Input inside this class, so keyboard
                // checks need the full name. Only one debug key is handled per frame, in this
                // order.
                if(UnityEngine.Input.GetKeyDown(debugWalkKey))
                {
                    EvaluateState(Input.Walk);
                }

                else if(UnityEngine.Input.GetKeyDown(debugSurfingKey))
                {
                    EvaluateState(Input.ShieldDown);
                }

                else if(UnityEngine.Input.GetKeyDown(debugGlidingKey))
                {
                    EvaluateState(Input.ShieldUp);
                }

                else if(UnityEngine.Input.GetKeyDown(debugDieKey))
                {
                    EvaluateState(Input.Die);
                }
            }
        }

        //Communication point for outside events
        protected override void onRaised(CharacterInputArgs args)
        {
            EvaluateState(args.Input);
        }

        //Actual logic for state changes
        private void EvaluateState(Input input)
        {
            // Remembered so the event is raised only on an actual change; inputs that leave the
            // state alone raise nothing.
            var oldState = currentState;
            switch(input)
            {
                case Input.Walk:
                {
                    currentState = CharacterState.Walking;
                    break;
                }
                case Input.ShieldDown:
                {
                    // ShieldDown toggles between surfing and walking when surfing is unlocked. In
                    // debug mode with surfing unlocked the first test always holds, so the state
                    // enters or stays in Surfing from any state and never toggles back to Walking.
                    if((debugMode && surfingUnlocked) || (surfingUnlocked && 
                    (currentState == CharacterState.Walking || currentState == CharacterState.Falling || currentState == CharacterState.Gliding || currentState == CharacterState.Wrecking)))
                    {
                        currentState = CharacterState.Surfing;
                    }
                    else if(((surfingUnlocked && (currentState == CharacterState.Surfing))))
                    {
                        currentState = CharacterState.Walking;
                    }
                    break;
                }
                case Input.ShieldUp:
                {
                    // Gliding normally needs the ground check to report the character airborne.
                    // Debug mode with gliding unlocked skips that check and the current-state
                    // check.
                    bool airborne = groundRayComponent.Falling();

                    if((debugMode && glidingUnlocked) || (airborne && glidingUnlocked && 
                    (currentState == CharacterState.Surfing || currentState == CharacterState.Falling || currentState == CharacterState.Wrecking)))
                    {
                        currentState = CharacterState.Gliding;
                    }
                    else if((glidingUnlocked && currentState == CharacterState.Gliding))
                    {
                        currentState = CharacterState.Falling;
                    }
                    break;
                }
                case Input.Wreck:
                {
                    // Wreck only applies in the air, from Falling or Gliding.
                    if(currentState == CharacterState.Falling || currentState == CharacterState.Gliding)
                    {
                        currentState = CharacterState.Wrecking;
                    }
                    break;
                }
                case Input.Fall:
                {
                    if(currentState == CharacterState.Walking || currentState == CharacterState.Gliding)
                    {
                        currentState = CharacterState.Falling;
                    }
                    break;
                }
                case Input.Land:
                {
                    if(currentState == CharacterState.Falling || currentState == CharacterState.Gliding || currentState == CharacterState.Wrecking)
                    {
                        currentState = CharacterState.Walking;
                    }
                    break;
                }
                case Input.LandHard:
                {
                    // A hard landing kills from any airborne or surfing state; from Walking, Dying
                    // or Respawning it does nothing.
                    if(currentState == CharacterState.Wrecking || currentState == CharacterState.Falling || currentState == CharacterState.Surfing || currentState == CharacterState.Gliding)
                    {
                        currentState = CharacterState.Dying;
                    }
                    break;
                }
                // Die and Respawn apply from any state, with no unlock check.
                case Input.Die:
                {
                    currentState = CharacterState.Dying;
                    break;
                }
                case Input.Respawn:
                {
                    currentState = CharacterState.Respawning;
                    break;
                }
            }

            if(oldState != currentState)
            {
                characterState.Raise(new CharacterStateArgs(currentState));
            }
        }

        public bool GetGlidingUnlocked() {
            return glidingUnlocked;
        }

        public void UnlockSurfing() { surfingUnlocked = true; }
        public void UnlockGliding() { glidingUnlocked = true; }

        public void ToggleSurfing(bool value) { surfingUnlocked = value; }
        public void ToggleGliding(bool value) { glidingUnlocked = value; }
        
        /// <summary>
        /// The order is debugMode, surfingUnlocked, glidingUnlocked, and setBoolState reads the
        /// same indices.
        /// </summary>
        public List<bool> getBoolState()
        {
            List<bool> saveBoolState = new List<bool>();
            saveBoolState.Add(debugMode);
            saveBoolState.Add(surfingUnlocked);
            saveBoolState.Add(glidingUnlocked);
            return saveBoolState;
        }

        public void setBoolState(List<bool> saveBoolState)
        {
            // Expects at least three entries in that order; a shorter list throws
            // ArgumentOutOfRangeException.
            debugMode = saveBoolState[0];
            surfingUnlocked = saveBoolState[1];
            glidingUnlocked = saveBoolState[2];
        }

        public CharacterState getCharacterState()
        {
            return currentState;
        }

        /// <summary>
        /// Restores a state by feeding the input that leads to it, so the usual guards apply.
        /// Surfing still needs surfing unlocked. Gliding needs gliding unlocked, an airborne
        /// character and a suitable current state unless in debug mode. Falling only succeeds from
        /// Walking or Gliding. Dying and Respawning have no case and leave the state unchanged.
        /// </summary>
        public void setCharacterState(CharacterState inputState)
        {
            switch(inputState)
            {
                case CharacterState.Walking:
                {
                    EvaluateState(Input.Walk);
                    break;
                }
                case CharacterState.Surfing:
                {
                    EvaluateState(Input.ShieldDown);
                    break;
                }
                case CharacterState.Falling:
                {
                    EvaluateState(Input.Fall);
                    break;
                }
                case CharacterState.Gliding:
                {
                    EvaluateState(Input.ShieldUp);
                    break;
                }
                case CharacterState.Wrecking:
                {
                    EvaluateState(Input.Wreck);
                    break;
                }
            }
        }

        public enum Input
        {
            Walk,
            ShieldDown,
            ShieldUp,
            Wreck,
            Fall,
            Land,
            LandHard,
            Die,
            Respawn
        }
    }
}
