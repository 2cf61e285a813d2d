/*
 * Carries a count of picked-up evil shards, set once at construction and read-only afterwards.
 */
using System;
using UnityEngine;

namespace Traces
{
public class EvilShardsPickedUpArgs : EventArgs
    {

        public int NumberOfPickedUp { get; private set; }

        public EvilShardsPickedUpArgs(int numberOfPickedUp)
        {
            NumberOfPickedUp = numberOfPickedUp;
        }
    }
}
