/*
 * Reads only the type field and, when performed, tells the game manager that a reconnect happened.
 */
namespace Assets.Scripts.Game.Data
{
    using Assets.Scripts.Game.Interfaces;

    public class RecconectEvent : BaseResponse
    {
        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            return this;
        }

        /// <summary>
        /// Supplies a fresh instance for the response factory.
        /// </summary>
        public override IResponse CreateInstance()
        {
            return new RecconectEvent();
        }

        public override void Perfom()
        {
            Assets.Scripts.Engine.NoSingleton<GameManager>.Instance.OnReconnect();
        }
    }
}
