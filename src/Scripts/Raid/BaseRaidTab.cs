using Assets.Scripts.UI.Core;
using UnityEngine;

namespace Assets.Scripts.Raid
{
    /// <summary>
    /// A screen of the raid scene. RaidSceneController initialises it once and then shows it by
    /// activating its object, which counts as selecting the tab.
    /// </summary>
    public class BaseRaidTab : MonoBehaviour
    {
        private IUserActionsBinder _userActionsBinder;

        protected IUserActionsBinder UserActionsBinder
        {
            get { return _userActionsBinder; }
        }

        public virtual void Init(IUserActionsBinder userActionsBinder)
        {
            _userActionsBinder = userActionsBinder;
        }

        protected virtual void OnTabSelected()
        {
        }

        private void OnEnable()
        {
            // Before Init the scene is still being built, so there is nothing to refresh yet.
            if (_userActionsBinder != null)
            {
                OnTabSelected();
            }
        }
    }
}
