/*
 * A yes/no/cancel popup whose yes and no actions add nothing to the base class. A close request
 * just calls ClosePopup.
 */
using Assets.Scripts.UI.SceneContollers.Popups;

namespace Assets.Scripts.Popups
{
	public class SorryTraineePopup: YesNoCancelPopupSceneRoot, IClosablePopup
	{
		public void CloseRequest()
		{
			ClosePopup();
		}

		protected override void CustomizableYesAction()
		{

		}

		protected override void CustomizableNoAction()
		{
			
		}
	}
}
