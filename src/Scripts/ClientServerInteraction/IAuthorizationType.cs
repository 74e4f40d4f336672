namespace Assets.Scripts.ClientServerInteraction
{
    /// <summary>
    /// Builds the first message a socket connector sends to authorize itself.
    /// </summary>
    public interface IAuthorizationType
    {
        JSONObject GetAuthorizationMessage();
    }
}
