/*
 * Plays background music, sound effects and avatar voices through an AudioRegistry, which it
 * creates from a prefab the first time one is needed. Background music is tracked as a single
 * current stream id: Crossfade fades the old stream out and the new one in, and FadeIn swaps in
 * night variants between 18:00 and 06:00. Sound effects and voices play as one-shots only after
 * SetUserPreferences has enabled sound and while the user's sound setting is on. StopLoadingAudio
 * separately fades out a loading-screen audio object found by tag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Alsanor.Hex4;
namespace Alsanor.Hex4 
{
    public class AudioService : MonoBehaviour, IAudioService
	{

        public AudioRegistry audioRegistry;

        public List<EventVoiceClip> currentVoiceList;
	
		/// <summary>
		/// Both start false, so Play and PlayVoice stay silent until SetUserPreferences is called.
		/// </summary>
		private bool _musicEnabled  = false;
		private bool _soundEnabled  = false;

        private MusicStreamId currentBgm = MusicStreamId.Null;
        /// <summary>
        /// Reads and writes the same field as currentBgm; setting it changes no playback, only
        /// which stream later fades treat as current.
        /// </summary>
        public MusicStreamId cucurrentBgm
        {
            get
            {
                return currentBgm;
            }
            set
            {
                currentBgm = value;
            }
        }
        AudioRegistry IAudioService.audioRegistry
        {

            get
            {
                return this.audioRegistry;
            }
            set
            {
                this.audioRegistry = value;
            }
        }
        /// <summary>
        /// Uses the enum's integer value as an index into musicStreams, so the array order must
        /// match MusicStreamId. Any value outside 0 to Length-1 returns null, and every caller
        /// treats null by doing nothing.
        /// </summary>
        public IMusicStream GetMusicStream(MusicStreamId id)
		{
			_checkAudioRegistry();
			int idx = (int) id;
			return idx >= 0 && idx < audioRegistry.musicStreams.Length ? audioRegistry.musicStreams[idx] : null;
		}

		public bool IsPlay(MusicStreamId id)
		{
			IMusicStream stream = GetMusicStream(id);
			if(stream != null)
				return stream.IsPlay();
			return false;
		}

		public void Crossfade(MusicStreamId to)
		{
			// Nothing happens when the target is already current or the user has background music
			// turned off.
			if(currentBgm == to || !ModelInstance.Instance.user.isBgmOn) return;
            //如果切换时有加载界面的音乐存在，将它关闭,然后播放之前在Loading界面没有播放音乐
            if(loadingAudio == null)
            StopLoadingAudio();           

			// Both branches fade in after 1 second; the old stream is faded out first only when
			// one was set.
			if( currentBgm != MusicStreamId.Null) {
			    FadeOut(currentBgm);
                FadeIn(to, 1f);
			}
			else
			{
                FadeIn(to, 1f);
			}
		}

        /// <summary>
        /// 停止Loading界面的声音，音量慢慢变低
        /// </summary>
        public void StopLoadingAudio()
        {           
            // Expects an object tagged LoadingAudio that carries an AudioSource and a
            // LoadingAudioPlayer; that player's coroutines are stopped before this service's own
            // fade starts.
            loadingAudio = GameObject.FindGameObjectWithTag("LoadingAudio");
            loadingAudioSource = loadingAudio.GetComponent<AudioSource>();
            loadingAudio.GetComponent<LoadingAudioPlayer>().StopAllCoroutines();
            StartCoroutine(LoadingAudioFadeOut());
        }



        /// <summary>
        /// Lowers the volume by 0.02 each fixed step; from 1.0 that takes 50 steps, about one
        /// second at Unity's default 0.02 s fixed timestep. StopAllCoroutines at zero ends this
        /// loop and also any other coroutine this service is running, such as a pending
        /// DelayPlayAudio.
        /// </summary>
        private IEnumerator LoadingAudioFadeOut()
        {
            while (loadingAudioSource.volume >= 0)
            {
                loadingAudioSource.volume -= 0.02f;
                if (loadingAudioSource.volume <= 0)
                {
                    StopAllCoroutines();
                }
                yield return new WaitForFixedUpdate();
            }

        }
        GameObject loadingAudio;
        AudioSource loadingAudioSource;


        public MusicStreamId GetCurrentMusicStreamID()
        {
            return currentBgm;
        }
        private void FadeIn(MusicStreamId id, float delay = 0)
		{
            
			MusicStreamId streamId = id;
			// Night covers hours 18 through 5: hour 20 passes the first test, hour 5 the second,
			// and hours 6 to 17 pass neither.
			if(GlobalUtility.TimeNow.Hour >= NIGHT_TIME_START || GlobalUtility.TimeNow.Hour < NIGHT_TIME_END)
			{
                switch (id)         //排队新手关卡及邮轮关卡音乐，若为晚上
                {
                    case MusicStreamId.WorldMap:
                        streamId = MusicStreamId.WorldMapDark;
                        break;
                    case MusicStreamId.Game:
                        streamId = MusicStreamId.GameDark;
                        break;
                }
			}            

            // The possibly swapped id is recorded even when the stream is missing or music is off,
            // so later fades and GoonPlayMusic use the night variant.
            currentBgm = streamId;
            IMusicStream fadeInStream = GetMusicStream(streamId);
			if(fadeInStream != null && ModelInstance.Instance.user.isBgmOn)
			{
				fadeInStream.FadeIn (delay);
			}
		}

		/// <summary>
		/// Returns whether the stream had been playing; a missing stream counts as not playing.
		/// </summary>
		private bool FadeOut(MusicStreamId id)
		{
			IMusicStream fadeOutStream = GetMusicStream(id);

			if(fadeOutStream != null)
			{
				return fadeOutStream.FadeOut ();
			}
			return false;
		}

		public void GoonPlayMusic()
		{
			// Restarts the current stream with no delay; StopMusic leaves currentBgm set, which is
			// what lets this call resume it.
			if(currentBgm != MusicStreamId.Null){
                FadeIn (currentBgm,0);
            }

		}

		public void StopMusic()
		{
            FadeOut(currentBgm);
            StopLoadingAudio();
        }

		private float lastSoundTime = 0;
		/// <summary>
		/// Picks the first audioMap entry with this id whose clip is ready to play; the shared
		/// soundAudioSource volume is set to the requested value before each one-shot.
		/// </summary>
		public void Play(AudioId audioId,float volume = 0.26f, bool volumeCtr = true)
		{
			if(audioId == AudioId.Default || !_soundEnabled || !ModelInstance.Instance.user.isSeOn)
				return;
            _checkAudioRegistry();


            for (int index = 0; index < audioRegistry.audioMap.Count; index++) {
                EventAudioClip aClip = audioRegistry.audioMap [index];
                if (aClip.audioId == audioId && aClip.audioClip != null && aClip.audioClip.isReadyToPlay) {
                    try {
                        audioRegistry.soundAudioSource.volume = volume;
                        audioRegistry.soundAudioSource.PlayOneShot (aClip.audioClip);
                    } catch (System.Exception ex) {
						Log.Error("AUDIO : Failed to play sound for " + audioId.ToString(),ex.Message + ex.StackTrace);
                    }
                    break;
                }
			}
        }

        /// <summary>
        /// Chooses the voice list from the current avatar. Kiki and Lala use lists on the registry,
        /// the event avatars listed below are loaded through GetEventAvatarVoiceByType, and any
        /// other type keeps the list left by the previous call.
        /// </summary>
        public void PlayVoice(VoiceId voiceId, float volume = 0.7f, bool volumeCtr = true)
        {
			if(!_soundEnabled || !ModelInstance.Instance.user.isSeOn)
				return;
            _checkAudioRegistry();
            IUser user = ModelInstance.Instance.user;
            int avatarId = user.GetCurrentAvatar();
            AvatarConfig.AvatarType avatarType = AvatarConfig.Instance.GetAvatar(avatarId).type;
            switch (avatarType)
            {
                case AvatarConfig.AvatarType.Kiki:
                    currentVoiceList = audioRegistry.kikiVoiceMap;
                    break;
                case AvatarConfig.AvatarType.Lala:
                    currentVoiceList = audioRegistry.lalaVoiceMap;
                    break;
				case AvatarConfig.AvatarType.Aoishota:
				case AvatarConfig.AvatarType.Cinnamon:
                case AvatarConfig.AvatarType.KT:
                case AvatarConfig.AvatarType.Sakura:
                case AvatarConfig.AvatarType.Pink7:
                case AvatarConfig.AvatarType.Pink8:
                case AvatarConfig.AvatarType.Black9:
                case AvatarConfig.AvatarType.Black10:
                case AvatarConfig.AvatarType.Mell:
                case AvatarConfig.AvatarType.Mell2:
                case AvatarConfig.AvatarType.pn1:
                case AvatarConfig.AvatarType.pn2:
                case AvatarConfig.AvatarType.gude1:
                case AvatarConfig.AvatarType.gude2:
                case AvatarConfig.AvatarType.airi1:
                case AvatarConfig.AvatarType.airi2:
                case AvatarConfig.AvatarType.airi3:
                    currentVoiceList = audioRegistry.GetEventAvatarVoiceByType(avatarType);
                    break;
                default:
                    break;
            }

            for (int index = 0; index < currentVoiceList.Count; index++)
            {
                EventVoiceClip voiceClip = currentVoiceList[index];
                if (voiceClip.voiceId == voiceId && voiceClip.voiceClip != null)
                {
                    try
                    {
                        audioRegistry.voiceAudioSource.volume = volume;
                        // Random.Range with integers excludes the upper bound, so with three clips
                        // randomInt is 0, 1 or 2 and exactly one clip plays; an empty list plays
                        // nothing.
                        int randomInt = Random.Range(0, voiceClip.voiceClip.Count);
                        for (int i = 0; i < voiceClip.voiceClip.Count; i++) {
                            if (randomInt == i)
                            {
                                audioRegistry.voiceAudioSource.PlayOneShot(voiceClip.voiceClip[i]);
                            }
                        }

                    }
                    catch (System.Exception ex)
                    {
                        Log.Error("AUDIO : Failed to play sound for " + voiceId.ToString(), ex.Message + ex.StackTrace);
                    }
                    break;
                }
            }
        }

		public void DelayPlay(AudioId audioId)
		{
			StartCoroutine (DelayPlayAudio (audioId));
		}

		IEnumerator DelayPlayAudio(AudioId audioId)
		{
			_checkAudioRegistry();
			// Waits the registry's DelayTime, then plays at Play's default volume.
			yield return new WaitForSeconds(audioRegistry.DelayTime);
			Play(audioId);
		}


		public void SetUserPreferences(bool musicEnabled, bool soundEnabled)
		{
			_musicEnabled = musicEnabled;
            _soundEnabled = soundEnabled;
            _checkAudioRegistry();
			// Each stream's enabled setter starts or stops its source only if that stream is
			// currently playing.
			for(int i = 0; i < audioRegistry.musicStreams.Length; ++i)
			{
				IMusicStream stream = audioRegistry.musicStreams[i];
				stream.enabled = _musicEnabled;
            }
		}


		/// <summary>
		/// The prefab copy is marked DontDestroyOnLoad so the registry survives scene changes and
		/// is not loaded again.
		/// </summary>
		private void _checkAudioRegistry()
		{
			if(audioRegistry == null)
			{
				GameObject obj = calmefen.ResourcesEx.LoadResourcesOrLocal<GameObject>("Prefabs/Misc/AudioRegistry");
                GameObject newObj = GameObject.Instantiate(obj);
                audioRegistry = newObj.GetComponent<AudioRegistry>();
                Object.DontDestroyOnLoad(newObj);
			}
        }
		/// <summary>
		/// Night bounds in hours, used by FadeIn.
		/// </summary>
		const int NIGHT_TIME_START = 18;
		const int NIGHT_TIME_END = 6;
	}
}
