/*
 * Describes one resource by relative path and extension. Setting Extension also sets Type,
 * matching case-insensitively: scene, prefab, png/jpg image and mp3/wav/ogg sound extensions, with
 * anything else UNDEFINED.
 */
using UnityEngine;
using System;
using Assets.Scripts.Engine;
using AssetBundles;

namespace Assets.Scripts.AssetManagement {
	public class ResourceDescriptor {
		// Caps-distinct relative path, filename without extension
		public string RelPath;

		// General extension (.jpg, .prefab etc.)
		private string m_Extension;
		public string Extension {
			get { return m_Extension; }
			set {
				m_Extension = value;
				switch(value.ToLower()) {
					case ".unity": Type = ResourceType.SCENE; break;
					case ".prefab": Type = ResourceType.PREFAB; break;
					case ".png":
					case ".jpg": Type = ResourceType.IMAGE; break;
					case ".mp3":
					case ".wav":
					case ".ogg": Type = ResourceType.SOUND; break;
					default: Type = ResourceType.UNDEFINED; break;
				}
			}
		}

		public ResourceType Type { get; private set; }
	}
}
