using UnityEngine;

namespace Traces
{
    /// <summary>
    /// Stores the latest checkpoint and, on death, dissolves the character out, moves it there and
    /// fades it back in.
    /// </summary>
    public class CharacterRespawn : EventListener<SpawnPointArgs>
    {
        [SerializeField] private GameEvent respawned;
        private SpawnPoint currentSpawnPoint;
        [SerializeField] private float durationOfDissolving;
        private bool activateDisolve = false;
        private bool disolveChange = false;
        private float t;
        private float disolveAmount = -1;

        private void Start() // In der Start resetten wir den Wert, da Play Modus nicht exitet wird im Inspktor Tool
        {
            // The dissolve value is a global shader property, so every material reading it is
            // affected, not only this character.
            Shader.SetGlobalFloat("_dissolveAmount", -1);
        }

        // Gerade ist nur ein global vorhanden, sprich der Spieler ist erkennbar an den _dissolveAmount 
        private void Update()
        {
            // Runs only while the two flags differ, i.e. during a transition; both start false so
            // nothing happens until a death.
            if (disolveChange != activateDisolve) // Wenn Booleans ungleich sind soll der Code ausgeführt werden
            {
                t += Time.deltaTime / durationOfDissolving;
                if (!activateDisolve) { // Sprich es soll bald respawnen(Dissolve geht zurück)
                    // Lerp clamps t to 1, so the exact comparison with -1 is reached once t passes
                    // 1.
                    disolveAmount = Mathf.Lerp(1, -1, t);
                    if (disolveAmount == -1) {
                        disolveChange = activateDisolve;
                        t = 0;
                    }
                }
                else { // Character ist nun unsichtbar gewesen und soll erneut sichtbar werden
                    disolveAmount = Mathf.Lerp(-1, 1, t);
                    if (disolveAmount == 1) {
                        disolveChange = activateDisolve;
                        t = 0;
                        // The move happens at full dissolve, while the character is invisible;
                        // respawn clears activateDisolve, which starts the fade back.
                        respawn(); // Character respawnen wenn er unsichtbar ist
                    }
                }
                Shader.SetGlobalFloat("_dissolveAmount", disolveAmount);
            }
        }

        protected override void onRaised(SpawnPointArgs args)
        {
            // Code wird nur ausgeführt wenn man echt gestorben ist, sonst wird nur der CurrentSpawnPoint gesetzt
            if (args.Respawn == true) {
                // A death while fading back in turns the fade around from where it stands.
                if (disolveChange) {
                    disolveChange = false;
                    t = 1 - t;
                }
                activateDisolve = true;
            }
            else {
                currentSpawnPoint = args.SpawnPoint;
            }
        }

        private void respawn()
        {
            // If no checkpoint has been received yet currentSpawnPoint is null here.
            transform.CopyFrom(currentSpawnPoint.transform);
            respawned.Raise(new CharacterStateArgs(CharacterState.Walking)); // Will Event um das Rigidbody zu setzen
            activateDisolve = false;
        }

        private void setSpawnPoint(SpawnPoint newSpawn)
        {
           currentSpawnPoint = newSpawn;
        }
    }
}
