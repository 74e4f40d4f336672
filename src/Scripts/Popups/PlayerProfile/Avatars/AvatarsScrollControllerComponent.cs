/*
 * Builds the avatar tile list for the picker. FillData removes the old tiles and makes one tile
 * per avatar that has a sprite. Each tile is cloned from a prototype, placed under the content
 * transform and given the selection callback. The created tiles are kept in a list so
 * SetCurrentAvatar can mark the current one.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups.PlayerProfile.Avatars
{
    public class AvatarsScrollControllerComponent : MonoBehaviour
    {
        [SerializeField]
        private Transform _content;

        [SerializeField]
        private ToggleGroup _toggleGroup;
        
        
        /// <summary>
        /// Holds only tiles made by the last FillData. It is cleared there even though Destroy
        /// removes old objects later.
        /// </summary>
        private List<AvatarsScrollAvatarControllerComponent> _avatarsList = new List<AvatarsScrollAvatarControllerComponent>();


        public void FillData(List<ProfileAvatarsInfo.AvatarInfo> avatarsList, Action<bool, ProfileAvatarsInfo.AvatarInfo> onSelectedAvatarChanged)
        {
            ClearChilds(_content);

            _avatarsList.Clear();
            
            foreach (var avatar in avatarsList)
            {
                // Sprites come from the "profile" resources, keyed by avatar UId.
                var avatarSprite = ResourceManager.Instance.Load<Sprite>("profile", avatar.UId);
                if (avatarSprite == null)
                {
                    // Skips an avatar without a sprite, so only that avatar is
                    // left out of the list.
                    continue;
                }
                
                GameObject plashka = GameObject.Instantiate((GameObject)ResourceManager.Instance.Load("popups", "Avatar Prototype"));
                plashka.SetActive(true);
                // SetParent keeps the world position by default, so local position and scale are
                // reset next to fit the content layout.
                plashka.transform.SetParent(_content);
                // Each tile's object is named after its avatar UId.
                plashka.transform.name = avatar.UId;
                plashka.transform.localPosition = Vector3.zero;
                plashka.transform.localScale = Vector3.one;
                
                var avatarScrollAvatarController = plashka.GetComponent<AvatarsScrollAvatarControllerComponent>();
                avatarScrollAvatarController.SetParams(avatar, avatarSprite, _toggleGroup, onSelectedAvatarChanged);
                
                // With 5 avatars and one missing sprite, 4 tiles are created and 4 entries are
                // added here.
                _avatarsList.Add(avatarScrollAvatarController);
            }
        }
        
        public void SetCurrentAvatar(string currentAvatarId)
        {
            foreach (var avatar in _avatarsList)
            {
                avatar.CheckIfCurrentAvatar(currentAvatarId);
            }
        }

        private static void ClearChilds(Transform transform)
        {
            foreach (Transform child in transform)
                Destroy(child.gameObject);
        }
    }
}
