/*
 * One random module or card reward, read from JSON as a quality string and a quantity.
 */
namespace Assets.Scripts.Game.Data.Shop
{
	public class DLCCardReward
	{
		string _quality;
		int _quantity;

		public DLCCardReward()
		{
		}

		public string Quality
		{
			get
			{
				return _quality;
			}
		}

		public int Quantity
		{
			get
			{
				return _quantity;
			}
		}

		public void Init(JSONObject json)
		{
			// Missing fields default to quality "1" and quantity 0.
			json.GetField(ref _quality, "quality", s => _quality = "1");
			json.GetField(ref _quantity, "quantity", s => _quantity = 0);
		}
	}
}
