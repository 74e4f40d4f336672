/*
 * Builds the detail view of one LogAction: the subject card on the left, an action sprite, and the
 * result cards in rows on the right, all under a fresh child object that is replaced on each Init
 * and destroyed on Remove or a mouse click. Sprites come from Resources by log type, the built
 * objects are moved to a render layer, and each frame the whole element is scaled to the screen
 * aspect.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.History;
using Assets.Scripts.Prefabs;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Game.History
{
    public class HistoryElement : MonoBehaviour
    {
        public const string ATTACK_SPRITE_PATH = "History/attack";
        public const string DEATH_SPRITE_PATH = "History/death";
        public const string DAMAGE_SPRITE_PATH = "History/dmg";
        public const string EFFECT_SPRITE_PATH = "History/effect";
        public const string HEAL_SPRITE_PATH = "History/heal";
        public const string TACTIC_SPRITE_PATH = "History/tactic";

        /// <summary>
        /// A value above 0 is used as the render layer for the built objects; otherwise the preview
        /// camera's layer is used.
        /// </summary>
        [SerializeField]
        private int _layer = -1;
        [SerializeField]
        private bool _isCustomScaleNeeded = true;
        [SerializeField]
        private bool _isClosingOnClickNeeded = true;

        private GameObject _parent;

        public GameObject FadeObject;

        public int MaxItemsInRow = 3;

        public GameObject Parent { get { return _parent; } }
        
        public void Awake()
        {
            FadeObject.transform.position += new Vector3(0, 0, 10);
        }

        /// <summary>
        /// Each card gets its own GameObject under the current parent, placed in parent-local space
        /// and scaled in x and y only, with a HistoryCard component initialised from the ObjLog.
        /// </summary>
        private void InstantiateHistoryObject(ObjLog action, bool to, Vector3 position, float scale)
        {
            var attackGo = new GameObject();
            attackGo.transform.parent = _parent.transform;
            attackGo.transform.localPosition = position;
            attackGo.transform.localScale = new Vector3(scale, scale, 1);

            var historyCard = attackGo.AddComponent<HistoryCard>();
            historyCard.Init(action, this);
        }

        public static Sprite LoadResourceByPath(string path)
        {
            return Resources.Load<Sprite>(path);
        }

        /// <summary>
        /// Sprites are loaded through Resources on each call; "log.common" and any unknown type
        /// both give the effect sprite.
        /// </summary>
        public static Sprite GetSpriteByType(string type)
        {
            if (type == "log.attack")
            {
                return LoadResourceByPath(ATTACK_SPRITE_PATH);
            }
            else if (type == "log.heal")
            {
                return LoadResourceByPath(HEAL_SPRITE_PATH);
            }
            else if (type == "log.destroy")
            {
                return LoadResourceByPath(DEATH_SPRITE_PATH);
            }
            else if (type == "log.damage")
            {
                return LoadResourceByPath(DAMAGE_SPRITE_PATH);
            }
            else if (type == "log.common")
            {
                return LoadResourceByPath(EFFECT_SPRITE_PATH);
            }
            else if (type == "log.tactic")
            {
                return LoadResourceByPath(TACTIC_SPRITE_PATH);
            }

            return LoadResourceByPath(EFFECT_SPRITE_PATH);
        }

        private void InstantiateSprite(string type, Vector3 position)
        {
            var actionSpriteGo = new GameObject();
            actionSpriteGo.transform.parent = _parent.transform;
            actionSpriteGo.transform.localPosition = position;

            var spriteRenderer = actionSpriteGo.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = GetSpriteByType(type);
        }

        public void Remove()
        {
            DestroyImmediate(_parent);
            FadeObject.SetActive(false);
        }

        /// <summary>
        /// The previous parent is destroyed first so repeated calls never stack views; with a null
        /// action the fade shows over an empty view.
        /// </summary>
        public void Init(LogAction action)
        {
            if (_parent != null)
            {
                DestroyImmediate(_parent);
            }
            FadeObject.SetActive(true);
            _parent = new GameObject();
            _parent.transform.parent = transform;
            _parent.transform.localScale = new Vector3(1, 1, 1);
            _parent.transform.localPosition = new Vector3(0, 0, 0);

            if (action == null)
                return;

            // Up to MaxItemsInRow results use full size; more results switch to half size, half
            // spacing and half row height.
            var secondObjWidth = action.Result.Count <= MaxItemsInRow ? 220 : 110;
            var scale = action.Result.Count <= MaxItemsInRow ? 1 : 0.5f;
            var rowHeight =  action.Result.Count <= MaxItemsInRow ? 420 : 210;

            Vector3 from = new Vector3(0, 0, 0);
            Vector3 animationSprite = new Vector3(160, 0, 0);
            // Integer math gives x 320 for full size and 265 for half size, the start of the
            // result area.
            Vector3 to = new Vector3((220 + secondObjWidth) / 2 + 100, 0, 0);

            InstantiateHistoryObject(action.Subject, false, from, 1f);

            // Deploys, and card plays that are not spells or have no results, show only the
            // subject card with no sprite or results.
            if ((action.Type == "log.deploy") ||
                (action.Type == "log.putcard" && action.Subject.Subject is Card && 
                (!(action.Subject.Subject as Card).IsSpell || action.Result.Count == 0)))
            {
                return;
            }

            InstantiateSprite((action.Type == "log.attack") ? action.Type : "log.common", animationSprite);

            var i = 0;
            // Each row holds MaxItemsInRow * 2 results; with 3 per row that is 6, so 8 results
            // give rowsCount 1, result 0 at (265, 105) and result 7 at (375, -105), centring the
            // rows vertically.
            var rowsCount = action.Result.Count / (MaxItemsInRow * 2);

            foreach (var result in action.Result)
            {
                InstantiateHistoryObject(result, true, to + new Vector3(secondObjWidth * (i % (MaxItemsInRow * 2)), (rowsCount * 1f / 2f - i / (MaxItemsInRow * 2)) * rowHeight, 0), scale);
                ++i;
            }

            if (_layer > 0)
            {
                PrefabUtils.SetLayerRecursively(_parent, _layer);
            }
            else
            {
                PrefabUtils.SetLayerRecursively(_parent, GameManager.Instance.PreviewCamera.layer);
            }
        }

        public void Update()
        {
            // Either mouse button closes the view when closing on click is enabled.
            if (_isClosingOnClickNeeded && (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)))
            {
                DestroyImmediate(_parent);
                FadeObject.SetActive(false);
            }

            if (_isCustomScaleNeeded)
            {
                //старт высоты больше 3:4 и меньше 16:9
                float aspect = 4f / 3f;
                // The aspect ratio is clamped to 4:3..16:9 and mapped linearly onto scale 0.9..1;
                // a 16:10 screen gives (1.778 - 1.6) / 0.444 = 0.4 and scale 0.96.
                float aspectMax = Mathf.Max(aspect, Mathf.Min(16f / 9f, Screen.width * 1f / Screen.height));
                float scale = 1f - 0.1f * ((16f / 9f) - aspectMax) / 0.44444442f; // 16 9 .. 4 3
                transform.localScale = new Vector3(scale, scale, 1);
            }
        }
    }
}
