/*
 * Read-only avatar definition with id, name, type, icon, background and lock sprite names, info
 * texts and animator name, refreshed from a JSON node.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public interface IAvatar
    {
		int id { get; }

        string name {get;}

		AvatarConfig.AvatarType type { get; }

        string icon {get;}
        string iconBg {get;}
		string animationBg { get;}
		string lockIcon { get;}

		string infor {get;}

		string lockInfor { get;}

		string animtorName {get;}

        void Update(JSONNode data);
    }
}
