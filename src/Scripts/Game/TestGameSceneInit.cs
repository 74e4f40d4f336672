/*
 * Test harness that builds server-style messages from JSON text assets and feeds them to the game
 * through GameManager's connection handler. Each JSON property parses its asset again on every
 * read, so callers can edit the returned object without affecting later reads. SpawnUnit and
 * SpawnUnitEffect look up a unit card in the stored "out.availablecards" response, build a deploy
 * message from it, wrap that in the messages template and send it. DestroyUnit sends the destroy
 * template the same way. AddEffect edits a unit's effect list directly. UpdateSceneContoller lays
 * out an IMGUI panel that calls these methods.
 */
using System;
using System.Linq;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using UnityEngine;

namespace Assets.Scripts.Game
{
	public class TestGameSceneInit : NoSingleton<TestGameSceneInit>
	{
		public TextAsset BoardstateTextAsset;
		public TextAsset AllCardsTextAsset;
		public TextAsset CardsOnHandTextAsset;
		public TextAsset MessagesTextAsset;
		public TextAsset DeployTextAsset;
		public TextAsset ActivatedTextAsset;
		public TextAsset PullCardTextAsset;
		public TextAsset PutCardTextAsset;
		public TextAsset EffectTextAsset;
		public TextAsset DestroyTextAsset;

		/// <summary>
		/// Keeps the panel's scroll offset from one GUI pass to the next.
		/// </summary>
		private Vector2 scrollPosition;

		/// <summary>
		/// Default texts for the panel's input fields.
		/// </summary>
		private string _inputName = "cons_u_Bureaucrat";
		private string _inputName2 = "0";
		private string _inputName4 = "0";
		private string _inputName3 = "SCR";

		public JSONObject PullCardJsonObject
		{
			// Returns a fresh parse on every read; PullCardTextAsset must be assigned, or this
			// throws.
			get
			{
				return JSONObject.Create(PullCardTextAsset.text, -2, false, false);
			}
		}

		public JSONObject DestroyJsonObject
		{
			get
			{
				return JSONObject.Create(DestroyTextAsset.text, -2, false, false);
			}
		}

		public JSONObject EffectJsonObject
		{
			get
			{
				return JSONObject.Create(EffectTextAsset.text, -2, false, false);
			}
		}

		public JSONObject PutCardJsonObject
		{
			get
			{
				return JSONObject.Create(PutCardTextAsset.text, -2, false, false);
			}
		}

		public JSONObject ActivatedJsonObject
		{
			get
			{
				return JSONObject.Create(ActivatedTextAsset.text, -2, false, false);
			}
		}

		public JSONObject DeployJsonObject
		{
			get
			{
				return JSONObject.Create(DeployTextAsset.text, -2, false, false);
			}
		}

		public JSONObject MessagesJsonObject
		{
			get
			{
				return JSONObject.Create(MessagesTextAsset.text, -2, false, false);
			}
		}

		public JSONObject CardsOnHandJsonObject
		{
			get
			{
				return JSONObject.Create(CardsOnHandTextAsset.text, -2, false, false);
			}
		}

		public JSONObject BoardstateJsonObject
		{
			get
			{
				return JSONObject.Create(BoardstateTextAsset.text, -2, false, false);
			}
		}

	    public JSONObject AllCardsJsonObject
	    {
	        get { return JSONObject.Create(AllCardsTextAsset.text, -2, false, false); }
	    }

		// Use this for initialization
		void Start()
		{
			
		}
		
		// Update is called once per frame
		void Update()
		{
			
		}


		public void OnGUI()
		{
		}

		/// <summary>
		/// GUILayout calls work only during an OnGUI pass, and every Begin call must be matched by
		/// its End call in reverse order.
		/// </summary>
		private void UpdateSceneContoller(int id) {
			scrollPosition = GUILayout.BeginScrollView(scrollPosition);
			GUILayout.BeginVertical ();

			GUILayout.Label ("Spawn unit with Id");
			GUILayout.BeginHorizontal ();

			// On a screen 1080 pixels wide, the field is 1080 / 3.5 ≈ 308.6 pixels wide.
			_inputName = GUILayout.TextField (_inputName, GUILayout.ExpandWidth (false), GUILayout.Width(Screen.width / 3.5f));
			if (GUILayout.Button ("Player")) {
				SpawnUnit (_inputName, 0);
			}
			if (GUILayout.Button ("Enemy")) {
				SpawnUnit (_inputName, 1);
			}

			GUILayout.EndHorizontal ();

			GUILayout.Label ("Destroy unit at");
			GUILayout.BeginHorizontal ();

			_inputName2 = GUILayout.TextField (_inputName2, GUILayout.ExpandWidth (false), GUILayout.Width(Screen.width / 3.5f));
			if (GUILayout.Button ("Player")) {
				// The field must hold an integer; Int32.Parse throws FormatException on text such
				// as "a".
				DestroyUnit (0, Int32.Parse(_inputName2));
			}
			if (GUILayout.Button ("Enemy")) {
				DestroyUnit (1, Int32.Parse(_inputName2));
			}
            
			GUILayout.EndHorizontal ();

			GUILayout.Label ("Spawn unit with effect");
			GUILayout.BeginHorizontal ();

			_inputName3 = GUILayout.TextField (_inputName3, GUILayout.ExpandWidth (false), GUILayout.Width(Screen.width / 3.5f));
			if (GUILayout.Button ("Player")) {
				SpawnUnitEffect (0, _inputName3);
			}
			if (GUILayout.Button ("Enemy")) {
				SpawnUnitEffect (1, _inputName3);
			}

			GUILayout.EndHorizontal ();
            

			GUILayout.Label("Add Effect to unit at position x");
			GUILayout.BeginHorizontal ();

			// Each of the two fields is 1080 / 5.5 ≈ 196.4 pixels wide on a screen 1080 pixels
			// wide.
			_inputName3 = GUILayout.TextField (_inputName3, GUILayout.ExpandWidth (false), GUILayout.Width(Screen.width / 5.5f));
			_inputName4 = GUILayout.TextField(_inputName4, GUILayout.ExpandWidth(false), GUILayout.Width(Screen.width / 5.5f));
			if (GUILayout.Button("Player"))
			{
				AddEffect(_inputName3, 0, Int32.Parse(_inputName4));
			}
			if (GUILayout.Button("Enemy"))
			{
				AddEffect(_inputName3, 1, Int32.Parse(_inputName4));
			}

			GUILayout.EndHorizontal ();

			GUILayout.EndVertical ();
			GUILayout.EndScrollView ();
		}

		public void DestroyUnit(int side, int pos)
		{
			var messages = NoSingleton<TestGameSceneInit>.Instance.MessagesJsonObject;
			var destroy = NoSingleton<TestGameSceneInit>.Instance.DestroyJsonObject;

			// A pos at or past the side's unit count returns without sending; with 3 units, pos 3
			// returns.
			if (NoSingleton<GameManager>.Instance.UnitsList[side].Count <= pos)
			{
				return;
			}

			var gameCompositeCard = NoSingleton<GameManager>.Instance.UnitsList[side][pos];

			// An empty slot still sends the destroy message, only without a "target" field.
			if (gameCompositeCard != null)
			{
				destroy.SetField("target", gameCompositeCard.Unit.Unit.ResponseJson);
			}
			
			messages["messages"].Add(destroy);
			NoSingleton<GameManager>.Instance.ConnectionHandler.SendJson(messages);
		}

		public void AddEffect(string name, int side, int pos)
		{
			var gameCompositeCard = NoSingleton<GameManager>.Instance.UnitsList[side][pos];

			// Changes the unit's data directly; no message is sent.
			gameCompositeCard.Unit.Unit.EffectsList.Add(new Effect(name));
		}

	    public void SpawnUnit(string name, int pos)
		{
			var requestsResponces = (AvailableCards)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecards"];
			// Only the first unit card whose StringId matches is used; with no match, nothing is
			// sent.
			var cards = requestsResponces.CardsList.FindAll(s => s.CardType == "unit" && s.StringId == name);

			if (cards.Count == 0)
			{
				return;
			}

			var messages = NoSingleton<TestGameSceneInit>.Instance.MessagesJsonObject;
			var deploy = NoSingleton<TestGameSceneInit>.Instance.DeployJsonObject;
			
			// A new Guid gives each spawned unit a distinct id.
			deploy.AddField("unit", Unit.CreateFromCard(cards[0].ResponseJson, Guid.NewGuid().ToString()));

			for (int i = 0; i < cards[0].StartEffects.Count; i++)
			{
				var effect = NoSingleton<TestGameSceneInit>.Instance.EffectJsonObject;
				effect.SetField("tag", cards[0].StartEffects[i]);
				// Each start effect goes in twice: its tag string is added to the glossary, and an
				// effect object with that tag is added to effects.
				deploy["unit"]["glossary"].Add(cards[0].StartEffects[i]);
				deploy["unit"]["effects"].Add(effect);
			}

			// The deploy template must already contain "_to", "unit.glossary" and "unit.effects";
			// here pos becomes x and y is fixed at 0.
			deploy["_to"].SetField("y", 0);
			deploy["_to"].SetField("x", pos);
			deploy.SetField("source", "ability");
			messages["messages"].Add(deploy);

			NoSingleton<GameManager>.Instance.ConnectionHandler.SendJson(messages);
		}

		public void SpawnUnitEffect(int pos, string name)
		{
			var requestsResponces = (AvailableCards)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecards"];
			// The card is found by the spawn-row text _inputName; the name parameter is used only
			// as the effect tag.
			var cards = requestsResponces.CardsList.FindAll(s => s.CardType == "unit" && s.StringId == _inputName);

			if (cards.Count == 0)
			{
				return;
			}

			var messages = NoSingleton<TestGameSceneInit>.Instance.MessagesJsonObject;
			var deploy = NoSingleton<TestGameSceneInit>.Instance.DeployJsonObject;
			deploy.AddField("unit", Unit.CreateFromCard(cards[0].ResponseJson, Guid.NewGuid().ToString()));
			var effect = NoSingleton<TestGameSceneInit>.Instance.EffectJsonObject;
			effect.SetField("tag", name);
			deploy["unit"]["effects"].Add(effect);
			deploy["_to"].SetField("y", 0);
			deploy["_to"].SetField("x", pos);
			deploy.SetField ("source", "ability");
			messages["messages"].Add(deploy);
			NoSingleton<GameManager>.Instance.ConnectionHandler.SendJson(messages);
		}
	}
}
