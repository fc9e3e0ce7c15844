/*
 * Names the keys for locally generated mails, one per granted currency, prop kind or avatar; every
 * key shares the gm_add_ prefix.
 */
using UnityEngine;

public class MailConstants
{
    /// <summary>
    /// All members are static, so an instance made here carries no data of its own.
    /// </summary>
    public MailConstants(){}

    /// <summary>
    /// These fields are static but neither const nor readonly, so any code can reassign them, and
    /// later readers see the new value.
    /// </summary>
    public static string ADD_RUBY_LOCAL_MAIL = "gm_add_ruby";                   // 添加ruby的本地邮件
    public static string ADD_COIN_LOCAL_MAIL = "gm_add_coin";                   // 添加coin的本地邮件
    public static string ADD_HEART_LOCAL_MAIL = "gm_add_heart";                 // 添加heart的本地邮件
    public static string ADD_RANDOM_BOMB_MAIL = "gm_add_random_bomb";           // 添加随机轰的道具的本地邮件
    public static string ADD_CHARGE_SKILL_MAIL = "gm_add_charge_skill";         // 添加释放大技的道具的本地邮件
    public static string ADD_STEP_MAIL = "gm_add_step";                         // 添加步数的道具的本地邮件
    public static string ADD_SCORE_MAIL = "gm_add_score";                       // 添加积分的道具的本地邮件
    public static string ADD_TILECLEAR_MAIL = "gm_add_tileclear";               // 添加清空箱子的道具的本地邮件
    public static string ADD_ROCKET_MAIL = "gm_add_rocket";                     // 添加火箭的道具的本地邮件
    public static string ADD_MAGNETO_MAIL = "gm_add_magneto";                   // 添加磁铁的道具的本地邮件
    public static string ADD_CHANGE_ALL_COLOR_MAIL = "gm_add_change_all_color"; // 添加重新排列的道具的本地邮件
    public static string ADD_AVATAR_MAIL = "gm_add_avatar";                     // 添加头像的本地邮件
}
