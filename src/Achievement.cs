/*
 * Holds one achievement definition that is read from a JSON node, and decides whether a progress
 * count satisfies it. Update copies keyed values into the properties, falling back to defaults.
 * JudgeComplete then compares a caller's count with count, using the comparison that judgeType
 * selects.
 */
using UnityEngine;
using calmefen.Base;
using Alsanor.Foundation.Json;

public class Achievement : IAchievement
{
	public int id { get; set; }

	public string name { get; set; }

	public int type { get; set; }

	/// <summary>
	/// Stores a Judge_Type value as a plain int, so any integer can arrive from data; JudgeComplete
	/// treats values outside the enum as greater-or-equal.
	/// </summary>
	public int judgeType { get; set;}

	public int count { get; set;}

	public int rewardId { get; set;}

    public bool isLimitedTime {get;set;}

	/// <summary>
	/// Only the first member is numbered, and the rest count up by one from 1: Achievement_Type_Gem
	/// is 2 and Achievement_Type_Task is 6.
	/// </summary>
	public enum Achievement_Type
	{
		Achievement_Type_Coin = 1,
		Achievement_Type_Gem,
		Achievement_Type_Recharge,
		Achievement_Type_Star,
		Achievement_Type_Avatar,
		Achievement_Type_Task,
		Achievement_Type_Friend,
		Achievement_Type_Login,
		Achievement_Type_Send_Energy,
		Achievement_Type_Use_Boost,
		Achievement_Type_Invite_Friend,
		Achievement_Type_Pass_Level,
		Achievement_Type_Bind_GooglePlay,
		Achievement_Type_Bind_GameCenter,
		Achievement_Type_Pass_Special_Level,
		Achievement_Type_Challenge_Level,
		Achievement_Type_Share,
		Achievement_Type_Open_Treasure_Level,
		Achievement_Type_Share_Android,
		Achievement_Type_Share_IOS,
		Achievement_Type_Open_Level,
		Achievement_Type_Connect_Day,
		Achievement_Type_RateGame,
		Achievement_Type_Follow_Facebbok,
	};

	public enum Judge_Type
	{
		Judge_Type_Equal = 0,
		Judge_Type_GEqual,
		Judge_Type_LEqual,
	};

    /// <summary>
    /// Missing keys keep the defaults: 0 for the ints, null for name and false for isLimitedTime.
    /// An absent "judgetype" therefore yields 0, which is Judge_Type_Equal.
    /// </summary>
    public void Update(JSONNode data)
    {
        this.id = data.GetInt("id",0);
        this.name = data.GetString("name",null);
        this.type = data.GetInt("type",0);
        this.judgeType = data.GetInt("judgetype",0);
        this.count = data.GetInt("count",0);
        this.rewardId = data.GetInt("rewardid",0);
        this.isLimitedTime = data.GetBoolean("is_limited_time",false);
    }

    /// <summary>
    /// With count 10, a currentCount of 12 completes under Judge_Type_GEqual, fails under
    /// Judge_Type_Equal, and fails under Judge_Type_LEqual, which accepts only 10 or less.
    /// </summary>
    public bool JudgeComplete(int currentCount)
    {
        switch(judgeType)
        {
            case (int)Judge_Type.Judge_Type_Equal:
            return currentCount == count;
            case (int)Judge_Type.Judge_Type_GEqual:
            return currentCount >= count;
            case (int)Judge_Type.Judge_Type_LEqual:
            return  currentCount <= count;
            // Any judgeType other than 0, 1 or 2 behaves like Judge_Type_GEqual.
            default:
            return currentCount >= count;
        }
    }
}
