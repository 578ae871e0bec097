/*
 * On each enable, syncs the child language toggles with the current language: each SetLanguage
 * child's Toggle gets Activate(false) and is switched on only when its _Language equals
 * LocalizationManager.CurrentLanguage.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class LanguageSelector : MonoBehaviour
{
		protected SetLanguage[] languages;
		private Toggle toggle;

		protected virtual void OnEnable ()
		{
				languages = GetComponentsInChildren<SetLanguage> ();
				if (languages.Length > 0) {
						foreach (SetLanguage language in languages) {
								toggle = language.GetComponent<Toggle> ();
								toggle.Activate (false);

								toggle.isOn = language._Language == LocalizationManager.CurrentLanguage;
						}
				}
		}
}
