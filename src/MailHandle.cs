using System;
using System.Collections.Generic;
using Weldarix.JSON;

/// <summary>
/// The player's mail, with its attached rewards, and the current notice of the game.
/// </summary>
public class MailHandle
{
    public enum MailType
    {
        Rank,
        Rests,
    }

    public class Mail
    {
        public int id;
        public MailType type;
        public string title;
        public string content;
        public List<ResourceContent> rewards;
    }

    public List<Mail> Mails { get; private set; }

    /// <summary>
    /// Id and text of the notice, or null when there is none.
    /// </summary>
    public Pair<int, string> CurrentNotice { get; private set; }

    public bool HaveNotice
    {
        get { return CurrentNotice != null; }
    }

    public MailHandle()
    {
        Mails = new List<Mail>();
    }

    public void GetMailList(Action<bool> callback)
    {
        Send(new GenericRequest("mail/list", null), json =>
        {
            Mails.Clear();
            foreach (JSONValue entry in json.GetArray("mails"))
            {
                JSONObject mail = entry.Obj;
                Mails.Add(new Mail
                {
                    id = (int)mail.GetNumber("id"),
                    type = UtilityFunctions.StringToEnum(mail.GetString("type"), MailType.Rests, true),
                    title = mail.GetString("title"),
                    content = mail.GetString("content"),
                    rewards = Utility.LoadResourceContents(mail.GetArray("rewards")),
                });
            }
            return true;
        }, callback);
    }

    /// <summary>
    /// Takes a mail's rewards; the mail is then gone.
    /// </summary>
    public void ClaimMail(Mail mail, Action<bool, List<ResourceContent>> callback)
    {
        Singleton<GameController>.Instance.ServerHandler.DoRequest(new GenericRequest("mail/claim", "mailId", mail.id), json =>
        {
            bool ok = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);
            if (ok)
            {
                Mails.Remove(mail);
            }
            callback(ok, ok ? Utility.LoadResourceContents(json.GetArray("rewards")) : null);
        }, true);
    }

    /// <summary>
    /// Asks for the notice; the callback is true only when there is one to show.
    /// </summary>
    public void TryGetNotice(Action<bool> callback)
    {
        Send(new GenericRequest("notice", null), json =>
        {
            LoadNotice(json.GetObject("notice"));
            return HaveNotice;
        }, callback);
    }

    /// <summary>
    /// Reads {"id", "text"}; null means no notice.
    /// </summary>
    public void LoadNotice(JSONObject notice)
    {
        CurrentNotice = notice == null ? null : Pair.Of((int)notice.GetNumber("id"), notice.GetString("text"));
    }

    private void Send(AbstractServiceRequest request, Func<JSONObject, bool> onAccepted, Action<bool> callback)
    {
        Singleton<GameController>.Instance.ServerHandler.DoRequest(request, json =>
        {
            callback(NetworkRequestHandler.CheckResponseThenLoadGameState(json, true) && onAccepted(json));
        }, true);
    }
}
