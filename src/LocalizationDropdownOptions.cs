/*
 * Keeps a Dropdown's option labels translated. Enabling subscribes the refresh method to
 * LocalizationManager.OnLocalizeEvent and runs it once, and disabling unsubscribes it. The first
 * full run records the dropdown's authored option texts as term keys. Every run then rebuilds the
 * options from translations of those keys and keeps the selected index where it can.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using I2.Loc;

[RequireComponent(typeof(Dropdown))]
public class LocalizationDropdownOptions : MonoBehaviour
{
		public Localize.TermModification modifier;
		protected Dropdown dropdown;
		protected List<string> optionKeys;
	
		protected virtual void OnEnable()
		{
				LocalizationManager.OnLocalizeEvent += LocalizationDropdownOptions_OnModifyLocalization;
				LocalizationDropdownOptions_OnModifyLocalization();
		}
	
		protected virtual void OnDisable()
		{
				LocalizationManager.OnLocalizeEvent -= LocalizationDropdownOptions_OnModifyLocalization;
		}
	
		public virtual void LocalizationDropdownOptions_OnModifyLocalization()
		{
				// Returning here also skips recording the keys, so they are captured on the first
				// run that gets past this check.
				if (string.IsNullOrEmpty(Localize.MainTranslation)) {
						return;
				}

				if (dropdown == null) {
						dropdown = GetComponent<Dropdown>();

						// Keys are read only once, so later runs translate the original terms
						// rather than labels that are already translated.
						optionKeys = new List<string>();
						foreach(Dropdown.OptionData option in dropdown.options) {
								optionKeys.Add(option.text);
						}
				}

				string translation;
				// The index is read before ClearOptions empties the list.
				int currValIndex = dropdown.value;

				dropdown.ClearOptions();
				foreach (string val in optionKeys) {
						translation = LocalizationHelper.GetTermTranslation(val, modifier);

						dropdown.options.Add(new Dropdown.OptionData(translation));
				}

				dropdown.RefreshShownValue();

				if (currValIndex < dropdown.options.Count) {
						dropdown.value = currValIndex;
				}
				else {
						// If the rebuilt list is shorter than the old index (for example 2 options
						// with index 3), the selection falls back to -1.
						dropdown.value = -1;
				}
		}
}
