/*
 * Writes a fixed integer into its Text once at Start, using the chosen format string and the app's
 * culture.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FormatNumber : MonoBehaviour
{
    public int number;
    public string format = "N0";
    Text text;

    void Start()
    {
        text = GetComponent<Text>();
        text.text = number.ToString(format, LocalizationHelper.cultureInfo);
    }
}
