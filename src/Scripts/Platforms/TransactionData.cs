/*
 * Empty base type for per-store transaction data passed to finalize requests.
 */
namespace Assets.Scripts.Platforms
{
    public class TransactionData
    {
    }
}
