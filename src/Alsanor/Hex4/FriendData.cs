/*
 * Plain data holder for one player entry, used as the element type of a rank page, with a Unity
 * sprite for the head image.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class FriendData
	{
		public string name {get;set;}
		public string fb_id{get;set;}
		public string uid{get;set;}
		public int stars{get;set;}
		public int level{get;set;}
		public int rank{get;set;}
		public bool is_local{get;set;}
		public string banner{get;set;}
		
		private int _avatar;
		/// <summary>
		/// The explicit backing field adds no logic: get and set only store and return the value.
		/// </summary>
		public int avatar{
			get{
				return _avatar;
			}
			set{
				_avatar = value;
			}
		}
		public UnityEngine.Sprite head;
	}
}
