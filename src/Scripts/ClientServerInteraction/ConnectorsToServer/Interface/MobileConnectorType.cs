namespace Assets.Scripts.ClientServerInteraction.ConnectorsToServer.Interface
{
    /// <summary>
    /// The platform account service behind a mobile connector.
    /// </summary>
    public enum MobileConnectorType
    {
        Android,
        IPhone
    }
}
