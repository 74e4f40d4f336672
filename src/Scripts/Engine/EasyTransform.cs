/*
 * Exposes single axes of the object's world position, and for UI objects its anchored position, as
 * float properties. This lets one axis be read or set while the others are kept.
 */
using UnityEngine;

namespace Assets.Scripts.Engine
{
    public class EasyTransform : MonoBehaviour
    {
        public float X
        {
            get
            {
                return transform.position.x;
            }
            set
            {
                // position returns a struct copy, so setting one axis means building a new vector
                // from the current values of the other two.
                transform.position = new Vector3(value, transform.position.y, transform.position.z);
            }
        }

        public float Y
        {
            get
            {
                return transform.position.y;
            }
            set
            {
                transform.position = new Vector3(transform.position.x, value, transform.position.z);
            }
        }

        public float Z
        {
            get
            {
                return transform.position.z;
            }
            set
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, value);
            }
        }

        public float AnchoredY
        {
            get
            {
                // The as cast gives null when the object has no RectTransform, so AnchoredX and
                // AnchoredY throw on a plain Transform.
                return (transform as RectTransform).anchoredPosition.y;
            }
            set
            {
                (transform as RectTransform).anchoredPosition =
                    new Vector2((transform as RectTransform).anchoredPosition.x, value);
            }
        }

        public float AnchoredX
        {
            get
            {
                return (transform as RectTransform).anchoredPosition.x;
            }
            set
            {
                (transform as RectTransform).anchoredPosition =
                    new Vector2(value, (transform as RectTransform).anchoredPosition.y);
            }
        }
    }
}
