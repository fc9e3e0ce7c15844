/*
 * Serializable pairs linking a sound id to one clip and a voice id to alternative clips.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4 {
	[System.Serializable]
	public class EventAudioClip {
		public AudioId audioId;
		public AudioClip audioClip;
	}

	[System.Serializable]
	public class EventVoiceClip {
		public VoiceId voiceId;
		public List<AudioClip> voiceClip;
	}
}
