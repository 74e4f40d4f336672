/*
 * Slides the deck builder filter panel in and out with a two-state animator, where state 1 counts
 * as shown. The panel opens and closes from its toggle button, closes on any left click outside
 * the button and panel, and stays put when the game config blocks its movement. Update lights a
 * notification while the panel is hidden and a search or mana filter is active.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.PremadeAnimations;
using Assets.Scripts.UI.Core.UiInfluence;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public class FilterPanel : MonoBehaviour
  {
    [SerializeField]
    private GameObject _filterPanel;
    [SerializeField]
    private Toggle _filterButton;
    [SerializeField]
    private GameObject _filterNotification;
    [SerializeField]
    private float _transitionDuration = 0.5f;
    [SerializeField]
    private Vector2 _relativePos;
    private TheAnimator _animator;
    private IUserActionsBinder _userActionsBinder;
    private ManaCostFilter _manaCostFilter;
    private SearchStringFilter _searchStringFilter;

    public bool IsShown
    {
      get
      {
        return _animator.CurrentState == 1;
      }
    }

    /// <summary>
    /// State 0 is built with the _relativePos offset and state 1 with zero offsets, both on the
    /// same panel RectTransform. Init ends by calling Update, so the notification is correct right
    /// away.
    /// </summary>
    public void Init(IUserActionsBinder userActionsBinder, ManaCostFilter manaCostFilter, SearchStringFilter searchStringFilter)
    {
      _manaCostFilter = manaCostFilter;
      _searchStringFilter = searchStringFilter;
      _animator = new TheAnimator(new List<IAnimatorStateUnit>
      {
        new TransformAnimatorStateUnit(new RectTransformUnit(_filterPanel.GetComponent<RectTransform>()), new Vector2(0.0f, 0.0f), _relativePos, true),
        new TransformAnimatorStateUnit(new RectTransformUnit(_filterPanel.GetComponent<RectTransform>()), new Vector2(0.0f, 0.0f), new Vector2(0.0f, 0.0f), true)
      });
      _userActionsBinder = userActionsBinder;
      // Starts with the toggle off so that it matches the panel's hidden state.
      _filterButton.isOn = false;
      // Pressing the toggle passes its new on/off value to SwitchState.
      _userActionsBinder.OverrideUiInfluenceListener(new TogglePressedUiInfluence(_filterButton), SwitchState);
      _userActionsBinder.AddMouseListener(MouseButtonTypes.Left, ActionTypes.Down, OnMouseButtonDown);
      Update();
    }

    private void OnDestroy()
    {
      _userActionsBinder.RemoveMouseListener(MouseButtonTypes.Left, ActionTypes.Down, OnMouseButtonDown);
    }

    private void OnMouseButtonDown(Vector2 mousePosition)
    {
      // Returns if any UI object under the pointer is in the hierarchy of the filter button or the
      // panel. Only a click wholly outside both of them closes the panel.
      if (!RaycastUtils.GetRaycastedCanvasObjects(mousePosition).All(go => !(go == _filterButton || go.transform.IsChildOf(_filterButton.transform) || go == _filterPanel || go.transform.IsChildOf(_filterPanel.transform))))
        return;
      // Turns the toggle off too, so the next press opens the panel again.
      _filterButton.isOn = false;
      SwitchState(false);
    }

    public void HidePanel()
    {
      _filterButton.isOn = false;
      SwitchState(false);
    }

    private void SwitchState(bool state)
    {
      // When the config flag is set, the panel does not move in either direction, even though the
      // toggle has already changed.
      if (SimpleSingleton<GameConfig>.Instance.BlockDeckBuilderFiltersPanelMovement)
        return;
      // Opening eases out with a sine curve; closing is linear.
      if (state)
        _animator.TransiteToNextState(1, _transitionDuration, Holoville.HOTween.EaseType.EaseOutSine);
      else
        _animator.TransiteToNextState(0, _transitionDuration, Holoville.HOTween.EaseType.Linear);
    }

    public void Update()
    {
      // The hint shows only while the panel is hidden (state 0) and the search text is non-empty
      // or a mana cost other than -1 is chosen, so the user sees that filters they can't see are
      // in effect.
      _filterNotification.gameObject.SetActive(_animator.CurrentState == 0 && (!string.IsNullOrEmpty(_searchStringFilter.Value) || _manaCostFilter.Value != -1));
    }
  }
}
