/*
 * An avatar item with a skill type, up to three skill ids, attach, item and icon names, a
 * description key and text, and an animation id. It reports its avatar ID, its avatar type and its
 * buff list, and the file also defines default weapon, hat and effect item ids.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;


namespace Alsanor.Hex4
{
    public interface IAvatarItem : IUpdateable
    {
	    int id 			{ get; set; }
	    int skill_type	{ get; set; }
	    int skill_id 	{ get; set; }

	    int skill_id_2	{ get; set; }
	    int skill_id_3	{ get; set; }
	    string attach_name 	{ get; set; }
	    string item_name 	{ get; set; }
	    string icon_name 	{ get; set; }
	    string item_des_key { get; set; }
		string item_des { get; set; }
	    int anim 		{ get; set; }
		int GetAvatarID();
		int GetAvatarType();

		List<int> GetBuffList();
    }
	public static class AvatarItemExtensions
	{
		public static int DefaultWeaponItemId = 1003;
		public static int DefaultHatItemId = 2003;
		public static int DefaultEffectItemId = 3003;
		/// <summary>
		/// Built once when the static class is initialized, after the three ids above, so later
		/// assignments to those fields do not change this list.
		/// </summary>
		public static List<int> DefaultItems = new List<int>(new []{ DefaultWeaponItemId, DefaultHatItemId, DefaultEffectItemId});
	}
}
