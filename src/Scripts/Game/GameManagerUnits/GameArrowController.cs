/*
 * Draws and drives the targeting arrow each frame, for the local player's selected unit and for
 * enemy actions replayed from events. UpdateEnemyActions raycasts under the mouse, checks the
 * hovered unit against the battlecry target list or the "variants" request, sends a target event
 * once per newly hovered unit, and tells the AimController whether the target is valid or lethal.
 * UpdateArrow then runs the arrow from the selected unit to the mouse. When no unit is selected
 * and an enemy action is active, it runs the arrow from _enemySelectedUnit to targetPosition,
 * which the OnEnemy methods tween. _previousSelectedCardId deduplicates sent events; UnselectEvent
 * and the enemy reset paths clear it.
 */
using Assets.Scripts.Log;
using Holoville.HOTween;
using UnityEngine;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.PromoActions;
using Assets.Scripts.Game.Tutorial;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Game.GameManagerUnits
{
    public class GameArrowController : MonoBehaviour, IGameManagerUnit
    {
        public GameManager GameManager { get; private set; }

        private GameObject _arrow;
        /// <summary>
        /// Set true when an enemy target event arrives, and cleared on enemy activation or reset.
        /// The enemy arrow shows only while it is true and no local unit is selected.
        /// </summary>
        private bool isEnemyTargetActive;
        private BaseGameUnit _enemySelectedUnit;
        /// <summary>
        /// The id of the last unit a target event was sent for. A repeated hover of the same unit
        /// sends nothing until this is cleared.
        /// </summary>
        private string _previousSelectedCardId;

        /// <summary>
        /// The end point of the enemy arrow. HOTween tweens it by the name string "targetPosition",
        /// so renaming the field silently stops that tween.
        /// </summary>
        public Vector3 targetPosition;

        public IGameManagerUnit Init( GameManager manager )
        {
            GameManager = manager;
            _arrow = GameManager.BoardGameObject.Arrow.gameObject;

            // Clearing the last id on unselect means the next hover after a reselection sends its
            // event again, even over the same unit.
            manager.UnselectEvent += UnselectEvent;
            return this;
        }

        public void UpdateUnit()
        {
            // The aim state is set before the arrow is repositioned in the same frame. UpdateArrow
            // is also called inside UpdateEnemyActions when the arrow is first shown.
            UpdateEnemyActions();
            UpdateArrow();
        }

        private void UpdateEnemyActions()
        {
            bool isAvailable = false, isDead = false, isSuicide = false;

            var mouseWorldCoord = tk2dCamera.CameraForLayer(0).GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
            Ray ray = tk2dCamera.CameraForLayer(0).GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            RaycastHit hitInfo;
            BaseGameUnit card = null;

            // Layer mask 1 hits only layer 0, up to 2000 units along the ray. With no hit, card
            // stays null and the aim is deactivated below.
            if (Physics.Raycast(ray, out hitInfo, 2000.0f, 1))
            {
                card = hitInfo.collider.gameObject.GetComponent<BaseGameUnit>();

                if (card != null && GameManager.SelectedUnit != null)
                {
                    // A non-null battlecry target list takes precedence over the variants lookup:
                    // only ids in it count. In this path isDead and isSuicide stay false.
                    if (GameManager.BattlecryTargetList != null)
                    {
                        for (int i = 0; i < GameManager.BattlecryTargetList.Count; i++)
                        {
                            if (GameManager.BattlecryTargetList[i] == card.Id)
                            {
                                isAvailable = true;
                                if (_previousSelectedCardId != card.Id)
                                {
                                    _previousSelectedCardId = card.Id;

                                    // The presence of a GameAbility component decides whether the
                                    // server gets a unit-target event or a tactic-target event.
                                    if (GameManager.SelectedUnit.GetComponent<GameAbility>() != null)
                                        GameManager.ConnectionHandler.SentEnemyUnitTargetEvent(GameManager.SelectedUnit.Id, card.Id);
                                    else
                                        GameManager.ConnectionHandler.SentEnemyTacticTargetEvent(GameManager.SelectedUnit.Id, card.Id);
                                }
                                break;
                            }
                        }
                    }
                    else if (GameManager.SelectedUnit != null)
                    {
                        var variants = (Variants) SimpleSingleton<GlobalManager>.Instance.Requests["variants"];
                        AvailableAction action = variants.GetAction(GameManager.SelectedUnit.Id, card.Id);

                        if (GameManager.SelectedUnit.UnitBoardIndex == -2)
                        {
                            List<string> hands = GameManager.SelectedUnit.transform.GetComponent<GameAbility>().Skill.TargetsList;
                            foreach (var t in hands)
                            {
                                if (t == card.Id)
                                {
                                    action = new AvailableAction(GameManager.SelectedUnit.Id, card.Id);
                                }
                            }
                        }

                        // In simulator mode, every hovered unit is treated as available. When
                        // variants had no action, the dead and suicide flags default to false.
                        if (action != null || GameManager.IsSimulator)
                        {
                            isAvailable = true;
                            isDead = action != null ? action.Dead : false;
                            isSuicide = action != null ? action.DeadInitiator : false;
                            if (_previousSelectedCardId != card.Id)
                            {
                                _previousSelectedCardId = card.Id;

                                GameManager.ConnectionHandler.SentEnemyUnitTargetEvent(GameManager.SelectedUnit.Id, card.Id);
                            }

                            // On the first frame after a selection, the arrow is activated and
                            // positioned. Its target is then snapped onto its root, and the
                            // look-at is recomputed immediately rather than on its own next
                            // Update.
                            if (!_arrow.gameObject.activeSelf)
                            {
                                UpdateArrow();
                                ArrowController tArrow = _arrow.GetComponent<ArrowController>();
                                tArrow.ArrowTarget.transform.position = tArrow.ArrowRoot.transform.position;
                                _arrow.GetComponentInChildren<trgt_LookAt>().Update();
                            }
                        }
                    }
                }
            }

            // This runs every frame, including when nothing was hit. It passes the hovered object,
            // or null, plus the validity, kill and self-kill flags.
            _arrow.GetComponent<ArrowController>().ArrowTarget.GetComponent<AimController>().Activate(isAvailable, card == null ? null : card.gameObject, isDead, isSuicide);
        }

        private void UpdateArrow()
        {
            if (GameManager.SelectedUnit != null)
            {
                _arrow.gameObject.SetActive(true);

                // The root sits 10 units toward negative z from the selected unit, and the target
                // reuses that z, so both ends share one depth.
                _arrow.GetComponent<ArrowController>().ArrowRoot.transform.position = GameManager.SelectedUnit.transform.position + new Vector3(0, 0, -10);

                Vector3 abilityPosition = Input.mousePosition;
                Vector3 abilityTargetPosition;
                abilityPosition.z = _arrow.GetComponent<ArrowController>().ArrowRoot.transform.position.z;
                abilityTargetPosition = tk2dCamera.CameraForLayer(0).GetComponent<Camera>().ScreenToWorldPoint(abilityPosition);
                // The mouse world x and y are scaled by 0.825. For example, a world point of (400,
                // 200) puts the target at (330, 165), at the root's depth.
                _arrow.GetComponent<ArrowController>().ArrowTarget.GetComponent<AimController>().SetPosition(new Vector3(abilityTargetPosition.x * 0.825f, abilityTargetPosition.y * 0.825f, _arrow.GetComponent<ArrowController>().ArrowRoot.transform.position.z));
            }
            else if (_enemySelectedUnit != null && isEnemyTargetActive) // Enemy Simulator
            {
                _arrow.gameObject.SetActive(true);

                _arrow.GetComponent<ArrowController>().ArrowRoot.transform.position = _enemySelectedUnit.transform.position + new Vector3(0, 0, -10);
                _arrow.GetComponent<ArrowController>().ArrowTarget.GetComponent<AimController>().SetPosition(new Vector3(targetPosition.x, targetPosition.y, _arrow.GetComponent<ArrowController>().ArrowRoot.transform.position.z));

            }
            else
            {
                // With no local selection and no active enemy action, the arrow is hidden.
                _arrow.gameObject.SetActive(false);
                return;
            }
        }

        public void OnEnemyCardActivity( int from, string to )
        {
            // A from value of -1 marks a hero ability. Targeting state is reset and the hand is
            // redrawn instead of any unit being moved.
            if ( from == -1 ) // Hero Ability
            {
                _previousSelectedCardId = null;
                isEnemyTargetActive = false;
                GameManager.ShowHand( true, false );
            }
            else
            {
                // An empty to marks the activation step. EnemyCardsList[from] becomes the arrow's
                // source, its rotation is cleared, and it is mirrored on x. It then eases over 1 s
                // to (0, 300) and 100 units toward negative z.
                if (string.IsNullOrEmpty(to)) // Activation event
                {
                    _previousSelectedCardId = null;
                    isEnemyTargetActive = false;

                    _enemySelectedUnit = GameManager.EnemyCardsList[from];

                    _enemySelectedUnit.transform.rotation = new Quaternion();
                    _enemySelectedUnit.transform.localScale = new Vector3( -1, 1, 1 );
                    HOTween.To( _enemySelectedUnit.transform, 1, new TweenParms().Prop("position", new Vector3( 0, 300, _enemySelectedUnit.transform.position.z - 100 )).Ease(EaseType.EaseOutQuad) );
                }
                else
                {
                    if (_enemySelectedUnit == null)
                    {
                        // Only when no enemy unit has been chosen yet, the arrow starts at the
                        // current player's hero before easing toward the target.
                        targetPosition = GameManager.HeroesList[GameManager.CurrentPlayerIndex].Hero.transform.position;
                    }

                    isEnemyTargetActive = true;
                    var t = GameManager.GetGameObjectByTargetID(to).transform.position;
                    var tweeners = new TweenParms().Prop("targetPosition", t).Ease(EaseType.EaseOutQuad);
                    // The tween animates this component's targetPosition toward the target over
                    // 0.5 s. UpdateArrow reads that field each frame, so the arrow end glides into
                    // place.
                    HOTween.To(this, 0.5f, tweeners);
                }
            }
        }

        private void UnselectEvent()
        {
            _previousSelectedCardId = null;
        }

        public void OnEnemyUnitActivity( string from, string to )
        {
            ScLogger.I("Enemy unit activity: " + from + " " + to, ScLogger.ModuleType.GameEvent);
            // An empty from ends the enemy's targeting: the arrow hides unless a local unit is
            // selected. _enemySelectedUnit keeps its last value.
            if ( string.IsNullOrEmpty( from ) )
            {
                _previousSelectedCardId = null;
                isEnemyTargetActive = false;
            }
            else
            {
                if (_enemySelectedUnit == null)
                {
                    // On the first enemy unit action, the arrow end starts at the source unit, so
                    // the arrow grows out of it instead of jumping from an old position.
                    targetPosition = GameManager.GetGameObjectByTargetID(from).transform.position;
                }

                _enemySelectedUnit = GameManager.GetGameObjectByTargetID(from).GetComponent<BaseGameUnit>();
                ScLogger.I("target: " + targetPosition, ScLogger.ModuleType.GameEvent);
                isEnemyTargetActive = true;
                var target = GameManager.GetGameObjectByTargetID(to).transform.position;
                var tweeners = new TweenParms().Prop("targetPosition", target).Ease(EaseType.EaseOutQuad);
                HOTween.To(this, 0.5f, tweeners);
            }
        }
    }
}
