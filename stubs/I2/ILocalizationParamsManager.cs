// Stand-in for the I2 localization package's ILocalizationParamsManager: gives values for {[NAME]} parameters.
namespace I2.Loc
{
	public interface ILocalizationParamsManager
	{
		string GetParameterValue(string Param);
	}
}
