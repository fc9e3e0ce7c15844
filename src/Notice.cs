/*
 * Holds one notice record and fills it from JSON through Update. Each property reads one key,
 * defaulting to 0 for numbers and null for strings when the key is absent. The platform, language,
 * jump_type, pop_up and dailyclose codes have matching nested enums. The properties themselves are
 * plain ints, so a code outside an enum's range is kept exactly as read.
 */
using Alsanor.Foundation.Json;
using Alsanor.Hex4;

public class Notice
{
  #region Notice data
  public int ID { get; set; }
   

  
  public int order { get; set; } //表示優先度
  

  
  public int platform { get; set; } //表示プラットフォーム（0：共通，1：Android，2：iPhone）
  
  /// <summary>
  /// These values match the codes listed in the platform comment; platform itself stays an int and
  /// needs a cast to compare.
  /// </summary>
  public enum PlatformType
  {
    All_Platform = 0,
    Android_Platform = 1,
    IOS_Platform = 2
  }

  
  public int language { get; set; } //表示言語（0：共通，1：日本語，2：英語，3：中国語）

  public enum LanguageType
  {
    All_Language = 0,
    Japanese_Language = 1,
    English_Language = 2,
    Chinese_Language = 3
  }

  
  public string version_min { get; set; } //バージョン下限
  

  
  public string version_max { get; set; } //バージョン上限
  

  
  public string date { get; set; } //日付
  

  
  public string title { get; set; } //お知らせタイトル
  

  
  public string subtitle { get; set; } //お知らせサブタイトル
  

  
  public string content { get; set; } //お知らせ内容
  

  
  public string picture { get; set; } //お知らせの画像
  

  
  public int jump_type { get; set; } //ジャンプタイプ（0：ジャンプなし，1：ページ内ジャンプ，2：URLの指す別ページのジャンプ）

  public enum JumpType
  {
    Cant_Jump = 0,
    Jump_To_View = 1,
    Jump_To_Web = 2
  }

  
  public string jump_site { get; set; } //ジャンプ先
  

  
  public string jump_ios_scheme { get; set; }
  //ジャンプ先アプリのスキーム
  //用于 Restful API iOS使用
  
  public string jump_android_package_name { get; set; }

  
  public string jump_android_scheme { get; set; }
  //ジャンプ先アプリのスキーム
  //用于 Restful API Android使用
  
  public string start_time { get; set; } //お知らせ表示開始時刻
  

  
  public string end_time { get; set; } //お知らせ表示終了時刻
  

  
  public int pop_up { get; set; } //自動ポップアップするか（0：しない，1：する）

  public enum Pop_Up_Type
  {
    Dont_Auto_Pop_Up = 0,
    Auto_Pop_Up = 1
  }

  
  public int unlock_level { get; set; } //解放レベル

  
  public int dailyclose { get; set; } //1日表示しないボタンを表示するか（0：しない，1：する）

  public enum DaiLyCloseType
  {
    Cant_Daily_Close = 0,
    Can_Daily_Close = 1
  }

  
  public string mid { get; set; }
  #endregion

  /// <summary>
  ///データのUpdate
  /// </summary>
  public void Update(JSONNode data)
  {
    // Every property is overwritten, so a key missing from a later payload resets that field to 0
    // or null instead of keeping the old value.
    ID = data.GetInt("id", 0);
    order = data.GetInt("order", 0);
    platform = data.GetInt("platform", 0);
    language = data.GetInt("language", 0);
    // Version bounds are stored as raw strings; no parsing or comparison happens here.
    version_min = data.GetString("version_min", null);
    version_max = data.GetString("version_max", null);
    date = data.GetString("date", null);
    title = data.GetString("title", null);
    subtitle = data.GetString("subtitle", null);
    content = data.GetString("content", null);
    picture = data.GetString("picture", null);
    jump_type = data.GetInt("jump_type", 0);
    jump_site = data.GetString("jump_site", null);
    jump_android_package_name = data.GetString("jump_android_package_name", null);
    jump_android_scheme = data.GetString("jump_android_scheme", null);
    jump_ios_scheme = data.GetString("jump_ios_scheme", null);
    start_time = data.GetString("start_time", null);
    // The end time comes from the "over_time" key, not "end_time", so a payload that only has
    // "end_time" leaves this field null.
    end_time = data.GetString("over_time", null);
    pop_up = data.GetInt("pop_up", 0);
    unlock_level = data.GetInt("unlock_level", 0);
    dailyclose = data.GetInt("dailyclose", 0);
    mid = data.GetString("mid", null);
  }
  
}
