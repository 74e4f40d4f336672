/*
 * Canvas UI panel that lists tagged descriptions. SetDescription rebuilds the item views under a
 * fresh container inside MaskImage and stacks them downward. It sizes the background and mask to
 * the content, capped at MAX_SIZE. When the content is taller than that, it starts an endless
 * tween that scrolls the container up and back. GetHeight returns the height from the latest call.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    public class RolldownCanvasPanel : MonoBehaviour
    {
        public const float MAX_SIZE = 800;

        private float _size;
        private Sequence _action;
        private GameObject _parent;
        private int _itemsCount;
        public Image MaskImage;
        public Image Sprite;

        public int ItemsCount
        {
            get { return _itemsCount; }
        }

        public void SetDescription(List<RolldownPanel.RolldownPanelItem> rolldownItems)
        {
            _itemsCount = rolldownItems.Count;
            Image spr = Sprite;
            // The old container is destroyed so repeated calls replace the items rather than add
            // to them.
            if (_parent != null)
                DestroyImmediate(_parent);

            _parent = new GameObject();
            _parent.transform.parent = MaskImage.transform;
            _parent.transform.localPosition = new Vector3(0, 0, 0);
            _parent.transform.localScale = new Vector3(1, 1, 1);

            // Layout runs downward from -130: each item is centred by subtracting half its height,
            // followed by a 28 gap. For two items of height 100, the first sits at -180, the
            // second at -308, and y ends at -386, giving a size of 386.
            float y = -130f;
            int current = 0;
            foreach (RolldownPanel.RolldownPanelItem item in rolldownItems)
            {
                current++;

                GameObject rolldownItem = (GameObject)Instantiate(Resources.Load("RolldownCanvasPanelItem"));

                Assets.Scripts.Game.PopupControllers.RolldownPanelItemView itemView =
                    rolldownItem.GetComponent<Assets.Scripts.Game.PopupControllers.RolldownPanelItemView>();

                itemView.SetInfo(item.Tag, "<size=22>" + item.Description + "</size>" + "\n<i>" + item.AdditiveDescription + "</i>");

                rolldownItem.transform.parent = _parent.transform;
                rolldownItem.transform.localScale = new Vector3(1, 1, 1);
                y -= itemView.GetBounds().y / 2f;
                rolldownItem.transform.localPosition = new Vector3(0, y, -1);
                y -= itemView.GetBounds().y / 2f;
                y -= 14;
                itemView.Commit();
                y -= 14;
            }

            // The height is capped at 800. The background gets 25 extra and is hidden when there
            // are no items.
            _size = Mathf.Min(MAX_SIZE, -y);
            spr.rectTransform.sizeDelta = new Vector2(spr.rectTransform.sizeDelta.x, _size + 25);
            spr.enabled = rolldownItems.Count > 0;

            // Any earlier scroll tween is killed so that only one loop moves the container.
            if (_action != null)
            {
                _action.Kill();
                _action = null;
            }

            MaskImage.rectTransform.sizeDelta = new Vector2(MaskImage.rectTransform.sizeDelta.x, _size);

            // If the content is 1000 tall, delta is 200. The container then moves up 200 relative
            // to its position over 1.2 s, waits 4 s, moves back over 1.2 s, and repeats forever
            // (loops = -1).
            float delta = -y - MAX_SIZE;
            if (delta > 0)
            {
                Sequence seq = new Sequence();
                seq.loops = -1;
                seq.AppendInterval(4);
                seq.Append(HOTween.To(_parent.transform, delta * 0.006f, "localPosition", new Vector3(0, delta, 0), true, EaseType.Linear, 0));
                seq.AppendInterval(4);
                seq.Append(HOTween.To(_parent.transform, delta * 0.006f, "localPosition", new Vector3(0, -delta, 0), true, EaseType.Linear, 0));
                seq.Play();
                _action = seq;
            }
        }

        public float GetHeight()
        {
            return _size;
        }
    }
}
