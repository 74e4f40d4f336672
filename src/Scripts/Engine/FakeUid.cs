/*
 * Each read of Uid returns a new string counting down from -1: first "-1_fakeuid", then
 * "-2_fakeuid", and so on.
 */
namespace Assets.Scripts.Engine
{
    public class FakeUid : SimpleSingleton<FakeUid>
    {
        private int _num = -1;

        public string Uid
        {
            get
            {
                return (_num--) + "_fakeuid";
            }
        }
    }
}
