using UnityEngine;


namespace Alsanor.Hex4
{

  public class HighscoreItemData {

    /// <summary>
    /// The kind of gift the send button delivers to this user.
    /// </summary>
    public enum FacebookSendType
    {
      None,
      Life,
      Energy
    }

    /// <summary>
    /// Index indicating the items position in the highscore table, starting with 1.
    /// </summary>
    public int index {
      get; set;
    }


    /// <summary>
    /// Name of the highscore user to display.
    /// </summary>
    public string name {
      get; set;
    }

    /// <summary>
    /// Score scored by the user.
    /// </summary>
    public int score {
      get; set;
    }

    /// <summary>
    /// Profile picture of the user.
    /// 
    /// This field is currently prepared for later usage and may receive a default value.
    /// </summary>
    public Sprite sprite {
      get; set;
    }

    /// <summary>
    /// Facebook user id.
    /// </summary>
    public string facebookId {
      get; set;
    }

    /// <summary>
    /// Determines what to sent to the user when using the send button.
    /// "true"  = the user can recieve what is defined by 'sendType', "false" = nothing to send.
    /// </summary>
    public bool sendAvailable {
      get; set;
    }

    /// <summary>
    /// Determines wheter the send button send life or energy.
    /// </summary>
    public FacebookSendType sendType {
      get; set;
    }
  }
}
