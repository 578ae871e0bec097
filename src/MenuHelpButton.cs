/*
 * Turns the attached Button into a toggle for every MenuTooltip found at Start, fading visible
 * ones out and fading hidden ones in for showDuration seconds.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (Button))]
public class MenuHelpButton : MonoBehaviour
{
	Button button;
	MenuTooltip[] tooltips;

	public float showDuration = 5;

	void Start()
	{
		button = GetComponent<Button>();
		// The list is captured once, and FindObjectsOfType returns only active objects, so
		// tooltips inactive or created after Start are never toggled.
		tooltips = FindObjectsOfType<MenuTooltip>();
		
		button.onClick.AddListener(OnClick);
	}

	public void OnClick()
	{
        for (int i = 0; i < tooltips.Length; i++)
        {
        	// checks if the tooltip is in an inactive gameobject.
        	// if so, skip the tooltip
        	if (tooltips[i].transform.parent != null && 
        	!tooltips[i].transform.parent.gameObject.activeSelf)
        	{
        		continue;
        	}
        	
            if (tooltips[i].isActiveAndEnabled)
			{
				tooltips[i].Hide();
			}
            else
            {
                tooltips[i].FadeIn(showDuration);
            }
        }
	}
}
