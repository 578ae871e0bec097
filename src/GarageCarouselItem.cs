/*
 * One carousel tile: a button with a selection marker and status badges. Garage positions it,
 * listens to onClick, and drives selected and SetIndicators; the selection is simply whether the
 * marker is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Button))]
public class GarageCarouselItem : MonoBehaviour 
{
	public Image selectedMarker;
	public Image locked;
	public Image canUnlock;
	public Image reward;
	public Image share;
	public Image selectable;

	/// <summary>
	/// Read from the Button's rect on every access, not cached.
	/// </summary>
	public float width { get { return GetComponent<Button>().rectTransform().rect.width; } }

	public int index { get; set; }
	public float position { get; set; }
	public float normalizedPosition { get; set; }
	Button btn;

	/// <summary>
	/// Uses isActiveAndEnabled, so it also reads false while the tile itself is inactive.
	/// </summary>
	public bool selected
	{
		get { return selectedMarker.isActiveAndEnabled; }
		set { GameObjectHelper.Activate(selectedMarker, value); }
	}

	/// <summary>
	/// btn is set in Awake; Garage activates each clone before adding its listener, so Awake has
	/// run by then.
	/// </summary>
	public Button.ButtonClickedEvent onClick { get { return btn.onClick; } }

	void Awake()
	{
		btn = GetComponent<Button>();
		GameObjectHelper.Activate(selectedMarker, false);
	}

	/// <summary>
	/// Hides every badge first. Unlocked shows only the selectable badge. Otherwise Locked adds the
	/// lock, plus at most one of reward, share or canUnlock, in that priority; e.g. an affordable
	/// locked video-gift car shows lock and reward.
	/// </summary>
	public void SetIndicators(Car.GameState state, bool canUnlock, bool isVideoGift, bool isShareGift)
	{
		GameObjectHelper.Activate(locked, false);
		GameObjectHelper.Activate(this.canUnlock, false);
		GameObjectHelper.Activate(reward, false);
		GameObjectHelper.Activate(share, false);
		GameObjectHelper.Activate(selectable, false);

		if (state == Car.GameState.Unlocked)
		{
			GameObjectHelper.Activate(selectable, true);
		}
		else
		{
			if (state == Car.GameState.Locked)
			{
				GameObjectHelper.Activate(locked, true);
			}

			if (isVideoGift)
			{
				GameObjectHelper.Activate(reward, true);
			}
			else if (isShareGift)
			{
				GameObjectHelper.Activate(share, true);
			}
			else if (canUnlock)
			{
				GameObjectHelper.Activate(this.canUnlock, true);
			}
		}
	}
}
