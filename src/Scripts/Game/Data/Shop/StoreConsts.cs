/*
 * Holds the items-type string that marks downloadable content and three pack name strings.
 */
namespace Assets.Scripts.Game.Data.Shop
{
	public class StoreConsts
	{
		public const string DOWNLOADABLE_CONTENT_TYPE = "additional_content";
		public const string CAPTAIN_PACK_NAME = "captain";
		public const string CONQUEROR_PACK_NAME = "conqueror";
		public const string EMPEROR_PACK_NAME = "emperor";
	}
}
