/*
 * Draws a bar chart of card counts by mana cost for the current deck, or for the raid deck when
 * IsRaid is set, by resizing child bars every frame.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Raid;
using UnityEngine;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public class ManaCurve : MonoBehaviour
  {
    public int[] Values;
    public float Width;
    public float Height;
    public bool IsRaid;

    private void Awake()
    {
      Update();
    }

    private void Update()
    {
      if (Values == null)
        Values = new int[0];
      if (IsRaid)
      {
        if (SimpleSingleton<RaidManager>.Instance.Deck != null)
        {
          // Eight buckets: costs 0 to 6 each get their own bucket, and 7 or more share bucket 7.
          // Each entry adds its Count, so two copies of a cost-9 card add 2 to Values[7]. With no
          // deck, all buckets stay at zero.
          Values = new int[8];
          foreach (CompressedCard compressedCard in SimpleSingleton<RaidManager>.Instance.Deck.CardsList)
          {
            if (compressedCard.ManaCost < 7)
              Values[compressedCard.ManaCost] += compressedCard.Count;
            else
              Values[7] += compressedCard.Count;
          }
        }
        else
          Values = new int[8];
      }
      else if (DeckManager.Instance.CurrentDeck != null)
      {
        Values = new int[8];
        foreach (CompressedCard compressedCard in DeckManager.Instance.CurrentDeck.CardsList)
        {
          if (compressedCard.ManaCost < 7)
            Values[compressedCard.ManaCost] += compressedCard.Count;
          else
            Values[7] += compressedCard.Count;
        }
      }
      else
        Values = new int[8];
      float maxValue = 0.0f;
      for (int index = 0; index < Values.Length; ++index)
      {
        if (Values[index] > maxValue)
          maxValue = Values[index];
      }
      float barWidth = Values.Length <= 0 ? 0.0f : Width / Values.Length;
      // The tallest bar fills Height, with a base of Height/20 plus an equal share per card. For
      // Height 100 and a highest count of 4, each card is 23.75: count 4 gives 5 + 95 = 100, count
      // 1 gives 28.75, and count 0 gives 0.
      float heightPerCard = maxValue <= 0.0f ? 0.0f : Height * 19f / 20f / maxValue;
      for (int index = 0; index < Values.Length; ++index)
      {
        // Needs at least eight children, ordered by cost, one bar per bucket.
        GameObject gameObject = base.transform.GetChild(index).gameObject;
        RectTransform transform = gameObject.transform as RectTransform;
        transform.sizeDelta = new Vector2(transform.sizeDelta.x, Values[index] != 0 ? Height / 20f + heightPerCard * Values[index] : 0.0f);
      }
    }
  }
}
