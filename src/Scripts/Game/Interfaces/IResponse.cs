namespace Assets.Scripts.Game.Interfaces
{
    /// <summary>
    /// A server message handler: Create makes a fresh handler of the same kind from a message, Init
    /// fills this one, Perfom applies it to the game.
    /// </summary>
    public interface IResponse
    {
        string Type { get; set; }

        bool InProgress { get; set; }

        JSONObject ResponseJson { get; set; }

        IResponse Create(JSONObject json, bool recreateResponseJson = false);

        IResponse Init(JSONObject json);

        void Perfom();

        bool IsReadyForPerform();

        int GetDamage();

        float GetTime();

        string GetSoundKey();

        string GetCardId();
    }
}
