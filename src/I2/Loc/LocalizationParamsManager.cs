/*
 * Stores name/value pairs on a GameObject and answers parameter lookups from them; setting a value
 * can re-run the Localize component beside it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace I2.Loc
{
	public class LocalizationParamsManager : MonoBehaviour, ILocalizationParamsManager
	{
		[Serializable]
		public struct ParamValue{
			public string Name;
			public string Value;
		}
		[SerializeField]
		public List<ParamValue> _Params = new List<ParamValue>();

		public string GetParameterValue( string ParamName )
		{
			// Returns the first pair with a matching name, or null when none matches or the list
			// is null.
			if (_Params!=null)
			{
				for (int i=0, imax=_Params.Count; i<imax; ++i)
				{
					ParamValue P = _Params[i];
					if (P.Name == ParamName)
						return _Params[i].Value;
				}
			}
			return null;
		}

		public void SetParameterValue( string ParamName, string ParamValue, bool localize = true)
		{
			bool found = false;
			for (int i=0, imax=_Params.Count; i<imax; ++i)
			{
				if (_Params[i].Name == ParamName)
				{
					ParamValue P = _Params[i];	// Structs are value type, so this version is stored
					P.Value = ParamValue;
					_Params[i] = P;
					found = true;
					break;
				}
			}
			// Unknown names are appended, so through this method each name is present only once.
			if (!found)
			{
				_Params.Add(new ParamValue() { Name = ParamName, Value = ParamValue });
			}
			if (localize)
				OnLocalize();
		}

		public void OnLocalize()
		{
			// Does nothing when no Localize component is on the same GameObject.
			var localizeComp = GetComponent<Localize>();
			if (localizeComp!=null)
				localizeComp.OnLocalize(true);
		}
	}
}
