/*
 * Parses the server's list of video tutorials. GotVideoTutorialsResponse.Init builds one
 * VideoTutorialItem per array entry, and each item reads its own fields with empty-string
 * defaults. Lookups by tag then search that array. Items with a tag count as Skill videos and the
 * rest as Tutor videos.
 */
using UnityEngine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Game.Data
{
    public class VideoTutorialItem
    {

        public enum TutorialType
        {
            Tutor = 1,
            Skill = 2
        }

        private string _id;//v_1
        private string _name;//Title e.g. введение в корабельную систему
        private string _description;//e.g. расскажем как этим пользоваться и какие есть эффекты у систем.
        private string _link; // r2JFMzIbAQQ
        private string _tag;
        private string _cardName;//e.g. вишервец
        private string _hash;//JC4KsX

        /// <summary>
        /// The title is read before uid because a missing uid falls back to the title. Only a
        /// non-null description is passed through StringUtils.FixJpnString.
        /// </summary>
        public VideoTutorialItem(JSONObject obj)
        {
            obj.GetField(ref _name, "title", delegate(string s) { _name = string.Empty; });
            obj.GetField(ref _id, "uid", delegate(string s) { _id = _name; });
            obj.GetField(ref _description, "description", delegate(string s) { _description = string.Empty; });
			if (_description != null) _description = StringUtils.FixJpnString(_description);
            obj.GetField(ref _link, "link", delegate(string s) { _link = string.Empty; });
            obj.GetField(ref _tag, "tag", delegate(string s) { _tag = string.Empty; });
            obj.GetField(ref _cardName, "card_name", delegate(string s) { _cardName = string.Empty; });
            obj.GetField(ref _hash, "hash", delegate(string s) { _hash = string.Empty; });
        }

        public string Id
        {
            get { return _id; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string Description
        {
            get { return _description; }
        }

        public string Link
        {
            get { return _link; }
        }

        public string Tag
        {
            get { return _tag; }
        }

        public string CardName
        {
            get { return _cardName; }
        }

        public string Hash
        {
            get { return _hash; }
        }

        /// <summary>
        /// Skill when Tag is non-empty, otherwise Tutor; a missing tag field gives an empty tag and
        /// therefore Tutor.
        /// </summary>
        public TutorialType Type
        {
            get { return (!string.IsNullOrEmpty(Tag)) ? TutorialType.Skill : TutorialType.Tutor; }
        }
    }

    public class GotVideoTutorialsResponse : BaseResponse
    {
        private int _rc;

        private VideoTutorialItem[] _videos;

        public VideoTutorialItem[] Videos
        {
            get { return _videos; }
        }

        /// <summary>
        /// Returns the first non-null item whose tag equals the argument exactly, or null when
        /// there is none or Init has not run yet.
        /// </summary>
        public VideoTutorialItem GetVideoWithTag(string tag)
        {
            if (_videos == null) return null;

            foreach (var item in _videos)
            {
                if (item != null && item.Tag == tag)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// A missing or non-array videos field yields an empty array, not null, so Videos is always
        /// set after Init. InProgress is cleared once parsing ends.
        /// </summary>
        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _rc, "rc", delegate(string s) { _rc = 0; });
            var obj = json["videos"];
            if (obj != null && obj.IsArray)
            {
                _videos = new VideoTutorialItem[obj.Count];
                for (var i = 0; i < obj.Count; i++)
                {
                    _videos[i] = new VideoTutorialItem(obj[i]);
                }
            }
            else
            {
                _videos = new VideoTutorialItem[0];
            }

            InProgress = false;

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new GotVideoTutorialsResponse();
        }

        /// <summary>
        /// Does nothing; results are read through Videos and GetVideoWithTag.
        /// </summary>
        public override void Perfom()
        {
        }
    }

}
