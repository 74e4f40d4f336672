/*
 * Reply to a read-notice request. It uses the inherited Init, and its Perfom body is empty.
 */
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Notifications
{
    public class ReadNoticeResponse : BaseResponse
    {
        public override IResponse CreateInstance()
        {
            return new ReadNoticeResponse();
        }

        public override void Perfom()
        {
        }
    }
}
