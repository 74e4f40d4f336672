/*
 * Reparents the assigned RectTransform under this object in Awake. In Start it sets its anchored
 * position and size delta to zero and its scale to one.
 */
using UnityEngine;

public class FixDisabledRaycast : MonoBehaviour
{

    public RectTransform TransformToMove;

    public void Awake()
    {
        TransformToMove.SetParent(transform);
    }

    public void Start()
    {
        TransformToMove.anchoredPosition = new Vector2(0, 0);
        TransformToMove.sizeDelta = new Vector2(0, 0);
        TransformToMove.localScale = new Vector3(1, 1, 1);
    }
}
