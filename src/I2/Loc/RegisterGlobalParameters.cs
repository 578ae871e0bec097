/*
 * Adds itself to LocalizationManager's global parameter managers while enabled; GetParameterValue
 * is virtual and here always returns null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace I2.Loc
{
	public class RegisterGlobalParameters : MonoBehaviour, ILocalizationParamsManager {
		public virtual void OnEnable() 
		{
			// Relocalizes everything only when newly added; disabling removes it without
			// relocalizing.
			if (!LocalizationManager.ParamManagers.Contains(this))
			{
				LocalizationManager.ParamManagers.Add(this);
				LocalizationManager.LocalizeAll(true);
			}
		}
		
		public virtual void OnDisable() 
		{
			LocalizationManager.ParamManagers.Remove(this);
		}
		
		public virtual string GetParameterValue( string ParamName )
		{
			return null;
		}
	}
}
