/*
 * Holds one notification. It is either a local message built from a plain string, or one parsed
 * from a server JSON object whose description and news links are filled from a shared "params"
 * object through ParametrizedString. Url picks between the newer "news_urls" entry and the plain
 * "news_url" according to _oldFormat. MarkAsRead reports the read to the server once and refreshes
 * an open notification center.
 */
using System;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Popups;

namespace Assets.Scripts.Notifications
{
    [Serializable]
    public class NotificationContent
    {
        private const string UID_KEY = "uid";
        private const string DESCRIPTION_KEY = "description";
        private const string READ_KEY = "read";
        private const string NEWS_KEY = "is_news";
        private const string URL_KEY = "news_url";
        private const string URLS_KEY = "news_urls";
        private const string TIMESTAMP_KEY = "created";
        private string _uid;
        private ParametrizedString _description;
        private ParametrizedString _newsUrls;
        private bool _read;
        private bool _isNews;
        private string _url;
        private int _timeStamp;
        /// <summary>
        /// True when the server object has no "news_urls" field or that field is null. The local
        /// constructor leaves it false, so Url then returns the string built from an empty value.
        /// </summary>
        private bool _oldFormat;

        public NotificationContent(string description, bool read = true)
        {
            _description = new ParametrizedString(description);
            _newsUrls = new ParametrizedString(string.Empty);
            // Local messages default to read, which makes MarkAsRead do nothing for them unless
            // false is passed.
            _read = read;
        }

        public NotificationContent(JSONObject obj)
        {
            obj.GetField(ref _uid, UID_KEY, e => _uid = null);
            obj.GetField(ref _read, READ_KEY, e => _read = false);
            obj.GetField(ref _isNews, NEWS_KEY, e => _isNews = false);
            obj.GetField(ref _url, URL_KEY, e => _url = null);
            obj.GetField(ref _timeStamp, TIMESTAMP_KEY, e => _timeStamp = 0);
            _oldFormat = !obj.HasField(URLS_KEY) || obj[URLS_KEY].IsNull;
            _newsUrls = new ParametrizedString(obj[URLS_KEY], obj["params"], true);
            _description = new ParametrizedString(obj[DESCRIPTION_KEY], obj["params"]);
        }
        
        public string Uid { get { return _uid; } }
        public string Description { get { return _description.BuiltString; } }
        public bool Read{ get { return _read; } }
        public int TimeStamp { get { return _timeStamp; } }
        public bool IsNews { get { return _isNews; } set { _isNews = value; } }
        public string Url { get { return !_oldFormat ? _newsUrls.BuiltString : _url; } }

        public void MarkAsRead()
        {
            // The early return keeps repeated calls from sending another ReadNotice request or
            // refreshing the popup again.
            if (_read) return;
            _read = true;
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.ReadNotice(_uid);
            var page = PopupController.Instance.Get<NotificationCenterPopupController>();
            if (page != null)
                page.UpdateList();
        }
    }
}
