/*
 * Stages a card effect on the game board. Launch parents this object to the board, can line it up
 * with a field, switches off the card's unit effects and records the start time. Update then fires
 * timed steps relative to that time, each at most once: two named permanent effects, hiding the
 * card's unit node and showing it again. OnDisable restores the unit if the show step has not run
 * yet.
 */
using Assets.Scripts.Content;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.A_A_Test_place.Script;
using UnityEngine;
using Holoville.HOTween;

public class ho_ParagonDeployer : MonoBehaviour {

    public bool UseCardLine;
	public GameObject[] InvariantObjects;
    public float HideCardTime;
    public float ShowCardTime;
    public Transform FXDestroyCard;
    public float PlayDestroyTime;
    public Transform FXSpawnCard;
    public float PlaySpawnTime;
    private GameCompositeCard m_Card;
    private float m_ActivationTime;

    private EffectSkeleton m_ParagonFX;

    private void Awake() {
        m_ParagonFX = GetComponent<EffectSkeleton>();

    }

    public void Launch(GameCompositeCard card, GameObject field) {
        GameManager gameManager = NoSingleton<GameManager>.Instance;

        transform.SetParent(gameManager.BoardGameObject.transform, false);

        transform.localPosition = Vector3.zero;
        if (UseCardLine)
        {
            // This is the field's position in this object's local space, taken after the reset to
            // the board origin; only its height is used.
            Vector3 rotateaxis = transform.InverseTransformPoint(field.transform.position);
            transform.localPosition = new Vector3(0, rotateaxis.y, 0);
			
			// Each listed child moves down by the same amount the parent moved up, cancelling the
			// parent's move for those children.
			foreach(GameObject move_obj in InvariantObjects)
			{
			Vector3 position = move_obj.transform.localPosition;
			move_obj.transform.localPosition = new Vector3(position.x, position.y - rotateaxis.y, position.z);
			}
        }

        m_Card = card;
        enabled = true;
        // Without a card there is nothing to time, so the component stays disabled.
        if (m_Card == null) {
            enabled = false;
            return;
        }


		// Switches off the unit's effects and clears them; the show step or OnDisable turns them
		// back on.
		m_Card.Unit.EffectsEnabled = false;
        m_Card.Unit.Effects.ClearEffects();
        m_Card.Unit.Effects.CommitEffects(true);

        m_ActivationTime = Time.time;
        // A delay of zero makes the effect fire at once here; non-zero delays are left to Update.
        if (FXDestroyCard != null && PlayDestroyTime == 0) {
            m_Card.Effects.ActivatePermanentUnitEffect(FXDestroyCard.name);
        }
        if (FXSpawnCard != null && PlaySpawnTime == 0) {
            m_Card.Effects.ActivatePermanentUnitEffect(FXSpawnCard.name);
        }
    }


    private void OnDisable() {
        if (m_Card == null)
            return;

        // A non-zero ShowCardTime means the show step never ran, so without this the unit would
        // stay hidden with its effects off.
        if (ShowCardTime != 0) {
            m_Card.Unit.EffectsEnabled = true;
            m_Card.UnitNode.gameObject.SetActive(true);
        }
    }
    
    private void Update() {
        if (m_Card == null) {
            enabled = false;
            return;
        }
        // Each step fires on the first frame past its delay and zeroes its field to mark itself
        // done. With activation at 10 s and PlayDestroyTime 0.5, the effect fires on the first
        // frame after 10.5 s.
        if (PlayDestroyTime != 0 && Time.time > m_ActivationTime + PlayDestroyTime) {
            PlayDestroyTime = 0;
            m_Card.Effects.ActivatePermanentUnitEffect(FXDestroyCard.name);
        }
        if (PlaySpawnTime != 0 && Time.time > m_ActivationTime + PlaySpawnTime) {
            PlaySpawnTime = 0;
            m_Card.Effects.ActivatePermanentUnitEffect(FXSpawnCard.name);
        }
        if (HideCardTime != 0 && Time.time > m_ActivationTime + HideCardTime) {
            HideCardTime = 0;
            m_Card.UnitNode.gameObject.SetActive(false);
        }
        if (ShowCardTime != 0 && Time.time > m_ActivationTime + ShowCardTime) {
            ShowCardTime = 0;
            m_Card.Unit.EffectsEnabled = true;
            m_Card.UnitNode.gameObject.SetActive(true);
        }

    }
}
