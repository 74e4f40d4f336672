/*
 * Plays the on-board animation for an activated cypher card. Init parses the card and index, and
 * IsReadyForPerform holds the action until the card activation controller allows cyphers. Perfom
 * then starts a coroutine that shows a text effect and flies a card prefab in from the right edge.
 * The card holds at the centre, flies out to the left and is destroyed. Card previews are disabled
 * for the whole animation and re-enabled at its end.
 */
using System.Collections;
using Assets.Scripts.Effects;
using Assets.Scripts.Engine;
using Holoville.HOTween;
using UnityEngine;
using Strings = Assets.Scripts.Localization.Strings;

namespace Assets.Scripts.Game.Data
{
    public class CypherActivationAction : GameAction
    {
        private Card _card;
        private int _index;

        public CypherActivationAction()
        {
        }

        public override Interfaces.IResponse Init(JSONObject json)
        {
            if (!json["card"].IsNull)
                _card = (Card)GlobalManager.Instance.Requests["card"].Create(json["card"], false);
            json.GetField(ref _index, TYPE_KEY_INDEX, delegate(string s) { _index = 0; });
            json.GetField(ref _type, TYPE_KEY_TYPE, delegate(string s) { _type = null; });
            return this;
        }

        public override Interfaces.IResponse CreateInstance()
        {
            return new CypherActivationAction();
        }

        public override void Perfom()
        {
            // Perfom returns at once, and the animation continues in a coroutine owned by the
            // GameManager.
            NoSingleton<GameManager>.Instance.StartCoroutine(FlyCard());
        }

        public override bool IsReadyForPerform()
        {
            return NoSingleton<GameManager>.Instance.CardActivationController.IsCyphersAllowed();
        }

        public override float GetTime()
        {
            // The fixed 3 seconds matches the wait between the fly-in and the fly-out in FlyCard.
            return 3f;
        }

        private IEnumerator FlyCard()
        {
            var effectName = "cypher_txt";
            var element = UnitySingleton<EffectContainer>.Instance.GetEffect(effectName);
            if (element != null)
            {
                element.transform.SetParent(NoSingleton<GameManager>.Instance.BoardGameObject.transform, false);
                element.IsEnabled = true;
                element.DestroyEffect();
            }
            
            NoSingleton<GameManager>.Instance.GameInputManager.DisablePreviews();

            Camera camera = tk2dCamera.CameraForLayer(0).GetComponent<Camera>();

            // Frustum height at depth 800 is 2 × 800 × tan(fov/2). For example, a 60-degree field
            // of view gives about 923.8 units, and a 16:9 aspect gives a width of about 1642.
            float frustumHeight = 2.0f * 800 * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float frustumWidth = frustumHeight * camera.aspect;

            GameObject solidCard = Object.Instantiate(Resources.Load("CardsAndUnits/CardPrefab")) as GameObject;
            solidCard.name = "CypherCard";
            solidCard.transform.parent = NoSingleton<GameManager>.Instance.BoardGameObject.gameObject.transform;

            //centering
            solidCard.transform.position = new Vector3(frustumWidth / 2f + 90, 50, 800);
            // The card starts at zero scale at x = width/2 + 90, just past the right edge (about
            // 911 in the example). It grows while moving to the centre.
            solidCard.transform.localScale = Vector3.zero;

            GameCompositeCard solidCardC = solidCard.GetComponent<GameCompositeCard>();
            solidCardC.Card.DisableHighlight();
            solidCardC.Card.ActiveEffectBlocker = true;
            solidCardC.Card.FactionEffectBlocker = true;
            solidCardC.UpdateGameCard(_card);
            HOTween.To(solidCard.transform, 1, "localScale", new Vector3(1f, 1f, 1f), false, EaseType.EaseOutSine, 0).Play();
            HOTween.To(solidCard.transform, 1, TYPE_KEY_POSITION, new Vector3(0, 50, 800), false, EaseType.EaseOutSine, 0).Play();

            // The wait starts together with the one-second fly-in tweens, so the card rests at the
            // centre for about two seconds.
            yield return new WaitForSeconds(3f);

            HOTween.To(solidCard.transform, 1, "localScale", Vector3.zero, false, EaseType.EaseInSine, 0).Play();
            var tw = HOTween.To(solidCard.transform, 1, TYPE_KEY_POSITION, new Vector3(-frustumWidth / 2f - 90, 50, 800), false, EaseType.EaseInSine, 0);
            tw.Play(); 
            // Waiting for the position tween keeps the card alive until it has moved past the left
            // edge, and only then is it destroyed.
            yield return tw.WaitForCompletion();
            
            Object.DestroyImmediate(solidCard);

            NoSingleton<GameManager>.Instance.GameInputManager.EnablePreviews();
        }
    }
}
