/*
 * Fills a sibling Dropdown with translations of _Terms, keeping option order equal to term order.
 * It rebuilds the list on enable, on Start and whenever LocalizationManager raises its localize
 * event.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace I2.Loc 
{
	[AddComponentMenu("I2/Localization/Localize Dropdown")]
	public class LocalizeDropdown : MonoBehaviour
	{
		public List<string> _Terms = new List<string>();

		public void Start()
		{
			LocalizationManager.OnLocalizeEvent += OnLocalize;

			OnLocalize();
		}

		public void OnDestroy()
		{
			LocalizationManager.OnLocalizeEvent -= OnLocalize;
		}

		void OnEnable () {
			OnLocalize();
		}

		public void OnLocalize()
		{
			// Skips the rebuild while hidden or before any language is set; OnEnable repeats it
			// once the object is shown.
			if (!this.enabled || gameObject == null || !gameObject.activeInHierarchy)
				return;
			if (string.IsNullOrEmpty(LocalizationManager.CurrentLanguage))
				return;

			UpdateLocalization ();
		}

		public void UpdateLocalization()
		{
			Dropdown dropdown = GetComponent<Dropdown>();
			if (dropdown==null)
				return;
			
			dropdown.options.Clear();

			foreach( var s in _Terms )
			{
				string translated = LocalizationManager.GetTermTranslation(s);
				dropdown.options.Add( new Dropdown.OptionData(translated));
			}

			dropdown.RefreshShownValue();
		}
	}
}
