/*
 * Init stores a packed data string. Perfom unpacks it and hands the result to GlobalManager to be
 * handled as a new request.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using System;

namespace Assets.Scripts.Game.Data
{
    public class CompressorEvent : BaseResponse
    {
        private string _data;

        public CompressorEvent()
        {
        }

        #region implemented abstract members of BaseResponse

        public override IResponse CreateInstance()
        {
            return new CompressorEvent();
        }

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _data, TYPE_KEY_DATA, delegate(string s) { _data = null; });
            return this;
        }

        public override void Perfom()
        {
            // Base64 decoding, lzip decompression and UTF-8 decoding must run in this order, since
            // each step consumes the previous one's output.
            string json = System.Text.Encoding.UTF8.GetString(lzip.decompressBuffer(Convert.FromBase64String(_data)));

            GlobalManager.Instance.SelfRequest(new JSONObject(json));
        }

        #endregion
    }
}
