/*
 * Links a toggle to one cost value of a shared ManaCostFilter. Pressing the toggle selects that
 * cost, and every filter change re-syncs all such toggles so only the matching one is on.
 */
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.UiInfluence;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public class ManaFilterButton : MonoBehaviour
  {
    public int ManaFilterValue;
    private Toggle _toggle;
    private ManaCostFilter _filter;

    private void OnFilterChanged()
    {
      _toggle.isOn = _filter.Value == ManaFilterValue;
    }

    public void SetActive()
    {
      _filter.Value = ManaFilterValue;
    }

    public void Init(UserActionsBinder userActionBinder, ManaCostFilter filter)
    {
      _toggle = GetComponent<Toggle>();
      _filter = filter;
      _filter.Changed += OnFilterChanged;
      userActionBinder.OverrideUiInfluenceListener(new TogglePressedUiInfluence(_toggle), ApplyFilter);
    }

    private void OnDestroy()
    {
      _filter.Changed -= OnFilterChanged;
    }

    private void ApplyFilter(bool unused)
    {
      // Switching a toggle off does not clear the filter; the sync then turns it back on if its
      // value is still selected.
      if (_toggle.isOn)
        _filter.Value = ManaFilterValue;
      OnFilterChanged();
    }
  }
}
