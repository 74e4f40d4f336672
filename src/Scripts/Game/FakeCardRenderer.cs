using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Marks the shade layer of a card view (a SpriteRenderer or an Image on the same object) that
    /// the collection tints to show unowned or non-dispersible cards.
    /// </summary>
    public class FakeCardRenderer : MonoBehaviour
    {
    }
}
