/*
 * Plain property containers for mail. MailData carries a message's id, read flag, time, type,
 * sender details, text, icon, origin flags and reward. LocalMailData holds an id, a reward id, a
 * description key and an icon.
 */
namespace Alsanor.Hex4
{
	public class MailData
	{
		public string mid{ get; set; }

		public bool opened { get; set; }

		public int time { get; set; }

		public string type{ get; set; }

		public string sender { get; set; }

		public string senderName { get; set; }

		public int senderHead { get;set; }

		public string desc{ get; set; }

		public string icon { get; set; }

		public bool isFriendMail { get; set; }

		public bool isLocalMail { get; set; }

		public RewardConfig.RewardInfo reward{ get; set; }
	}

	public class LocalMailData
	{
		public string mid{ get; set; }

		public int reward_id{ get; set; }

		public string desc_key{ get; set; }

		public string icon { get; set; }
	}


}
