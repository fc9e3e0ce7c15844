/*
 * Holds the inspector-assigned audio sources, sound and voice clip lists, and music streams that
 * AudioService plays through, plus a cache of per-avatar voice lists loaded on demand.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Hex4;
namespace Alsanor.Hex4
{
    public class AudioRegistry:MonoBehaviour
    {
		public float DelayTime;
		public AudioSource soundAudioSource;
		public AudioSource voiceAudioSource;
		
		public List<EventAudioClip> audioMap;
        
        public List<EventVoiceClip> kikiVoiceMap;
        public List<EventVoiceClip> lalaVoiceMap;

        public Dictionary<AvatarConfig.AvatarType, AudioRegistry_AvatarVoice> eventAvatarVoiceMap = new Dictionary<AvatarConfig.AvatarType, AudioRegistry_AvatarVoice>();
		
		public MusicStream [] musicStreams;

        /// <summary>
        /// The first request for a type loads the prefab named after it (AvatarType.Sakura gives
        /// Prefabs/Misc/AvatarVoice_Sakura), instantiates it and caches its component; later calls
        /// return the cached list.
        /// </summary>
        public List<EventVoiceClip> GetEventAvatarVoiceByType(AvatarConfig.AvatarType avatarType)
        {
            if (!eventAvatarVoiceMap.ContainsKey(avatarType))
            {
                GameObject obj = calmefen.ResourcesEx.LoadResourcesOrLocal<GameObject>("Prefabs/Misc/AvatarVoice_" + avatarType);
                GameObject newObj = GameObject.Instantiate(obj);
                AudioRegistry_AvatarVoice instance = newObj.GetComponent<AudioRegistry_AvatarVoice>();
                eventAvatarVoiceMap.Add(avatarType, instance);
            }
            return eventAvatarVoiceMap[avatarType].eventAvatarMap;
        }
	}
}
