using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Friends
{
	/// <summary>
	/// Response type that only supplies CreateInstance; applying it changes nothing. The empty Start
	/// and Update methods do nothing.
	/// </summary>
	public class ViewFriendCollections : BaseResponse
	{
		public ViewFriendCollections() : base()
		{
		}

		private void Start()
		{
		}

		private void Update()
		{
		}

		public override IResponse CreateInstance()
		{
			return new ViewFriendCollections();
		}

		public override void Perfom()
		{
		}
	}
}
