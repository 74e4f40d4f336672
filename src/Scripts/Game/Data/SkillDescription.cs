/*
 * Holds one skill's id, name and description parsed from server JSON, and does nothing when
 * performed. ParametrizedString builds the name and description from a template plus parameters.
 * CreateNullSkillDescription gives a placeholder with a null id and strings built from empty
 * templates.
 */
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
	public class SkillDescription : BaseResponse 
	{
		// Methods

		public static SkillDescription CreateNullSkillDescription()
		{
			SkillDescription sD	=	new SkillDescription();
			sD._id				=	null;
			sD._name			=	new ParametrizedString(string.Empty);
			sD._description		=	new ParametrizedString(string.Empty);
			return sD;
		}

		public override IResponse Init(JSONObject json)
		{
			// Name and description are built from the same params entry, so one parameter list
			// feeds both strings.
			this._name			=	new ParametrizedString(json[TYPE_KEY_NAME], json[TYPE_KEY_PARAMS], false);
			this._description	=	new ParametrizedString(json[TYPE_KEY_DESCRIPTION], json[TYPE_KEY_PARAMS], false);
			// The id comes from the uniquestringid key and stays null when that key can't be read.
			json.GetField(ref this._id	    ,   "uniquestringid",   s   =>	{   this._id	=   null;  });
            json.GetField(ref this._type, TYPE_KEY_TYPE, s => { this._type = null; });
			return this;
		}

		// Creates instance of its type and fill with default values (for further using in template method)
		public override IResponse CreateInstance()
		{
			return new SkillDescription ();
		}

		/// <summary>
		/// Empty on purpose of use: this type only carries data for readers of Name, Description
		/// and Id.
		/// </summary>
		public override void Perfom()
		{
		}

		// Fields

		private string _id;

		private ParametrizedString _name;
		private ParametrizedString _description;
		public string Name
		{
			get { return _name.BuiltString; }
		} 
		public string Description
		{
			get { return _description.BuiltString; }
		}
		public string Id
		{
			get {	return	this._id;	}
		}
	}
}
