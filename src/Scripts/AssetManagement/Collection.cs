/*
 * Indexes a collection's resources by tag mask into packs of descriptors, and resolves each
 * request to the best-fitting pack. It then loads the asset from an asset bundle or through
 * Unity's Resources. TryGetPack picks the pack for a mask and stores its key in m_LastClosestMask.
 * Load and RequestBundles read that key straight after calling it, so that call must come first. A
 * bundle name is the collection Name plus the tag manager's short string for the pack's mask.
 * SaveTo and LoadFrom write and read the same line-based layout, and the host ResourceManager
 * supplies the tag manager and the name registry.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;
using Assets.Scripts.Engine;
using System.Linq;
using AssetBundles;
using Type = System.Type;

namespace Assets.Scripts.AssetManagement {

	public class Collection {
		// Collection is an atomic knot type within each ResourceManager.
		// It's a bundled tree structure with 3 levels:
		//  1. BUNDLE is linked with a tagsMask which systemized by TagManager;
		//	2. RESOURCE PACK of the interface contains related resources for an application state;
		//	3. INFO of the state contains a named string key of the resource;
		public Dictionary<int, ResourcePack> Items = new Dictionary<int, ResourcePack>( );

		private ResourceManager m_Host;
		/// <summary>
		/// Key chosen by the latest TryGetPack call; it is overwritten on every lookup, including
		/// ones that find no pack.
		/// </summary>
		private int m_LastClosestMask;

		public Collection( ResourceManager  host,
						   string           baseDir,
						   string           name,
						   ResourceIDBuildMode resIdBuildMode )
		{
			m_Name = name;
			PackName = name;
			BasePath = baseDir;
			ResIDBuildMode = resIdBuildMode;
			m_Host = host;

			// Strips everything up to and including "Resources/" (9 letters plus the separator),
			// so "Assets/Resources/UI" gives ResDir "UI/", a prefix usable with Resources.Load.
			var findPoint = BasePath.IndexOf("Resources" + Path.AltDirectorySeparatorChar);

			ResDir = findPoint < 0 ? string.Empty : BasePath.Substring(findPoint + 9 + 1) + Path.AltDirectorySeparatorChar;

			// Without a Resources folder, the part after "Assets/" is used instead:
			// "Assets/Art/UI" gives "Art/UI/". With neither folder, ResDir stays empty.
			if(ResDir == string.Empty) {
				findPoint = BasePath.IndexOf("Assets" + Path.AltDirectorySeparatorChar);
				ResDir = findPoint < 0 ? string.Empty : BasePath.Substring(findPoint + 6 + 1) + Path.AltDirectorySeparatorChar;
			}
		}

		// Collection's name property. Changes the dictionary name into host ResourceManager.
		private string m_Name;
		/// <summary>
		/// Renaming removes the old entry from the host's DataBase and adds this collection under
		/// the new name, so the setter relies on the host given to the constructor.
		/// </summary>
		public string Name { get { return m_Name; } set { m_Host.DataBase.Remove(m_Name); m_Host.DataBase.Add(value, this); m_Name = value; } }

		// Bundle name besed on the collection base name property.
		public string PackName { get; set; }

		// Collection's physical base.
		public string BasePath { get; set; }

		// Resources sub directory within collection's base
		public string ResDir { get; private set; }

		// Resouce ID build mode (with sub folders or no)
		public ResourceIDBuildMode ResIDBuildMode { get; private set; }

		/// <summary>
		/// Returns NONE when no pack fits the mask.
		/// </summary>
		public ResourceFlags GetState( int tagsMask ) {
			ResourcePack pack;
			if(!TryGetPack(tagsMask, out pack))
				return ResourceFlags.NONE;
			return pack.State;
		}

		public string[] GetKeys( int tagsMask, ResourceType type ) {
			ResourcePack pack;
			if(!TryGetPack(tagsMask, out pack))
				return new string[] { };

			// Counts matches first so the result array is sized exactly, then fills it in a second
			// pass over the same pack; an unmatched mask gives an empty array.
			int numKeys = 0;
			foreach (ResourceDescriptor resourceDescriptor in pack.Pack.Values) {
				if(resourceDescriptor.Type == type)
					numKeys++;
			}
			string[] result = new string[numKeys];
			int index = 0;
			foreach (KeyValuePair<string, ResourceDescriptor> resourceDescriptor in pack.Pack) {
				if(resourceDescriptor.Value.Type == type)
					result[index++] = resourceDescriptor.Key;
			}
			return result;
		}

		public string GetSceneRelPath(int tagsMask, string resID) {
			ResourcePack pack;
			if(!TryGetPack(tagsMask, out pack))
				return string.Empty;

			ResourceDescriptor resDescr;
			// Descriptors are looked up by lower-cased ID.
			if(!pack.Pack.TryGetValue(resID.ToLower(), out resDescr))
				return string.Empty;

			bool isPacked = (pack.State & ResourceFlags.PACKED_TO_BUNDLE) != 0;

			// A bundled scene is addressed by its ID as passed in; an unbundled one by ResDir plus
			// the extension-less RelPath.
			return isPacked ? resID : (ResDir + resDescr.RelPath);
		}

		public string[] GetUnbundledScenePaths() {

			var scenes = new List<string>();
			foreach(var pair in Items) {
				// Collects the full path (BasePath, RelPath and extension) of every descriptor, of
				// any type, in packs not flagged PACKED_TO_BUNDLE.
				if((pair.Value.State & ResourceFlags.PACKED_TO_BUNDLE) == 0) {
					foreach(var item in pair.Value.Pack)
						scenes.Add(BasePath + Path.AltDirectorySeparatorChar + item.Value.RelPath + item.Value.Extension);
				}
			}

			return scenes.ToArray();
		}

		public T Load<T>( int tagsMask, string resID ) where T : UnityEngine.Object {
			resID = resID.ToLower();

			ResourcePack pack;
			// Passing resID makes TryGetPack prefer packs that contain it. Its fallback to the
			// closest pack does not check the ID, hence the second lookup below.
			if(!TryGetPack(tagsMask, out pack, resID))
				return null;

			ResourceDescriptor resDescr;
			if(!pack.Pack.TryGetValue(resID, out resDescr))
				return null;

			bool isPacked = (pack.State & ResourceFlags.PACKED_TO_BUNDLE) != 0;

			// The bundle name uses m_LastClosestMask as set by the TryGetPack call above.
			// Unbundled assets load by ResDir plus RelPath without extension, as Resources.Load
			// expects.
			return isPacked ? 
						   AssetBundleManager.LoadAsset<T>(
						       Name + m_Host.TagManager.GetShortNamedString(m_LastClosestMask),
						       BasePath + Path.AltDirectorySeparatorChar + resDescr.RelPath + resDescr.Extension,
						       true) :
						   UnityEngine.Resources.Load<T>(ResDir + resDescr.RelPath);
		}

		public void SaveTo( StreamWriter stream ) {
			// Save number of tags packs
			stream.WriteLine(this.Items.Count);

			// For each tag pack save a tag state
			foreach(var resourcePack in Items) {
				// The mask is stored as the tag manager's named string and turned back into a mask
				// by DispatchNamedString on load.
				stream.WriteLine(m_Host.TagManager.GetNamedString(resourcePack.Key));
				// The bits with values 4 and 2 are cleared from the saved state.
				stream.WriteLine((int)resourcePack.Value.State & ~4 & ~2);
				stream.WriteLine(resourcePack.Value.Pack.Count);

				foreach(var resource in resourcePack.Value.Pack) {
					stream.WriteLine(resource.Key);
					stream.WriteLine(resource.Value.RelPath);
					stream.WriteLine(resource.Value.Extension);
				}
			}
		}

		public void LoadFrom( StreamReader stream ) {
			Items.Clear();

			// Reads the layout SaveTo writes: the pack count, then per pack the tag string, state
			// and resource count, and a key, RelPath and Extension line for each resource. Items
			// is cleared first, so if int.Parse throws on bad text, only the packs read so far
			// remain.
			int numTags = int.Parse(stream.ReadLine());
			// Load each tag pack with tag state flags
			for(int i = 0; i<numTags; i++) {
				int tagsMask = m_Host.TagManager.DispatchNamedString(stream.ReadLine());
				ResourceFlags state = (ResourceFlags)int.Parse(stream.ReadLine());
				// Unbundled packs are usable at once; bundled ones stay not ready until the flag
				// is set elsewhere.
				if((state & ResourceFlags.PACKED_TO_BUNDLE) == 0)
					state |= ResourceFlags.READY_FOR_USE;

				var resourcePack = new ResourcePack { State = state };
				// Load a resource pack itself
				int numPacks = int.Parse(stream.ReadLine());
				for(int j = 0; j<numPacks; j++) {
					// The key line is read before the two descriptor lines, which fill RelPath and
					// then Extension; setting Extension also sets the descriptor's Type.
					resourcePack.Pack.Add(stream.ReadLine( ),
						new ResourceDescriptor { RelPath = stream.ReadLine( ), Extension = stream.ReadLine( ) });
				}

				// A repeated mask in the file makes Dictionary.Add throw.
				Items.Add(tagsMask, resourcePack);
			}
		}

		public void Add( int tagsMask, string resID, ResourceDescriptor resource ) {
			ResourcePack pack = null;
			// A pack is created the first time its mask is used.
			if(!Items.TryGetValue(tagsMask, out pack)) {
				pack = new ResourcePack();
				Items.Add(tagsMask, pack);
			}

			// A duplicate ID in the same pack is logged and ignored, keeping the first descriptor.
			// The ID is stored as given, while Load and Remove look it up lower-cased.
			if(pack.Pack.ContainsKey(resID)) {
				Debug.LogError("ResourceManager->Collection> " + resID + "[" + tagsMask + "] exists!");
				return;
			}
			pack.Pack.Add(resID, resource);
		}

		public void Remove( string resID ) {
			resID = resID.ToLower();
			// Removes the ID from every pack; packs left empty are kept.
			foreach(var item in Items.Values) {
				item.Pack.Remove(resID);
			}
		}

		public void UnloadLocalized(int langMask) {
			foreach (KeyValuePair<int, ResourcePack> resourcePack in Items) {
				// Only packs that share a bit with langMask and are both ready and bundled are
				// unloaded; all others keep their state.
				if ((resourcePack.Key & langMask) == 0)
					continue;
				ResourcePack pack = resourcePack.Value;
				if ((pack.State & ResourceFlags.READY_FOR_USE) == 0)
					continue;
				if ((pack.State & ResourceFlags.PACKED_TO_BUNDLE) == 0)
					continue;
				AssetBundleManager.UnloadAssetBundle(Name + m_Host.TagManager.GetShortNamedString(resourcePack.Key), false);
				// Clearing the ready flag keeps the pack bundled but not ready, so TryGetPack skips
				// it until it is made ready again.
				pack.State &= ~ResourceFlags.READY_FOR_USE;
			}
		}

		public void RemoveAllExcept( ResourceType type ) {
			List<string> resToRemove = new List<string>();
			List<int> packsToRemove = new List<int>();
			// Removals are gathered in lists first because a Dictionary cannot change while it is
			// enumerated. Packs emptied by the filter are dropped afterwards.
			foreach(var item in Items) {
				ResourcePack pack = item.Value;
				resToRemove.Clear();
				foreach(var pair in pack.Pack) {
					if(pair.Value.Type != type) {
						resToRemove.Add(pair.Key);
					}
				}
				foreach(var res in resToRemove)
					pack.Pack.Remove(res);
				if(pack.Pack.Count == 0)
					packsToRemove.Add(item.Key);
			}
			foreach(var key in packsToRemove)
				Items.Remove(key);
		}

		public void FillBundleMap( BundleRequester requester ) {
			foreach(var item in Items) {
				// Registers every pack under its bundle name, with a BundleInfo linking back to
				// this collection and pack.
				requester.RegisterBundle(Name + m_Host.TagManager.GetShortNamedString(item.Key), new BundleInfo(this, item.Value));
			}
		}

		public void RequestBundles( int tagsMask, BundleRequester requester ) {
			// Request bundles without global tags
			foreach(var item in Items) {
				// First pass: packs with no global tag bits are requested whatever tagsMask is.
				if((item.Key & m_Host.TagManager.GlobalTagsBitMask) == 0)
					requester.RequestBundle(Name + m_Host.TagManager.GetShortNamedString(item.Key));
			}

			// Request bundles sharing global tags with the closest pack
			ResourcePack pack = null;
			if(TryGetPack(tagsMask, out pack)) {
				foreach(var item in Items) {
					// Second pass: packs whose global bits equal those of the pack TryGetPack
					// chose, read from m_LastClosestMask.
					if((item.Key & m_Host.TagManager.GlobalTagsBitMask) == (m_LastClosestMask & m_Host.TagManager.GlobalTagsBitMask))
						requester.RequestBundle(Name + m_Host.TagManager.GetShortNamedString(item.Key));
				}
			}
		}

		/// <summary>
		/// Splits masks into language-code bits and the remaining locale bits. A hit needs a
		/// nonzero request, the same language code, READY_FOR_USE and, when resID is given, that
		/// ID. A later hit replaces the kept one when its locale overlap with the request exceeds
		/// the whole kept mask.
		/// </summary>
		private bool TryGetPack(int tagsMask, out ResourcePack pack, string resID = "") {
			pack = null;
			int closestTagsMask = 0;
			int lastMatchingTagsMask = 0;
			int resIntLangCode = tagsMask & (int)m_Host.TagManager.LangCodeBitMask;
			int resIntLocaleMask = tagsMask & ~(int)m_Host.TagManager.LangCodeBitMask;

			foreach(var item in Items) {
				int itemTagsMask = item.Key;
				int itemIntLangCode = itemTagsMask & (int)m_Host.TagManager.LangCodeBitMask;
				int itemIntLocaleMask = itemTagsMask & ~(int)m_Host.TagManager.LangCodeBitMask;

				// Hit matching
				if(tagsMask != 0 && itemIntLangCode == resIntLangCode) {
					// Example, with a language mask of 0x0F and a request of 0x13: ready pack 0x03
					// is a first hit; ready pack 0x13 then overlaps by 0x10, which exceeds 0x03,
					// so it wins.
					if(lastMatchingTagsMask == 0 || ((itemIntLocaleMask & resIntLocaleMask) > lastMatchingTagsMask)) {
						if((item.Value.State & ResourceFlags.READY_FOR_USE) != 0) {
							if(resID == string.Empty || item.Value.Pack.ContainsKey(resID)) {
								lastMatchingTagsMask = itemTagsMask;
							}
						}
					}
				}

				// Closest mathing
				if(itemIntLangCode == 0 && (itemIntLocaleMask & resIntLocaleMask) > closestTagsMask) {
					// Language-neutral packs with the largest locale overlap become the fallback,
					// with no ready or ID check; in the example, a pack 0x10 would be used only if
					// no hit existed.
					closestTagsMask = itemTagsMask;
				}
			}

			// Return matching as first priority
			m_LastClosestMask = lastMatchingTagsMask != 0 ? lastMatchingTagsMask : closestTagsMask;

			// With neither a hit nor a fallback the key is 0, so only a pack stored under mask 0
			// can still be returned.
			return Items.TryGetValue(m_LastClosestMask, out pack);
		}
	}
}
