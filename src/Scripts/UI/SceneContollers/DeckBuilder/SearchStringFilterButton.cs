/*
 * Binds an InputField to a SearchStringFilter in both directions: typing sets the filter value,
 * and filter changes made elsewhere are written back into the field.
 */
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.UiInfluence;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public class SearchStringFilterButton : MonoBehaviour
  {
    private InputField _inputField;
    private SearchStringFilter _filter;

    private void OnFilterChanged()
    {
      // Shows changes made elsewhere, such as ClearFilters emptying the search.
      _inputField.text = _filter.Value;
    }

    public void Init(UserActionsBinder userActionBinder, SearchStringFilter filter)
    {
      _inputField = GetComponent<InputField>();
      _filter = filter;
      _filter.Changed += OnFilterChanged;
      userActionBinder.OverrideUiInfluenceListener(new TextChangedUiInfluence(_inputField), ApplyFilter);
    }

    private void OnDestroy()
    {
      _filter.Changed -= OnFilterChanged;
    }

    private void ApplyFilter(string value)
    {
      // The container ignores a value equal to the current one, so writing the text back into the
      // field does not start another round of updates.
      _filter.Value = value;
    }
  }
}
