/*
 * Stores two three-entry int arrays of invite rewards, one indexed by friend count and one by
 * friend level. Update copies saved JSON arrays into them, and Export serializes them back under
 * the same two keys.
 */
using Alsanor.Foundation.Json;
using System.Collections.Generic;

public class InviteRewardData
{
    private const string INVITE_NUM_REWARD = "INVITE_NUM_REWARD";

    private const string INVITE_LEVEL_REWARD = "INVITE_LEVEL_REWARD";
    public int[] friendNumReward = new int[3];
    public int[] friendLevelReward = new int[3];

    public InviteRewardData()
    {
    }

    public void Update(JSONNode data)
    {
        this.UpdateArray(JSON.Deserialize<int[]>(data.GetString(INVITE_NUM_REWARD, null)), this.friendNumReward);
        this.UpdateArray(JSON.Deserialize<int[]>(data.GetString(INVITE_LEVEL_REWARD, null)), this.friendLevelReward);
    }

    private void UpdateArray(int[] list, int[] arr)
    {
        // Copies into the existing array instead of replacing it, so a shorter saved array leaves
        // the later entries as they were. The input must not be longer than the target.
        for (int i = 0; i < list.Length; i++)
        {
            int num = list[i];
            arr[i] = num;
        }
    }

    public IDictionary<string, string> Export()
    {
        
        return new Dictionary<string, string>
        {
            {
                "INVITE_NUM_REWARD",
                JSON.Serialize(this.friendNumReward, false, 1, ' ')
            },
            {
                "INVITE_LEVEL_REWARD",
                JSON.Serialize(this.friendLevelReward,false,1,' ')
            }
        };
    }
}
