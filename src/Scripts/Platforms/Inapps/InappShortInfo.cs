/*
 * Price info for one store item: id, price string, currency code.
 */
namespace Assets.Scripts.Platforms.Inapps
{
    public class InappShortInfo
    {
        public string Id;
        public string Price;
        public string CurrencyCode;
    }
}
