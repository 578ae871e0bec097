/*
 * Holds the game's credit and reward values and the car catalogue in one component, created on
 * first use from a resource prefab and reached only through static members. On Awake the catalogue
 * is sorted by garage order and merged with a per-car state list kept in player prefs under one
 * key. After the merge, every CarGameSetting carries its saved current state and its position
 * index. The static lookups then filter that sorted array to find the next locked car to unlock,
 * the first or a random car, or a car by name. State changes are written to both the in-memory
 * setting and player prefs, while GetAllowedCarClasses and GetLevel turn an opponent level
 * fraction into car classes, tire friction and force curve values.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameSettings : MonoBehaviour {
	/// <summary>
	/// Path relative to a Resources folder, used by Resources.Load in the instance getter.
	/// </summary>
	private const string RESOURCE_NAME = "Game/GameSettings";
	/// <summary>
	/// Stays null until the first static member is read.
	/// </summary>
	protected static GameSettings _instance;

	[Serializable]
	public class CreditsForDistanceItem {
		public float distance;
		public int credits;
	}

	/// <summary>
	/// Input to GetLevel: level holds a saved fraction as text, and won sets the direction of the
	/// next step.
	/// </summary>
	[Serializable]
	public class GameLevel {
		public string level;
		public bool won;
	}

	public int _startingCredits;

    /// <summary>
    /// Filled in the inspector; Awake replaces it with a copy sorted by garageOrder, and every
    /// lookup below works on that sorted order.
    /// </summary>
    public CarGameSetting[] carSettings;

    [Header("Credits Settings")]
    [Space(5)]
    public int _creditsByEscaping;
	public int _creditsByCatching;
	public int _creditsByLose;
	public int _creditsByEach10Km;
	public int _creditsByCollectableItemGold;
	public int _creditsByCollectableItemSilver;
	public int _creditsByRewardedVideo;

	/// <summary>
	/// Each reward group has a start reward, an increment, a limit and an hours window. The
	/// initializers only apply where the serialized prefab gives no other value.
	/// </summary>
	public int _fbDailyShareStartReward = 5000;
	public int _fbDailyShareIncrement = 2000;
	public int _fbDailyShareLimit = 10;
	public int _fbDailyShareHours = 24;

	public int _fbDailyInviteStartReward = 4000;
	public int _fbDailyInviteIncrement = 1500;
	public int _fbDailyInviteLimit = 10;
	public int _fbDailyInviteHours = 24;

	public int _dailyRewardedVideoStartReward = 500;
	public int _dailyRewardedVideoIncrement = 100;
	public int _dailyRewardedVideoLimit = 10;
	public int _dailyRewardedVideoHours = 24;

    /// <summary>
    /// Single player-prefs key for the whole serialized PlayerPrefsGameSettings, shared by the
    /// merge and _SetCarGameState.
    /// </summary>
    protected const string playerPrefsGameSettingsKey = "gameSettings";
    /// <summary>
    /// Saved mirror of car states, loaded in MergeCarSettingsWithPlayerPrefs; _SetCarGameState
    /// expects it to be filled already.
    /// </summary>
    protected PlayerPrefsGameSettings gameSettings;

    /// <summary>
    /// Lazy creation: Awake on the new component sorts and merges the catalogue before the caller's
    /// lookup runs.
    /// </summary>
    protected static GameSettings instance {
        get {
            if (_instance == null)
            {
                GameSettings prefab = Resources.Load<GameSettings>(RESOURCE_NAME);
                if (prefab != null)
                {
                    _instance = GameObject.Instantiate(prefab);
                    GameObjectHelper.RemoveCloneInName(_instance);
                }
                else
                {
                    // With no prefab at the path, the component holds only field initializers, so
                    // the credit fields read zero and the reward groups keep their defaults.
                    GameObject go = new GameObject();
                    _instance = go.AddComponent<GameSettings>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Like each static property below, this forwards to instance, so reading any of them can
    /// trigger creation of the component.
    /// </summary>
    public static int startingCredits {
        get { return instance._startingCredits; }
    }

    public static int creditsByEscaping {
        get { return instance._creditsByEscaping; }
    }

    public static int creditsByCatching {
        get { return instance._creditsByCatching; }
    }

	public static int creditsByLose {
		get { return instance._creditsByLose; }
	}

	public static int creditsByEach10Km {
		get { return instance._creditsByEach10Km; }
	}

	public static int creditsByCollectableItemGold {
		get { return instance._creditsByCollectableItemGold; }
	}

	public static int creditsByCollectableItemSilver {
		get { return instance._creditsByCollectableItemSilver; }
	}

	public static int creditsByRewardedVideo {
		get { return instance._creditsByRewardedVideo; }
	}

	public static int fbDailyShareStartReward {
		get { return instance._fbDailyShareStartReward; }
	}

	public static int fbDailyShareIncrement {
		get { return instance._fbDailyShareIncrement; }
	}

	public static int fbDailyShareLimit {
		get { return instance._fbDailyShareLimit; }
	}

	public static int fbDailyShareHours {
		get { return instance._fbDailyShareHours; }
	}

	public static int fbDailyInviteStartReward {
		get { return instance._fbDailyInviteStartReward; }
	}

	public static int fbDailyInviteIncrement {
		get { return instance._fbDailyInviteIncrement; }
	}

	public static int fbDailyInviteLimit {
		get { return instance._fbDailyInviteLimit; }
	}

	public static int fbDailyInviteHours {
		get { return instance._fbDailyInviteHours; }
	}

	public static int dailyRewardedVideoStartReward {
		get { return instance._dailyRewardedVideoStartReward; }
	}

	public static int dailyRewardedVideoIncrement {
		get { return instance._dailyRewardedVideoIncrement; }
	}

	public static int dailyRewardedVideoLimit {
		get { return instance._dailyRewardedVideoLimit; }
	}

	public static int dailyRewardedVideoHours {
		get { return instance._dailyRewardedVideoHours; }
	}

	private void Awake()
	{
		// Don't destroy on load, we want to it to be persistent
		DontDestroyOnLoad(this);

		// Precondition: Awake throws before sorting or merging when the catalogue is empty.
		if(carSettings == null || carSettings.Length == 0) {
			throw new Exception("carSettings == null || carSettings.Length == 0");
		}

		// OrderBy is a stable sort, so cars with equal garageOrder keep their inspector order. For
		// example, garageOrder values 3, 1, 1 become 1, 1, 3 with the two 1s unchanged relative to
		// each other.
		carSettings = carSettings.OrderBy(c => c.garageOrder).ToArray();

		// Must follow the sort so the index given to each car matches its sorted position.
		MergeCarSettingsWithPlayerPrefs();
	}

    private void MergeCarSettingsWithPlayerPrefs() {
        bool save = false;
        // Falls back to an empty settings object when nothing is stored under the key.
        gameSettings = PlayerPrefsHelper.GetObject<PlayerPrefsGameSettings>(playerPrefsGameSettingsKey, new PlayerPrefsGameSettings());
        int index = 0;
        foreach (CarGameSetting carSetting in carSettings) {
            // Names match case-insensitively; if two stored entries share a name, the first one
            // wins.
            PlayerPrefsCarGameSetting playerPrefsCarGameSetting = gameSettings.carSettings.FirstOrDefault(ppcs => ppcs.name.Equals(carSetting.name, StringComparison.OrdinalIgnoreCase));
            // A car new to the catalogue starts at its defaultState. Cars already stored keep
            // their saved state even if defaultState later changes, and stored entries for cars no
            // longer listed stay untouched.
            if (playerPrefsCarGameSetting == null) {
                playerPrefsCarGameSetting = new PlayerPrefsCarGameSetting();
                playerPrefsCarGameSetting.name = carSetting.name;
                playerPrefsCarGameSetting.state = carSetting.defaultState;
                gameSettings.carSettings.Add(playerPrefsCarGameSetting);
                save = true;
            }
            carSetting.currentState = playerPrefsCarGameSetting.state;
            // Worked example: after sorting, the three cars get index 0, 1 and 2.
            carSetting.index = index;
            index++;
        }
        // Writes only when an entry was added, so an unchanged catalogue causes no write at
        // startup.
        if (save)
        {
            PlayerPrefsHelper.SetObject(playerPrefsGameSettingsKey, gameSettings);
        }
    }

    /// <summary>
    /// Returns the live sorted array itself, so changes to its elements are seen by every other
    /// lookup.
    /// </summary>
    public static CarGameSetting[] GetCarSettings() {
        return instance.carSettings;
    }

    /// <summary>
    /// Finds locked, selectable cars priced above playerCredits, in garage order, then skips skip
    /// matches. The civil and police flags choose the pool. For example, with 1000 credits and
    /// locked cars priced 500, 1500 and 3000, skip 0 gives 1500, skip 1 gives 3000 and skip 2 gives
    /// null.
    /// </summary>
    public static CarGameSetting GetNextLockCarSettings(bool civil, bool police, int playerCredits, int skip = 0, ForcedUnlockMode? forcedUnlockMode = null) {
        if (civil && police)
        {
            if (!forcedUnlockMode.HasValue)
            {
                return instance.carSettings.Where(cs => cs.credits > playerCredits && cs.selectable && cs.currentState == Car.GameState.Locked).Skip(skip).FirstOrDefault();
            }
            else
            {
                // The nullable compare matches only the given mode, so passing
                // ForcedUnlockMode.None keeps only None cars rather than disabling the filter.
                return instance.carSettings.Where(cs => cs.credits > playerCredits && cs.selectable && cs.currentState == Car.GameState.Locked && cs.forcedUnlockMode == forcedUnlockMode).Skip(skip).FirstOrDefault();
            }
        }
        else if (civil && !police)
        {
            if (!forcedUnlockMode.HasValue)
            {
                return instance.carSettings.Where(cs => cs.isPoliceCar == false && cs.selectable && cs.credits > playerCredits && cs.currentState == Car.GameState.Locked).Skip(skip).FirstOrDefault();
            }
            else
            {
                return instance.carSettings.Where(cs => cs.isPoliceCar == false && cs.selectable && cs.credits > playerCredits && cs.currentState == Car.GameState.Locked && cs.forcedUnlockMode == forcedUnlockMode).Skip(skip).FirstOrDefault();
            }
        }
        else if (!civil && police)
        {
            if (!forcedUnlockMode.HasValue)
            {
                return instance.carSettings.Where(cs => cs.isPoliceCar == true && cs.selectable && cs.credits > playerCredits && cs.currentState == Car.GameState.Locked).Skip(skip).FirstOrDefault();
            }
            else
            {
                return instance.carSettings.Where(cs => cs.isPoliceCar == true && cs.selectable && cs.credits > playerCredits && cs.currentState == Car.GameState.Locked && cs.forcedUnlockMode == forcedUnlockMode).Skip(skip).FirstOrDefault();
            }
        }

        // Reached only when both civil and police are false.
        return null;
    }

    public static CarGameSetting GetSelectedCarSetting()
    {
        // Returns null when the selected name matches no catalogue entry.
        return instance._GetCarSetting(PlayerPrefsObject.selectedCar());
    }

    public static Car GetSelectedCarPrefab() {
		return instance._GetSelectedCarPrefab(true, true);
    }

    public static Car GetSelectedCivilCarPrefab() {
        return instance._GetSelectedCarPrefab(true, false);
    }

    public static Car GetSelectedPoliceCarPrefab() {
        return instance._GetSelectedCarPrefab(false, true);
    }

    public static Car GetCarPrefab(string prefabName) {
        return instance._GetCarPrefab(prefabName);
    }

    public static void SetCarGameState(string carPrefabName, Car.GameState state) {
        instance._SetCarGameState(carPrefabName, state);
    }

    public static CarGameSetting GetCarSetting(string carPrefabName) {
        return instance._GetCarSetting(carPrefabName);
    }

    public static CarGameSetting UnlockCar(string carPrefabName) {
        instance._SetCarGameState(carPrefabName, Car.GameState.Unlocked);
        return instance._GetCarSetting(carPrefabName);
    }

    /// <summary>
    /// Returns null when both flags are false; otherwise it loads the prefab for the name stored
    /// for that mode.
    /// </summary>
    private Car _GetSelectedCarPrefab(bool civil, bool police) {
        Car carPrefab = null;
        if (!SystemHelper.IsNullOrEmpty(PlayerPrefsObject.selectedCar())) {
            if (civil && police) {
                carPrefab = _GetCarPrefab(PlayerPrefsObject.selectedCar());
            }
            else if (civil && !police) {
                carPrefab = _GetCarPrefab(PlayerPrefsObject.selectedCivilCar());
            }
            else if (!civil && police) {
                carPrefab = _GetCarPrefab(PlayerPrefsObject.selectedPoliceCar());
            }
        }
        return carPrefab;
    }

    private Car _GetCarPrefab(string prefabName) {
        // Resources.Load yields null when no Car asset exists at the derived path.
        return Resources.Load<Car>(GetCarResourcePath(prefabName));
    }

    private void _SetCarGameState(string carPrefabName, Car.GameState state) {
        // First throws when the name is not in the catalogue. After the merge, every catalogue car
        // has a saved entry, so the second First finds one.
        CarGameSetting carSetting = carSettings.First(cs => cs.name.Equals(carPrefabName, StringComparison.OrdinalIgnoreCase));
        PlayerPrefsCarGameSetting ppCs = gameSettings.carSettings.First(ppcs => ppcs.name.Equals(carSetting.name, StringComparison.OrdinalIgnoreCase));
        ppCs.state = state;
        // Persists before the in-memory state changes, so a failed write leaves currentState as it
        // was.
        PlayerPrefsHelper.SetObject(playerPrefsGameSettingsKey, gameSettings);
        carSetting.currentState = state;
    }

    private CarGameSetting _GetCarSetting(string carPrefabName) {
        // Null for an unknown name, unlike _SetCarGameState, which throws.
        return carSettings.FirstOrDefault(cs => cs.name.Equals(carPrefabName, StringComparison.OrdinalIgnoreCase));
    }

    private CarGameSetting[] _GetUnlockedCarSettings() {
        return carSettings.Where(cs => cs.currentState == Car.GameState.Unlocked).ToArray();
    }

    /// <summary>
    /// For example, carName "X" gives "Game/Cars/X".
    /// </summary>
    public static string GetCarResourcePath(string carName) {
		return string.Format("Game/Cars/{0}", carName);
    }

    /// <summary>
    /// Only checks that a name is stored, not that it resolves to a catalogue entry or prefab.
    /// </summary>
    public static bool HasCar() {
        return !SystemHelper.IsNullOrEmpty(PlayerPrefsObject.selectedCar());
    }

    public static bool HasCivilCar() {
        return !SystemHelper.IsNullOrEmpty(PlayerPrefsObject.selectedCivilCar());
    }

    public static bool HasPoliceCar() {
        return !SystemHelper.IsNullOrEmpty(PlayerPrefsObject.selectedPoliceCar());
    }

    /// <summary>
    /// First throws when nothing matches, so these three methods expect at least one car of the
    /// requested kind.
    /// </summary>
    public static CarGameSetting GetFirstCarSetting(bool onlySelectables = true) {
        if (onlySelectables) {
            return instance.carSettings.First(cs => cs.selectable);
        }
        else {
            return instance.carSettings.First();
        }
    }

    public static CarGameSetting GetFirstCivilCarSetting(bool onlySelectables = true) {
        if (onlySelectables) {
            return instance.carSettings.First(cs => cs.isPoliceCar == false && cs.selectable);
        }
        else {
            return instance.carSettings.First(cs => cs.isPoliceCar == false);
        }
    }

    public static CarGameSetting GetFirstPoliceCarSetting(bool onlySelectables = true) {
        if (onlySelectables) {
            return instance.carSettings.First(cs => cs.isPoliceCar && cs.selectable);
        }
        else {
            return instance.carSettings.First(cs => cs.isPoliceCar);
        }
    }

    public static CarGameSetting GetRandomCarSetting(bool onlySelectables = true) {
        if (onlySelectables) {
            // Draws only among selectable cars, so an empty filter leaves an empty array to index.
            CarGameSetting[] availableCarSettings = instance.carSettings.Where(cs => cs.selectable).ToArray();
            return availableCarSettings[RandomHelper.Range(0, availableCarSettings.Length)];
        }
        else {
            return instance.carSettings[RandomHelper.Range(0, instance.carSettings.Length)];
        }
    }

    /// <summary>
    /// Thresholds are strict, and class C needs a higher level (above 0.75 rather than 0.5) for the
    /// default(Car.CarClass) bucket. For example, class B at 0.4 allows B and A, and at exactly 0.3
    /// allows C and B. Any other class returns just itself.
    /// </summary>
    public static Car.CarClass[] GetAllowedCarClasses(Car.CarClass defaultCarClass, float opponentLevel) {
        Car.CarClass[] allowedCarClasses;
        switch (defaultCarClass) {
            case Car.CarClass.A:
                if (opponentLevel > 0.5f) {
                    allowedCarClasses = new Car.CarClass[] { default(Car.CarClass) };
                }
                else if (opponentLevel > 0.3f) {
                    allowedCarClasses = new Car.CarClass[] { Car.CarClass.B, Car.CarClass.A };
                }
                else if (opponentLevel > 0.15f) {
                    allowedCarClasses = new Car.CarClass[] { Car.CarClass.B };
                }
                else {
                    allowedCarClasses = new Car.CarClass[] { Car.CarClass.C };
                }
                break;
            case Car.CarClass.B:
                if (opponentLevel > 0.5f) {
                    allowedCarClasses = new Car.CarClass[] { default(Car.CarClass) };
                }
                else if (opponentLevel > 0.3f) {
                    allowedCarClasses = new Car.CarClass[] { Car.CarClass.B, Car.CarClass.A };
                }
                else if (opponentLevel > 0.15f) {
                    allowedCarClasses = new Car.CarClass[] { Car.CarClass.C, Car.CarClass.B };
                }
                else {
                    allowedCarClasses = new Car.CarClass[] { Car.CarClass.C };
                }
                break;
            case Car.CarClass.C:
                if (opponentLevel > 0.75f) {
                    allowedCarClasses = new Car.CarClass[] { default(Car.CarClass) };
                }
                else if (opponentLevel > 0.5f) {
                    allowedCarClasses = new Car.CarClass[] { Car.CarClass.B, Car.CarClass.A };
                }
                else if (opponentLevel > 0.3f) {
                    allowedCarClasses = new Car.CarClass[] { Car.CarClass.B };
                }
                else if (opponentLevel > 0.15f) {
                    allowedCarClasses = new Car.CarClass[] { Car.CarClass.C, Car.CarClass.B };
                }
                else {
                    allowedCarClasses = new Car.CarClass[] { Car.CarClass.C };
                }
                break;
            default:
                allowedCarClasses = new Car.CarClass[] { defaultCarClass };
                break;
        }
        return allowedCarClasses;
    }

    /// <summary>
    /// Tag read by the optional filter in GetNextLockCarSettings.
    /// </summary>
    public enum ForcedUnlockMode {
        None,
        ShareLink,
        RewardedVideo
    }

    /// <summary>
    /// Inspector data plus two runtime properties. Unity does not serialize auto-properties, so
    /// currentState and index come only from the merge and from _SetCarGameState.
    /// </summary>
    [Serializable]
    public class CarGameSetting {
		public string name;
		public int garageOrder;
		public Car.GameState defaultState;
		public int credits;
        public Car.CarClass carClass = Car.CarClass.C;
        public bool selectable = true;

        public bool isPoliceCar;
        public ForcedUnlockMode forcedUnlockMode;

        public Car.GameState currentState { get; set; }
        public int index { get; set; }
    }

    /// <summary>
    /// Shape saved under playerPrefsGameSettingsKey: a list of name and state pairs, one per
    /// catalogue car seen so far.
    /// </summary>
    [Serializable]
    protected class PlayerPrefsGameSettings {
        public List<PlayerPrefsCarGameSetting> carSettings = new List<PlayerPrefsCarGameSetting>();
    }

    [Serializable]
    protected class PlayerPrefsCarGameSetting {
        public string name;
        public Car.GameState state;
    }

    /// <summary>
    /// The step is one over levels. With no saved level, the start is startingLevel times the step;
    /// for example, levels 10 and startingLevel 3 give 0.3.
    /// </summary>
    public static void GetLevel(GameLevel gameLevel, int levels, int startingLevel, float minTireFriction, float maxTireFriction, float minForceCurveShape, float maxForceCurveShape, out float level, out float tireFriction, out float forceCurveShape) {
        float levelPercentage = 1f / levels;

        if (gameLevel != null && !SystemHelper.IsNullOrEmpty(gameLevel.level))
        {
            // The saved level string is parsed as a fraction in 0..1 and moved one step of
            // 1/levels: down after a loss, up after a win. For example, levels = 10, saved "0.40"
            // and won gives 0.50. It was written in the culture of its day, so "0,40" reads the same.
            level = float.Parse(gameLevel.level.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture) + (!gameLevel.won ? -levelPercentage : levelPercentage);
        }
        else
        {
            level = startingLevel * levelPercentage;
        }

        // Keeps a step from leaving 0..1. For example, saved "0.95", won, with levels 10 gives
        // 1.05, which is clamped to 1.
        level = Mathf.Clamp01(level);
        // Linear blend of the two limits. For example, min 1, max 2 and level 0.3 give 1.3
        // friction.
        tireFriction = Mathf.Lerp(minTireFriction, maxTireFriction, level);
        forceCurveShape = Mathf.Lerp(minForceCurveShape, maxForceCurveShape, level);

        Debugger.Log("level {0:0.00}, tireFriction {1:0.00}, forceCurveShape {2:0.00}", new object[] { level, tireFriction, forceCurveShape });
    }
}
