/*
 * Three event payloads for UI listeners: a trail ID, a tutorial state, and a tutorial subtitle
 * with a float time. Each value is set in the constructor and has a private setter, so listeners
 * receive it unchanged.
 */
using System;
using UnityEngine;


namespace Traces
{
    public class TrailArgs : EventArgs
    {
        public TrailArgs(int ID)
        {
            this.ID = ID;
        }
        
        public int ID { get; private set; }
    }

    public class TutorialEventArgs : EventArgs
    {
        public TutorialEventArgs(TutorialUIManager.TutorialState tutorialState)
        {
            this.tutorialState = tutorialState;
        }

        public TutorialUIManager.TutorialState tutorialState { get; private set; }
    }

    public class TutorialSubtitleArgs : EventArgs
    {
        public TutorialSubtitleArgs(TutorialUIManager.TutorialSubtitle tutorialSubtitle, float time)
        {
            this.tutorialSubtitle = tutorialSubtitle;
            this.time = time;
        }
        
        public TutorialUIManager.TutorialSubtitle tutorialSubtitle { get;  private set;  }
        public float time { get; private set; }
    }
}
