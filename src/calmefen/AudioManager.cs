/*
 * AudioManager plays audio clips through a pool of child GameObjects, each with an AudioSource,
 * and manages the clips in a dictionary keyed by short names. A source's GameObject name is the
 * key of the clip it plays, and "<unuse>" marks a free slot. PlayAudio resolves or loads the clip,
 * picks an idle child and starts it. Each frame, Update frees children that stopped or whose bound
 * target went away, and fires their play-end callback. RemoveAllAudios only sets a flag, and the
 * next Update destroys every child unless a child loop is flagged as running.
 */
using UnityEngine;
using System.Collections.Generic;
using calmefen.Base;

namespace calmefen
{
	/// <summary>
	/// AudioManager is a componentInstance in GameEntry.
	/// It could play music and sound effect and manage audio resources.
	/// </summary>
	public class AudioManager : MonoBehaviour 
	{
		/// <summary>
		/// Value type of _mapAudioInfo; it holds only the clip.
		/// </summary>
		[System.Serializable]
		public class AudioInfo
		{
			public AudioClip audio;
		}
		/// <summary>
		/// Serializable key/value pair, because Unity does not serialize Dictionary; UpdateMapData
		/// copies these entries into _mapAudioInfo.
		/// </summary>
		[System.Serializable]
		public class AudioInfoEditor
		{
			public string key = string.Empty;
			public AudioInfo value;
			public AudioInfoEditor(string key, AudioInfo value)
			{
				this.key = key;
				this.value = value;
			}
		}
		/// <summary>
		/// Per-source settings added to each pooled child; PlayAudio overwrites every field on each
		/// play, and Update reads them.
		/// </summary>
		[System.Serializable]
		public class AudioInfoDelegate : MonoBehaviour
		{
			public bool isDestroyWhenEndOfPlay;
			public bool isBindTarget;
			public GameObject BindTarget;
			/// <summary>
			/// PlayAudio sets this to null on every play, so AddCallBack must be called after
			/// PlayAudio.
			/// </summary>
			public EventDelegateS CallfuncPlayEnd = null;
		}
		/// <summary>
		/// The callback event is called when the current audio at a certain time<br/>
		/// PlayEnd:<br/>
		/// 	The audio was finished, note: the Loop audio will never end.
		/// </summary>
		public enum CallBackEvent
		{
			PlayEnd,
		}

		//the foreach variable
		bool _isForeachChildren = false;
		/// <summary>
		/// Set by RemoveAllAudios and consumed by CheckRemoveAllAudios at the end of Update;
		/// _isForeachChildren is set around each child loop so that the bulk removal waits until no
		/// loop is flagged.
		/// </summary>
		bool _isDirtyRemoveAllAudios = false;
		//audio controll
		public bool OpenSoundEffect = true;
		public bool OpenMusic = true;
		/// <summary>
		/// Used only when the volume passed to PlayAudio is not strictly between 0 and 1;
		/// MusicVolume applies to looping audio and SoundEffectVolume to the rest.
		/// </summary>
		[Range(0.0f, 1.0f)]
		public float SoundEffectVolume = 1.0f;
		[Range(0.0f, 1.0f)]
		public float MusicVolume = 1.0f;
		//data storage
		[HideInInspector]
		public Dictionary<string, AudioInfo> _mapAudioInfo = new Dictionary<string, AudioInfo>();
		/// <summary>
		/// Filled outside of play, and copied into _mapAudioInfo by UpdateMapData.
		/// </summary>
		[HideInInspector]
		public List<AudioInfoEditor> _listAudioClips = new List<AudioInfoEditor>();
		//config
		private string _sUnuseAudioSourceName = "<unuse>";
		/// <summary>
		/// Read by GetAudioKey when a key is derived from a path.
		/// </summary>
		private int _iKeyPathLevel = 2;//the count of last word when path string was splited





		/// <summary>
		/// Builds the clip map from the serialized list before any lookup needs it.
		/// </summary>
		void Start()
		{
			UpdateMapData();
		}
		void Reset()
		{
		}
		/// <summary>
		/// Unregisters this instance from GameEntry.
		/// </summary>
		void OnDestroy()
		{
			GameEntry.RemoveIntance<AudioManager>();
		}
		/// <summary>
		/// Polls every child each frame and frees the ones whose audio is over, so
		/// GetValidAudioSourceTarget can reuse them.
		/// </summary>
		void Update()
		{
			for (int i = 0; i < transform.childCount; ++i) 
			{
				bool preparedDestroy = false;//is destroy the audioclip
				AudioSource audioSource = transform.GetChild(i).GetComponent<AudioSource>();
				// Free slots are skipped, so sources renamed by PauseAllAudio are not touched
				// here.
				if (audioSource.clip == null || audioSource.name == _sUnuseAudioSourceName)
				{
					continue;
				}
				// GetAudioInfo logs its own error on a miss, and the else branch below then logs a
				// second one.
				AudioInfo audioInfo = GetAudioInfo(audioSource.name);
				AudioInfoDelegate audioInfoDelegate = audioSource.GetComponent<AudioInfoDelegate>();
				if (audioInfo != null && audioSource != null)
				{
					if (audioInfoDelegate && audioInfoDelegate.isBindTarget)
					{
						// A source bound to a target is released once that target is destroyed or
						// inactive, even if it loops.
						if (audioInfoDelegate.BindTarget == null || (audioInfoDelegate.BindTarget && !audioInfoDelegate.BindTarget.activeInHierarchy))
						{
							preparedDestroy = true;
						}
					}
					// Looping audio keeps playing, so it only reaches release through the bind
					// check above.
					if (audioSource.clip != null && !audioSource.isPlaying)
					{
						preparedDestroy = true;
					}
					if (preparedDestroy)
					{
						if (audioInfoDelegate && audioInfoDelegate.CallfuncPlayEnd != null)
						{
							// The callback runs before the reset, so it can still find this source
							// by its name.
							audioInfoDelegate.CallfuncPlayEnd.Execute();
						}
						// The name is saved first because ResetAudioSource renames the source to
						// "<unuse>".
						string playedAudioName = audioSource.name;
						ResetAudioSource(audioSource);
						if (audioInfoDelegate && audioInfoDelegate.isDestroyWhenEndOfPlay)
						{
							// Drops only the map entry; the next PlayAudio with the same name
							// loads the clip again.
							removeAudioClip(playedAudioName);
						}
					}
				}
				else
				{
					Log.Error("missing Audio Component target=" + transform.GetChild(i));
				}
			}
			// Runs after the loop, so the pending bulk removal never overlaps this scan.
			CheckRemoveAllAudios();
		}

		#region static functions

		/// <summary>
		/// Rebuilds the map from _listAudioClips only when the two counts differ. Entries with a
		/// null clip are skipped, and a duplicate key makes Dictionary.Add throw. Clips added at
		/// runtime raise the map count, so the next call clears them and keeps only the list
		/// entries.
		/// </summary>
		public static void UpdateMapData()
		{
			var instance = GameEntry.GetComponentInstance<AudioManager>();
			if (instance._mapAudioInfo.Count == instance._listAudioClips.Count)
			{
				return;
			}
			instance._mapAudioInfo.Clear();
			for (int i = 0; i < instance._listAudioClips.Count; ++i)
			{
				if (instance._listAudioClips[i].value.audio == null)
				{
					continue;
				}
				instance._mapAudioInfo.Add(instance._listAudioClips[i].key, instance._listAudioClips[i].value);
			}
		}
		public static AudioSource PlayAudio(string audioName, bool isLoop = false, float volume = 1f, bool isAutoDestroyWhenEndOfPlay = false)
		{
			return PlayAudio(audioName, isLoop, volume, isAutoDestroyWhenEndOfPlay, null);
		}
		/// <summary>
		/// Binds the source to a GameObject; Update releases the source when that object is
		/// destroyed or inactive.
		/// </summary>
		public static AudioSource PlayAudioByTarget(string audioName, bool isLoop = false, float volume = 1f, GameObject BindTarget = null)
		{
			return PlayAudio(audioName, isLoop, volume, false, BindTarget);
		}
		private static AudioSource PlayAudio(string audioName, bool isLoop = false, float volume = 1f, bool isAutoDestroyWhenEndOfPlay = false, GameObject BindTarget = null)
		{
			AudioManager instance = GameEntry.GetComponentInstance<AudioManager>();
			AudioSource audioSource = null;
			// Looping audio counts as music and one-shot audio as a sound effect; when the
			// matching switch is off, null is returned.
			if ((!instance.OpenMusic && isLoop) || (!instance.OpenSoundEffect && !isLoop))
			{
				return audioSource;
			}
			var finalVolume = volume;
			var audioKey = string.Empty;
			// Example: 0.5 is kept, but the default 1 or any value of 0 or less is replaced by the
			// configured volume.
			if ((volume <= 0) || (volume >= 1))
			{
				finalVolume = isLoop ? instance.MusicVolume : instance.SoundEffectVolume;
			}
			// A path is shortened to a key by GetAudioKey, and a bare name is used as the key
			// directly.
			if (audioName.Contains(FileDefine.PATH_FLAG_SPLIT))
			{
				audioKey = GetAudioKey(audioName);
			}
			else
			{
				audioKey = audioName;
			}
			// On a miss, the clip is loaded by the full name. AddAudioClip then derives the key
			// again, and returns empty if the key equals "<unuse>".
			if (!GameEntry.GetComponentInstance<AudioManager>()._mapAudioInfo.ContainsKey(audioKey))
			{
				var loadTypeAudio = ResourcesEx.LoadResourcesOrLocal(audioName, typeof(AudioClip)) as AudioClip;
				if (loadTypeAudio == null)
				{
					Log.Error("can't create AudioClip, please check path is valid, audioName=" + audioName);
					return audioSource;
				}
				audioKey = instance.AddAudioClip(loadTypeAudio, audioName);
			}
			if (string.IsNullOrEmpty(audioKey))
			{
				return audioSource;
			}

			// Picks the first idle child, or creates a new one.
			var audioTarget = GetValidAudioSourceTarget();
			var maybeAudioSource = audioTarget.GetComponent<AudioSource>();
			audioSource = maybeAudioSource;
			maybeAudioSource.clip = GetAudioclip(audioKey);
			// This name is what Update, GetAudioSource and PauseAudio match against.
			maybeAudioSource.name = audioKey;
			maybeAudioSource.loop = isLoop;
			maybeAudioSource.volume = finalVolume;
			AudioInfoDelegate audioInfoDelegate = audioTarget.GetComponent<AudioInfoDelegate>();
			if (audioInfoDelegate == null)
			{
				audioInfoDelegate = audioTarget.AddComponent<AudioInfoDelegate>();
			}
			audioInfoDelegate.isDestroyWhenEndOfPlay = isAutoDestroyWhenEndOfPlay;
			audioInfoDelegate.CallfuncPlayEnd = null;
			audioInfoDelegate.BindTarget = BindTarget;
			audioInfoDelegate.isBindTarget = BindTarget != null;
			maybeAudioSource.Stop(); //warnning: must call stop before play. or it will error when restarting these AudioSource
			maybeAudioSource.Play();
			return audioSource;
		}
		public static AudioClip GetAudioclip(string audioName)
		{
			var audioInfo = GetAudioInfo(audioName);
			return audioInfo != null ? audioInfo.audio : null;
		}
		public static AudioSource GetAudioSource(string audioName)
		{
			return GetAudioSource(audioName, null);
		}
		/// <summary>
		/// Returns the first child named audioName. When bindTarget is given, the child's delegate
		/// must also hold that exact target. On a miss it logs an error and returns null.
		/// </summary>
		public static AudioSource GetAudioSource(string audioName, GameObject bindTarget)
		{
			AudioSource target = null;
			AudioManager instance = GameEntry.GetComponentInstance<AudioManager>();
			GameEntry.GetComponentInstance<AudioManager>()._isForeachChildren = true;
			for (int i = 0; i < instance.transform.childCount; ++i)
			{
				var audioSource = instance.transform.GetChild(i).GetComponent<AudioSource>();
				if (audioSource.name == audioName)
				{
					bool isMaybe = true;
					if (bindTarget)
					{
						AudioInfoDelegate audioInfoDelegate = audioSource.GetComponent<AudioInfoDelegate>();
						if (audioInfoDelegate == null || audioInfoDelegate.BindTarget == null || audioInfoDelegate.BindTarget != bindTarget)
						{
							isMaybe = false;
						}
					}
					if (isMaybe)
					{
						target = audioSource;
						break;
					}
				}
			}
			GameEntry.GetComponentInstance<AudioManager>()._isForeachChildren = false;
			if (target == null)
			{
				Log.Error("GetAudioSource error: not find audio source by audioName=" + audioName + " bindTarget=" + bindTarget);
			}
			return target;
		}
		/// <summary>
		/// Paused sources are renamed to "&lt;unuse&gt;", so this effectively finds only sources
		/// that are still active.
		/// </summary>
		public static AudioSource GetPlayingAudio(string audioName)
		{
			var audioSource = GetAudioSource(audioName);
			return (audioSource && audioSource.isPlaying) ? audioSource : null;
		}
		/// <summary>
		/// Attaches a method by name to the first source playing audioName, looked up without a
		/// bind target. Only PlayEnd is handled. SetParammater is called only when at least one
		/// parameter is given.
		/// </summary>
		public static void AddCallBack(CallBackEvent callbackEvent, string audioName, MonoBehaviour target, string funcName, params object[] paramaters)
		{
			var audioSource = GetAudioSource(audioName);
			if (audioSource == null)
			{
				Log.Error("AddCallBack error: not find audio source by audioName=" + audioName);
				return;
			}
			var audioInfoDelegate = audioSource.GetComponent<AudioInfoDelegate>();
			if (audioInfoDelegate == null)
			{
				Log.Error("AddCallBack error: missing AudioInfoDelegate by audioName=" + audioName);
				return;
			}
			switch (callbackEvent)
			{
			case CallBackEvent.PlayEnd:
			{
				if (audioInfoDelegate.CallfuncPlayEnd == null)
				{
					audioInfoDelegate.CallfuncPlayEnd = new EventDelegateS();
				}
				audioInfoDelegate.CallfuncPlayEnd.Set(target, funcName);
				if (paramaters.Length > 0)
				{
					audioInfoDelegate.CallfuncPlayEnd.SetParammater(paramaters);
				}
			}
			break;
			default:
				{
					Log.Error("AddCallBack error: unsupport type");
				}
			break;
			}
		}
		/// <summary>
		/// Destroys the source's GameObject, which Unity does at the end of the frame, and then
		/// removes the clip entry of the same key.
		/// </summary>
		public static void RemoveAudioSource(string audioName)
		{
			AudioSource target = GetAudioSource(audioName, null);
			if (target == null)
			{
				Log.Error("removeAudioclip error: not find AudioSource by audioName=" + audioName);
				return;
			}
			UnityEngine.Object.Destroy(target.gameObject);
			if (!GameEntry.GetComponentInstance<AudioManager>()._mapAudioInfo.ContainsKey(audioName))
			{
				Log.Error("removeAudioclip error: not find AudioClip by audioName=" + audioName);
				return;
			}
			GameEntry.GetComponentInstance<AudioManager>().removeAudioClip(audioName);
		}
		/// <summary>
		/// Removes every map entry whose clip is not on a playing child. Keys are gathered first,
		/// because removing from a dictionary during foreach throws.
		/// </summary>
		public static void RemoveUnuseAudios()
		{
			AudioManager instance = GameEntry.GetComponentInstance<AudioManager>();
			List<string> temporaryList = new List<string>();
			foreach (KeyValuePair<string, AudioInfo> iter in instance._mapAudioInfo)
			{
				AudioInfo currAudioInfo = instance._mapAudioInfo[iter.Key];
				bool maybeUnused = true;
				GameEntry.GetComponentInstance<AudioManager>()._isForeachChildren = true;
				for (int i = 0; i < instance.transform.childCount; ++i)
				{
					AudioSource audioSource = instance.transform.GetChild(i).GetComponent<AudioSource>();
					if (currAudioInfo.audio == audioSource.clip)
					{
						if (audioSource.isPlaying)
						{
							maybeUnused = false;
							break;
						}
					}
				}
				GameEntry.GetComponentInstance<AudioManager>()._isForeachChildren = false;
				if (maybeUnused)
				{
					temporaryList.Add(iter.Key);
				}
			}
			for (int i = 0; i < temporaryList.Count; ++i)
			{
				Log.Info("RemoveUnuseAudios: remove unuse audioName=" + temporaryList[i]);
				instance.removeAudioClip(temporaryList[i]);
			}
		}
		/// <summary>
		/// Deferred: the children and the map are cleared in the next Update.
		/// </summary>
		public static void RemoveAllAudios()
		{
			GameEntry.GetComponentInstance<AudioManager>()._isDirtyRemoveAllAudios = true;
		}
		/// <summary>
		/// Each match is paused and then freed by ResetAudioSource, so it cannot be resumed through
		/// this manager. With pauseAll false, the loop stops after the first match.
		/// </summary>
		public static void PauseAudio(string audioName, bool pauseAll = true)
		{
			AudioManager instance = GameEntry.GetComponentInstance<AudioManager>();
			GameEntry.GetComponentInstance<AudioManager>()._isForeachChildren = true;
			for (int i = 0; i < instance.transform.childCount; ++i)
			{
				AudioSource audioSource = instance.transform.GetChild(i).GetComponent<AudioSource>();
				if (audioSource.name == audioName)
				{
					audioSource.Pause();
					ResetAudioSource(audioSource);
					if (!pauseAll)
					{
						break;
					}
				}
			}
			GameEntry.GetComponentInstance<AudioManager>()._isForeachChildren = false;
		}
		public static void PauseAudioByTarget(string audioName, GameObject bindTarget)
		{
			AudioSource audioSource = GetAudioSource(audioName, bindTarget);
			if (audioSource)
			{
				audioSource.Pause();
				ResetAudioSource(audioSource);
			}
		}
		/// <summary>
		/// The sources are renamed but keep their clips; Update then skips them, and since they are
		/// not playing, GetValidAudioSourceTarget can reuse them.
		/// </summary>
		public static void PauseAllAudio()
		{
			AudioManager instance = GameEntry.GetComponentInstance<AudioManager>();
			GameEntry.GetComponentInstance<AudioManager>()._isForeachChildren = true;
			for (int i = 0; i < instance.transform.childCount; ++i)
			{
				AudioSource audioSource = instance.transform.GetChild(i).GetComponent<AudioSource>();
				audioSource.Pause();
				audioSource.name = instance._sUnuseAudioSourceName;
			}
			GameEntry.GetComponentInstance<AudioManager>()._isForeachChildren = false;
		}
		/// <summary>
		/// The key is made unique by GetAudioName. "&lt;unuse&gt;" is rejected because that name
		/// marks free sources.
		/// </summary>
		public string AddAudioClip(AudioClip clip, string audioName)
		{
			AudioInfo audioInfo = new AudioInfo();
			string key = GetAudioName(audioName);
			if (key == _sUnuseAudioSourceName)
			{
				Log.Error("AddAudioClip error: valid audioName=" + key);
				return string.Empty;
			}
			audioInfo.audio = clip;
			AddAudioClip(key, audioInfo);
			return key;
		}

		/// <summary>
		/// Keeps the trailing path levels given by _iKeyPathLevel, then drops everything up to and
		/// including the last "Resources/" (10 characters); e.g. "Resources/ui" becomes "ui".
		/// </summary>
		private static string GetAudioKey(string audioName)
		{
			string audioKey = string.Empty;
			audioKey = FileHelper.GetLastFileNameLevel(audioName, FileDefine.PATH_FLAG_SPLIT, false, GameEntry.GetComponentInstance<AudioManager>()._iKeyPathLevel);
			var resourcesIndex = audioKey.LastIndexOf("Resources/");
			if (resourcesIndex != -1)
			{
				audioKey = audioKey.Substring(resourcesIndex + 10, audioKey.Length - resourcesIndex - 10);
			}
			return audioKey;
		}

		/// <summary>
		/// Dictionary.Add throws if the key already exists.
		/// </summary>
		void AddAudioClip(string key, AudioInfo value)
		{
			_mapAudioInfo.Add(key, value);
		}
		/// <summary>
		/// Only the map entry is removed; child sources keep their clip.
		/// </summary>
		void removeAudioClip(string key)
		{
			_mapAudioInfo.Remove(key);
		}
		/// <summary>
		/// Clears the audio clips.
		/// </summary>
		public void clearAudioClips()
		{
			_mapAudioInfo.Clear();
		}
		private string GetAudioName(string audioName)
		{
			string resultAudioName = string.Empty;
			var audioKey = GetAudioKey(audioName);
			var targetAudioName = GetAudioNameBySingle(audioKey);
			resultAudioName = targetAudioName;
			return resultAudioName;
		}
		/// <summary>
		/// Logs an error and returns null when the key is not in the map.
		/// </summary>
		private static AudioInfo GetAudioInfo(string audioName)
		{
			AudioInfo audioInfo = null;
			if (!GameEntry.GetComponentInstance<AudioManager>()._mapAudioInfo.ContainsKey(audioName))
			{
				Log.Error("GetAudioInfo error: not find AudioInfo by audioName=" + audioName);
				return audioInfo;
			}
			audioInfo = GameEntry.GetComponentInstance<AudioManager>()._mapAudioInfo[audioName];
			return audioInfo;
		}
		/// <summary>
		/// Waits while a child loop is flagged. Otherwise it destroys every child, clears the map
		/// and clears the pending flag.
		/// </summary>
		private static void CheckRemoveAllAudios()
		{
			if (!GameEntry.GetComponentInstance<AudioManager>()._isDirtyRemoveAllAudios)
			{
				return;
			}
			if (GameEntry.GetComponentInstance<AudioManager>()._isForeachChildren)
			{
				return;
			}
			AudioManager instance = GameEntry.GetComponentInstance<AudioManager>();
			GameEntry.GetComponentInstance<AudioManager>()._isForeachChildren = true;
			for (int i = 0; i < instance.transform.childCount; ++i)
			{
				AudioSource audioSource = instance.transform.GetChild(i).GetComponent<AudioSource>();
				UnityEngine.Object.Destroy(audioSource.gameObject);
			}
			GameEntry.GetComponentInstance<AudioManager>()._isForeachChildren = false;
			instance.clearAudioClips();
			instance._isDirtyRemoveAllAudios = false;
		}
		/// <summary>
		/// Appends or raises a "(n)" counter until the key is free, calling itself again on each
		/// attempt. Example: "click" taken gives "click(1)"; if that is taken too, 1 is parsed and
		/// "click(2)" is tried. Text in the brackets that is not a number parses to 0, so "a(b)"
		/// gives "a(1)".
		/// </summary>
		private string GetAudioNameBySingle(string audioName)
		{
			string resultAudioName = audioName;
			if (_mapAudioInfo.ContainsKey(audioName))
			{
				string newKey = string.Empty;
				int audioCount = 1;
				int countIndex1 = audioName.LastIndexOf("(");
				int countIndex2 = audioName.LastIndexOf(")");
				if (countIndex1 != -1 && countIndex2 != -1)
				{
					string checkstring = audioName.Substring(countIndex1 + 1, countIndex2 - countIndex1 - 1);
					audioCount = calmefen.ExtensionString.ToInt(checkstring, 0) + 1;
					// Keeps the part before the last "(".
					newKey = audioName.Substring(0, audioName.Length - (audioName.Length - countIndex1));
				}
				else
				{
					newKey = audioName;
				}
				newKey += '(';
				newKey += audioCount;
				newKey += ')';
				return GetAudioNameBySingle(newKey);
			}
			return resultAudioName;
		}
		/// <summary>
		/// Returns the first child that lacks an AudioSource (one is added), has no clip or is not
		/// playing. If none qualifies, a new child with an AudioSource is created under this
		/// manager.
		/// </summary>
		private static GameObject GetValidAudioSourceTarget()
		{
			GameObject targetSourceGameObject = null;
			AudioManager instance = GameEntry.GetComponentInstance<AudioManager>();
			GameEntry.GetComponentInstance<AudioManager>()._isForeachChildren = true;
			for (int i = 0; i < instance.transform.childCount; ++i)
			{
				Transform child = instance.transform.GetChild(i);
				AudioSource childAudioSource = child.GetComponent<AudioSource>();
				if (childAudioSource == null)
				{
					childAudioSource = child.gameObject.AddComponent<AudioSource>();
					targetSourceGameObject = child.gameObject;
					break;
				}
				if (childAudioSource.clip == null || !childAudioSource.isPlaying)
				{
					targetSourceGameObject = child.gameObject;
					break;
				}
			}
			GameEntry.GetComponentInstance<AudioManager>()._isForeachChildren = false;
			if (targetSourceGameObject == null)
			{
				var newCtx = new GameObject();
				UnityHelper.ChangeParent(newCtx, instance.gameObject);
				newCtx.AddComponent<AudioSource>();
				targetSourceGameObject = newCtx;
			}
			return targetSourceGameObject;
		}
		/// <summary>
		/// Marks the source as a free slot by name and clip; Stop is not called here.
		/// </summary>
		private static void ResetAudioSource(AudioSource audioSource)
		{
			audioSource.name = GameEntry.GetComponentInstance<AudioManager>()._sUnuseAudioSourceName;
			audioSource.clip = null;
		}
		#endregion
	}
}
