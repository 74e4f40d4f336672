/*
 * Represents an effect attached to something in play, resolved against the skill catalogue by its
 * id. Init reads the id, tag and source, looks up the skill, and builds a parametrized description
 * from the skill's response template and the message's params. Name, Description and IsNull then
 * read from that skill, while Source names whatever granted the effect.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Game.Data
{
	public class Effect : BaseResponse
	{
		// effect data
		private string _id;    
		private string _source;

		public string Tag
		{
			get { return _tag; }
		}
		private string _tag;


		private ParametrizedString _description;
		private SkillDescription _skill;

		public Effect(){}

		public Effect(string tag)
		{
			_tag = tag;
		}

		public string Name
		{
			get
			{               
				return _skill == null ? string.Empty : _skill.Name;
			}
		}

		public string Source
		{
			get
			{
                if (string.IsNullOrEmpty(_source))
				{
					return null;
				}
				
                var heroes = (AvailableHeroes)GlobalManager.Instance.Requests["out.myheroes"];

                var heroSkill = AvailableHeroSkills.Instance.FindSkillById(_source);
                var hero = heroes.FindById(_source);
                var card = AvailableCards.Instance.FindCardById(_source);
                // Lookup priority is card, then hero skill, then hero; if an id matches both a
                // card and a hero, the card's name wins, and no match leaves the name empty.
                var name = card == null ? heroSkill == null ? hero == null ? string.Empty : hero.Name : heroSkill.Name : card.Name;

                return SimpleSingleton<CaseTranslator>.Instance.TranslateCase(
                    Strings.Instance.GetString("given by"),
                    CaseTranslator.Case.MakeFirstLetterUpper) + " " + name;
			}
		}

		public string Description
		{
			get
			{
				// A built parametrized description is preferred, and the skill's plain description
				// is the fallback.
				if(!_description.IsNull)
				{
					return _description.BuiltString;
				}
				return _skill.Description;                
			}
		}

		/// <summary>
		/// True when Init found no skill for the id.
		/// </summary>
		public bool IsNull
		{
			get { return _skill == null; }
		}

		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref _id, "uniquestringid", s => _id = null);
			json.GetField(ref _tag, TYPE_KEY_TAG, s => _tag = null);
			json.GetField(ref _source, TYPE_KEY_SOURCE, s => _source = null);

			_skill = AvailableSkills.Instance.FindSkillById(_id);

			// An unknown id leaves the skill null, which takes the empty branch below.
			if (_skill != null && _skill.ResponseJson != null)
			{
				_description = new ParametrizedString(
					_skill.ResponseJson[TYPE_KEY_DESCRIPTION], json[TYPE_KEY_PARAMS]);
			}
			else
			{
				_description = new ParametrizedString(null, null);
			}

			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
			return this;
		}

		public override IResponse CreateInstance()
		{
			return new Effect();
		}

		public override void Perfom()
		{
			// do nothing
		}


	}
}
