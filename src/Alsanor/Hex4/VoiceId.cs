namespace Alsanor.Hex4
{
    /// <summary>
    /// Avatar voice lines; the audio registry pairs each id with its clips.
    /// </summary>
    public enum VoiceId
    {
        standby,
        defeat,
        tips_happy,
        item_1,
        item_2,
        startLevel,
        area_switch,
        victory,
    }
}
