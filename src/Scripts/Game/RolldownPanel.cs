/*
 * Sprite-based counterpart of the canvas panel that uses a tk2dSlicedSprite background. It stacks
 * item views downward with divider sprites between them and caps the visible height at 2000. If
 * the content overflows, it loops a scroll tween and shows DepthCube. Also declares
 * RolldownPanelItem, the data both panels consume.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

namespace Assets.Scripts.Game
{
	public class RolldownPanel : MonoBehaviour
	{
		public const float MAX_SIZE = 2000;

		private float _size;
		private Sequence _action;
		private GameObject _parent;
        public GameObject DepthCube;

		public void SetDescription(List<RolldownPanelItem> rolldownItems)
		{
		    tk2dSlicedSprite spr = GetComponent<tk2dSlicedSprite>();
		    if (_parent != null)
				DestroyImmediate(_parent);

            // DepthCube is hidden on every rebuild and shown again only when the content
            // overflows.
            DepthCube.SetActive(false);

		    _parent = new GameObject();
		    _parent.transform.parent = transform;
		    _parent.transform.localPosition = new Vector3(0, 0, 0);
		    _parent.transform.localScale = new Vector3(1, 1, 1);

		    // Starts at -120. Each item is centred on its half-height, followed by a 40 gap, and
		    // the divider sits in the middle of that gap.
		    float y = -120f;
		    int current = 0;
		    foreach (RolldownPanelItem item in rolldownItems)
		    {
		        current++;

                GameObject rolldownItem = (GameObject) Instantiate(Resources.Load("RolldownPanelItem"));

                Assets.Scripts.Game.PopupControllers.RolldownPanelItemView itemView =
                    rolldownItem.GetComponent<Assets.Scripts.Game.PopupControllers.RolldownPanelItemView>();

		        itemView.SetInfo(item.Tag, "<size=+15>" + item.Description + "</size>" + "\n<i>" + item.AdditiveDescription + "</i>");

		        rolldownItem.transform.parent = _parent.transform;
		        rolldownItem.transform.localScale = new Vector3(1, 1, 1);
		        y -= itemView.GetBounds().y / 2f;
		        rolldownItem.transform.localPosition = new Vector3(0, y, -1);
		        y -= itemView.GetBounds().y / 2f;
		        y -= 20;
		        // The counter is compared with the total so that no divider follows the last item.
		        if (current != rolldownItems.Count)
		        {
		            var divider = new GameObject();
		            var rendered = divider.AddComponent<SpriteRenderer>();
		            divider.transform.parent = _parent.transform;
		            divider.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		            divider.transform.localPosition = new Vector3(0,y, -1);
		            rendered.sprite = Resources.Load<Sprite>( "rolldown-divider" );
		            rendered.gameObject.layer = itemView.gameObject.layer;
		        }
		        itemView.Commit();
		        y -= 20;
		    }

		    _size = Mathf.Min(MAX_SIZE, -y);
		    // The sliced sprite keeps its width and takes the capped height. Its renderer is
		    // disabled when the list is empty.
		    spr.dimensions = new Vector2(spr.dimensions.x, _size);
		    GetComponent<Renderer>().enabled = rolldownItems.Count > 0;

		    if (_action != null)
		    {
		        _action.Kill();
		        _action = null;
		    }

		    // If the content is 2500 tall, delta is 500. Each scroll leg then lasts 3 s, with 5 s
		    // pauses between legs, looping forever.
		    float delta = -y - MAX_SIZE;
		    if (delta > 0)
		    {
		        var seq = new Sequence();
		        seq.loops = -1;
		        seq.AppendInterval(5);
		        seq.Append(HOTween.To(_parent.transform, delta*0.006f, "localPosition", new Vector3(0, delta, 0), true, EaseType.Linear, 0));
		        seq.AppendInterval(5);
		        seq.Append(HOTween.To(_parent.transform, delta*0.006f, "localPosition", new Vector3(0, -delta, 0), true, EaseType.Linear, 0));
		        seq.Play();
		        _action = seq;


		        // DepthCube is placed at a fixed local position and scaled to the background's
		        // width.
		        DepthCube.SetActive(true);
                DepthCube.transform.localPosition = new Vector3(0, -2315, -1);
                DepthCube.transform.localScale = new Vector3(spr.dimensions.x, 700, 0.2f);
		    }
		    
		}

		public float GetHeight()
		{
            return _size;
        }

        /// <summary>
        /// Plain data: Tag goes to the item view, Description is shown enlarged, and
        /// AdditiveDescription appears on an italic second line.
        /// </summary>
        public class RolldownPanelItem
        {
            public string Tag { get; set; }
            public string Description { get; set; }
            public string AdditiveDescription { get; set; }
        }
	}
}
