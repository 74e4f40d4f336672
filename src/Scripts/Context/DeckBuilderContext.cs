/*
 * Supplies the deck builder's UI camera and then its main camera, or an empty array when no
 * DeckManager instance exists.
 */
using UnityEngine;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;


namespace Assets.Scripts.Context
{
	public class DeckBuilderContext : ISceneContext
	{
		public Camera[] Cameras
		{
			get
			{
				return (!DeckManager.HasInstance()) ? 
					new Camera[]{ } : 
					new Camera[]{ DeckManager.Instance.BuilderUi.UiCamera, DeckManager.Instance.BuilderUi.MainCamera};
			}
		}
	}
}
