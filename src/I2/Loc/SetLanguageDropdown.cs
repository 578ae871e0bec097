/*
 * On enable, lists every language in a sibling Dropdown and selects the current one; it then sets
 * the language from the option text the user picks.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace I2.Loc
{
	[AddComponentMenu("I2/Localization/SetLanguage Dropdown")]
	public class SetLanguageDropdown : MonoBehaviour
	{
		void OnEnable ()
		{
			Dropdown dropdown = GetComponent<Dropdown> ();
			if (dropdown == null)
				return;

			// Get Current Language
			string CurrLanguage = LocalizationManager.CurrentLanguage;
			if (LocalizationManager.Sources.Count == 0) 
				LocalizationManager.UpdateSources ();


			List<string> AllLanguages = LocalizationManager.GetAllLanguages();

			dropdown.ClearOptions ();
			dropdown.AddOptions (AllLanguages);
			// IndexOf gives -1 when the current language is not in the list.
			dropdown.value = AllLanguages.IndexOf (CurrLanguage);
			
			// Removing before adding keeps a single listener across repeated enables.
			dropdown.onValueChanged.RemoveListener (OnValueChanged);
			dropdown.onValueChanged.AddListener (OnValueChanged);
		}

		void OnValueChanged( int index )
		{
			Dropdown dropdown = GetComponent<Dropdown> ();
			// A negative index becomes 0, the first language listed.
			if (index < 0) 
			{
				index = 0;
				dropdown.value = index;
			}

			LocalizationManager.CurrentLanguage = dropdown.options[index].text;
		}
	}
}
