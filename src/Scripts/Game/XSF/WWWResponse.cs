namespace Assets.Scripts.Game.XSF
{
    /// <summary>
    /// Answer of an account request: the server's rc (-1 when the request itself failed) and the
    /// whole JSON answer.
    /// </summary>
    public class WWWResponse
    {
        public const int REQUEST_FAILED_RC = -1;

        public WWWResponse(int rc, JSONObject data, string error)
        {
            RC = rc;
            Data = data;
            Error = error;
        }

        public int RC { get; private set; }

        public JSONObject Data { get; private set; }

        public string Error { get; private set; }
    }
}
