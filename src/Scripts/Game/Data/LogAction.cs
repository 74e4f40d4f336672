/*
 * Parses one game-log entry from JSON into a subject ObjLog plus a list of result ObjLogs, and on
 * Perfom passes itself to the shared HistoryVisualizer, which adds it to the history buttons.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.History;
using Assets.Scripts.Game.Interfaces;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.Data
{
    public class LogAction : GameAction
    {
        private ObjLog _subject;
        private List<ObjLog> _result = new List<ObjLog>();

        public ObjLog Subject { get { return _subject; } }
        public List<ObjLog> Result { get { return _result; } set { _result = value; } }
        public bool IsHero { get { return _subject != null && _subject.IsHero; } }
        public string UniqueId { get { return _subject == null ? string.Empty : _subject.UniqueId; } }
        public bool IsTactic { get { return _subject != null && _subject.IsTactic; } }

        public override IResponse Init(JSONObject json)
        {
            _subject = (ObjLog)GlobalManager.Instance.Requests["objlog"].Create(json[TYPE_KEY_SUBJECT]);

            // A "module" field overrides the subject parsed above, so the subject becomes an
            // ObjLog wrapping the hero skill built by the "heroskill" factory.
            if (json.HasField("module"))
                _subject = new ObjLog((HeroSkill)GlobalManager.Instance.Requests["heroskill"].Create(json["module"]));
         
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            var jsonResult = json[TYPE_KEY_RESULT];

            // A missing or non-array result leaves Result as it was, and entries are appended, so
            // Result keeps earlier entries if Init runs twice on one instance.
            if(jsonResult != null && jsonResult.IsArray)
            {
                for(var i = 0; i < jsonResult.Count; ++i)
                {
                    Result.Add((ObjLog)GlobalManager.Instance.Requests["objlog"].Create(jsonResult[i]));
                }
            }

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new LogAction();
        }

        public override void Perfom()
        {
            HistoryVisualizer.Instance.LogAction(this);
        }
    }
}
