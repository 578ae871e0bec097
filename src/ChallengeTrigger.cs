/*
 * Reports the player's car entering or leaving a trigger collider to a challenge manager. Init
 * must supply the manager, challenge and player car before any contact, because both trigger
 * callbacks rely on them.
 */
using UnityEngine;

public class ChallengeTrigger : MonoBehaviour
{
    public Collider trigger;

    public Car playerCar { get; set; }
    public ChallengeManager challengeManager { get; set; }
    public Challenge challenge { get; set; }

    void Awake()
    {
        // Forcing trigger mode makes the collider raise OnTriggerEnter/Exit instead of blocking
        // cars physically.
        trigger.isTrigger = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (IsPlayerCar(other))
        {
            challengeManager.TriggerChallengeEnter(this);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (IsPlayerCar(other))
        {
            challengeManager.TriggerChallengeExit(this);
        }
    }

    bool IsPlayerCar(Collider coll)
    {
        // The lookup goes up the hierarchy first, then down, so a hit on a car's child collider or
        // its root both resolve. Only the car given to Init counts.
        Car car = coll.GetComponentInParent<Car>();
        if (!car) car = coll.GetComponentInChildren<Car>();
        if (car && car == playerCar) return true;
        return false;
    }

    public void Init(ChallengeManager challengeManager, Challenge challenge, Car playerCar)
    {
        this.challengeManager = challengeManager;
        this.challenge = challenge;
        this.playerCar = playerCar;
    }
}
