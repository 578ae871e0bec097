/*
 * Coordinates the world challenges and the challenge panel. Init numbers the race challenges,
 * initializes them and places their map markers. Entering a trigger makes its challenge active and
 * shows the panel unless a challenge is already being played. Play saves the player car's pose,
 * hides the other challenges and starts the active one; Exit ends it, credits a Compete result,
 * clears the active challenge and brings back the others. Play and Exit read active, so they must
 * follow TriggerChallengeEnter.
 */
using UnityEngine;
using System.Linq;

public class ChallengeManager : MonoBehaviour
{
    enum ChallengeState
    {
        None,
        ShowingPanel,
        PlayingChallenge
    }

    public ChallengePanel         panel;

    public Challenge[]                           challenges;

    public ChallengeLoadingPanel loadingPanel;

    public RectTransform         challengeRaceMarkerPrefab;

    int                          _challengeRaceCount;
    public int                   challengeRaceCount { get { return _challengeRaceCount; } }

    public Challenge             active { get; private set; }
    public Gameplay gameplay { get; private set; }

    ChallengeState challengeState;

    Vector3        lastPosition;
    Quaternion     lastRotation;

    void Awake()
    {
        loadingPanel.Close();
    }

    void OnDestroy()
    {
        if (panel)
            Destroy(panel.gameObject);
    }

    public void Init(Gameplay gameplay)
    {
        panel.Init(this);
        panel.Hide();

        // Only Race challenges receive an index and Init here; indices follow array order among
        // races, so races at array slots 0, 2 and 5 get 0, 1 and 2.
        _challengeRaceCount = challenges.Count(c => c.type == Challenge.ChallengeType.Race);
        Challenge[] raceChallenges = challenges.Where(c => c.type == Challenge.ChallengeType.Race).ToArray();

        this.gameplay = gameplay;
        challengeState = ChallengeState.None;
        for (int i = 0; i < _challengeRaceCount; i++) {
            raceChallenges[i].index = i;
            raceChallenges[i].Init(this, gameplay);
            if (raceChallenges[i].mapMarker != null) {
                raceChallenges[i].mapMarker.IntantiateMarker(challengeRaceMarkerPrefab, gameplay.map, true);
            }
        }
    }

    public void TriggerChallengeEnter(ChallengeTrigger trigger)
    {
        // While a challenge is playing, entering another trigger is ignored.
        if (challengeState == ChallengeState.PlayingChallenge)
            return;

        challengeState = ChallengeState.ShowingPanel;
        active         = trigger.challenge;

        panel.Show(true);
    }

    public void TriggerChallengeExit(ChallengeTrigger trigger)
    {
        challengeState = ChallengeState.None;
		active         = null;
        
        panel.Hide(true);
    }

    public void Play(Challenge.ChallengePlayMode playMode)
    {
        // This pose is what RestoreInitialCarState puts the car back to.
        lastPosition = gameplay.playerCar.transform.position;
        lastRotation = gameplay.playerCar.transform.rotation;

        ActivateChallenges(active, false);

        active.Play(playMode);
        challengeState = ChallengeState.PlayingChallenge;
    }

	public void Exit()
    {
        // active.Exit runs first because a race's Exit sets earnedCredits and updateCredits, which
        // the next line reads.
        active.Exit();

        if (active.playMode == Challenge.ChallengePlayMode.Compete && active.updateCredits)
            panel.AddCredits(active.earnedCredits);
        
        // TriggerChallengeExit clears active, so ActivateChallenges receives null and reactivates
        // every challenge, including the one just played.
        TriggerChallengeExit(active.trigger);
        ActivateChallenges(active, true);

        panel.ShowAd();
    }

    public void RestoreInitialCarState()
    {
        gameplay.playerCar.ResetCar(lastPosition, lastRotation);
    }

    /// <summary>
    /// Every challenge except the given one is toggled, but every map marker there is, so the active
    /// challenge's marker is hidden during play too.
    /// </summary>
    void ActivateChallenges(Challenge active, bool value)
    {
        for (int i = 0; i < challenges.Length; i++) {
            if (challenges[i] != active) {
                GameObjectHelper.Activate(challenges[i], value);
            }

            // Challenges without a marker still had their active state toggled above; only the
            // marker step is skipped.
            if (challenges[i].mapMarker == null) {
                continue;
            }
            if(value) {
                challenges[i].mapMarker.Show();       
            } else
            {
                challenges[i].mapMarker.Hide();       
            } 
        }
    }
}
