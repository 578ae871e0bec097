/*
 * Base for a challenge placed in the world. Init passes the manager and the player car to its
 * trigger, Play clears the credit result and hides the trigger, and Exit shows the trigger again.
 * PreparePanel computes the price and reward that the panel shows, and subclasses override it
 * along with Play and Exit.
 */
using UnityEngine;

public class Challenge : MonoBehaviour
{
    public enum ChallengeType
    {
        Race
    }

    public enum ChallengePlayMode
    {
        Compete,
        Practice
    }

    [Header("General")]
    public ChallengeType       type;
    public int                 price;
    public MapMarker           mapMarker;
    public ChallengeTrigger    trigger;

    public ChallengeManager challengeManager { get; set; }
    public Gameplay gameplay      { get; private set; }
    public Car      playerCar     { get; private set; }
    public ChallengePlayMode playMode { get; private set; }

    public bool updateCredits { get; set; }
    public int earnedCredits  { get; set; }

    public int  index         { get; set; }

    public void Init(ChallengeManager challengeManager, Gameplay gameplay)
    {
        this.gameplay        = gameplay;
        this.playerCar       = gameplay.playerCar;
        this.challengeManager = challengeManager;

        trigger.Init(challengeManager, this, playerCar);
    }

    public virtual void Play(ChallengePlayMode playMode)
    {
        // Cleared on each play; ChallengeManager.Exit adds earnedCredits only when a Compete run
        // has set updateCredits.
        updateCredits      = false;
        earnedCredits      = 0;
        this.playMode       = playMode;

        GameObjectHelper.Activate(trigger, false);
    }

    public virtual void Exit()
    {
        GameObjectHelper.Activate(trigger, true);
    }

    public virtual void PreparePanel()
    {
        // The base reward is twice the price, for example price 500 gives reward 1000.
        leveledReward = price * 2;
        leveledPrice  = price;
    }

    public int leveledReward { get; protected set; }
    public int leveledPrice  { get; protected set; }

    public virtual void SetGameplayLevelPanel() { }
}
