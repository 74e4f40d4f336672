namespace Assets.Scripts.Popups
{
    /// <summary>
    /// Error popup for a promo code the server refused; it shows the server's description.
    /// </summary>
    public class IncorrectPromocodePopup : InformationPopup
    {
        public void Init(string description)
        {
            IsError = true;
            SetContentText(description);
        }
    }
}
