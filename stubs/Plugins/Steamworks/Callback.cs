// Stand-in for Steamworks.NET's Callback<T>: registers a handler for a Steam callback struct; with no Steam client none is ever posted.
namespace Steamworks
{
    /// <summary>A registered handler for callbacks of type T. Steam is absent, so the handler is never called.</summary>
    public sealed class Callback<T> where T : struct
    {
        public delegate void DispatchDelegate(T param);

        private readonly DispatchDelegate _func;

        private Callback(DispatchDelegate func)
        {
            _func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }
    }
}
