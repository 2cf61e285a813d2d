/*
 * Counts rebuilt ruins and picked-up collectables. The event it listens to adds one collectable
 * and broadcasts the new total, and the setters restore both counts from a save.
 */
using Traces.SaveSystem;
using UnityEngine;

namespace Traces
{
  public class LevelManager : Traces.EventListener
  {
    [SerializeField] private UISaver saveScript;
    [SerializeField] private GameEvent tutorialSubtitle;
    [SerializeField] private GameEvent evilShards;
    int numberOfRuinsRebuilt = 0;
    int numberOfCollectables = 0;
    [SerializeField] GameObject sanctuary;

    public bool EndGame()
    {
      // The game may end only when both counts are exactly 3; otherwise a collectables subtitle is
      // raised, with 5 passed along.
      if(numberOfRuinsRebuilt == 3 && numberOfCollectables == 3)
      {
        return true;
      }
      tutorialSubtitle.Raise(new TutorialSubtitleArgs(TutorialUIManager.TutorialSubtitle.Collectables, 5));
      return false;
    }

    public void RuinRebuilt()
    {
      numberOfRuinsRebuilt++;
    }

    public int GetRuinRebuilt()
    {
      return numberOfRuinsRebuilt;
    }

    public void SetRuinRebuilt(int number)
    {
      numberOfRuinsRebuilt = number;
      if(sanctuary != null)
      {
        // The sanctuary object must carry a SanctuaryBehavior, which is rebuilt to the saved
        // count.
        sanctuary.GetComponent<SanctuaryBehavior>().BuildSanctuaryFromSave(number);
      }
    }

    public int GetCollectables()
    {
      return numberOfCollectables;
    }

    public void SetCollectables(int number)
    {
      numberOfCollectables = number;
    }

    protected override void onRaised()
    {
      numberOfCollectables++;
      evilShards.Raise(new EvilShardsPickedUpArgs(numberOfCollectables));
    }

  }
}
