/*
 * Updateable character definition: how to get it, visibility, description and its key, theme id
 * and name, four item ids, avatar name, mini character id, default icon and skill, an auto-granted
 * avatar id, sort order, unlock level and avatar type. getItemsID returns the item ids as a list.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public interface ICharacterInfo : IUpdateable
    {
        string way_toget {get; set;}
        bool visible {get; set;}
        string desc {get;set;}

		string desc_key {get;set;}

        int themeID {get; set;}
       	int item_1  {get; set; }
       	int item_2  {get; set; }
       	int item_3  {get; set; }
		int item_4  {get; set; }
		string avatar_name {get; set;}

        int miniChar {get;set;}
        int id {get; set;}
        string default_icon {get; set;}

		List<int> getItemsID();
		string getAvatarName();

		string themeName {get; set;}
		int default_skill  {get; set; }

		int auto_got_avatar_id {get; set; }

		int sortID {get; set;}

		int unlock_level {get; set;}

		int GetAvatarType();
    }
}
