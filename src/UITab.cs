using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tab of the Help screen: a toggle that, when switched on, switches off the other tabs under the
/// same parent, so one tab is on at a time.
/// </summary>
public class UITab : Toggle
{
    void Awake()
    {
        onValueChanged.AddListener(TabValueChanged);
    }

    private void TabValueChanged(bool on)
    {
        if (!on) return;

        Transform parent = transform.parent;
        if (parent == null) return;

        for (int i = 0; i < parent.childCount; i++)
        {
            UITab other = parent.GetChild(i).GetComponent<UITab>();
            if (other != null && other != this)
            {
                // Switching it off raises its own event, which does nothing for an off tab.
                other.isOn = false;
            }
        }
    }
}
