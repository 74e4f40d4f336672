/*
 * Holds one chat line's sender and text with a local time stamp taken when created, and formats
 * them as "time  sender: text" for display.
 */
namespace Assets.Scripts.Game.Friends
{
  using System;

  public class ChatMessage
  {
    private string _message;

    private string _sender;

    private string _time;

    public ChatMessage(string senderName, string message)
    {
      this._message = message;
      this._sender = senderName;
      this._time = DateTime.Now.ToShortTimeString();
    }

    public string Message
    {
      get
      {
        return this._message;
      }
    }

    public string Sender
    {
      get
      {
        return this._sender;
      }
    }

    /// <summary>
    /// Overwrites the fields in place; the stamp here is the full time of day with seconds and
    /// fraction, not the constructor's short form.
    /// </summary>
    public void Init(string senderName, string message)
    {
      this._message = message;
      this._sender = senderName;
      this._time = DateTime.Now.TimeOfDay.ToString();
    }

    public string ComposedMessage()
    {
      return this._time + "  " + this.Sender + ": " + this.Message;
    }
  }
}
