/*
 * Component on each avatar voice prefab, carrying that avatar's voice clip list.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Alsanor.Hex4
{
    public class AudioRegistry_AvatarVoice : MonoBehaviour
    {
        public AvatarConfig.AvatarType avatarType;

        public List<EventVoiceClip> eventAvatarMap;
    }
}
