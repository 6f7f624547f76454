using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Toggle group whose toggles register at run time. Switching one on switches the others off
/// without notifying their listeners, so only the chosen toggle's handlers run.
/// </summary>
public class FENVOZOToggleGroup : MonoBehaviour
{
    private List<Toggle> _toggles = new List<Toggle>();

    public void AddToggle(Toggle toggle)
    {
        _toggles.Add(toggle);
        toggle.onValueChanged.AddListener(isOn =>
        {
            if (!isOn)
                return;

            foreach (Toggle other in _toggles)
            {
                if (other == toggle || !other.isOn)
                    continue;

                // Its listeners are set aside while it switches off.
                Toggle.ToggleEvent listeners = other.onValueChanged;
                other.onValueChanged = new Toggle.ToggleEvent();
                other.isOn = false;
                other.onValueChanged = listeners;
            }
        });
    }
}
