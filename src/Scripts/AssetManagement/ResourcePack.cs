/*
 * Holds one tag mask's resources, keyed by resource ID, with the pack's ResourceFlags state.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Engine;
using AssetBundles;

namespace Assets.Scripts.AssetManagement {
	public class ResourcePack {

		public ResourceFlags State;

		public Dictionary<string, ResourceDescriptor> Pack = new Dictionary<string, ResourceDescriptor>( );
	}
}
