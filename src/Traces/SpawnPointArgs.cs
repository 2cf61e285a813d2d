/*
 * Event payload naming a SpawnPoint and whether the event is a respawn, which defaults to false.
 */
using System;
using UnityEngine;

namespace Traces
{
    public class SpawnPointArgs : EventArgs
    {
        public SpawnPointArgs(SpawnPoint spawnPoint, bool respawn = false)
        {
            SpawnPoint = spawnPoint;
            Respawn = respawn;
        }

        public SpawnPoint SpawnPoint { get; private set; }
        public bool Respawn { get; private set; }
    }
}
