
/// <summary>
/// Keeps the local mailbox in GameData in step with the server. mailList replaces every local mail
/// with the server's headers, leaving the body empty. It then announces the change and whether any
/// mail is unread or still has an attachment. mailContent fills in the body and attachments of one
/// mail that an earlier list message must have created. attachOk only asks the detail view to
/// refresh, passing no mail.
/// </summary>
public class MailProtoHandler
{
    public MailProtoHandler()
    {
    }

    public static void regist()
    {
        NetManager.instance.registProtoCallback(664u, mailList);
        NetManager.instance.registProtoCallback(666u, mailContent);
        NetManager.instance.registProtoCallback(668u, attachOk);
    }

    static void attachOk(DynamicObj obj)
    {
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("mail_detial_change", null));
    }

    static void mailList(DynamicObj obj)
    {
        DynamicObj[] mails = (DynamicObj[])obj["count"];

        PlayerMailData[] localMails = GameData.instance.myPlayer.mail.getAllMail().ToArray();
        // The local mailbox is cleared before the server list is added, so mails missing from the
        // list disappear locally.
        GameData.instance.myPlayer.mail.clearMail();

        for (int i = 0, len = mails.Length; i < len; i++)
        {
            DynamicObj mail = mails[i];

            uint mail_id = (uint)mail["id"];
            string sender = mail["sender"].ToString();
            string title = mail["title"].ToString();
            int time = System.Convert.ToInt32(mail["time"]);
            int readState = System.Convert.ToInt32(mail["read_state"]);
            int attachState = System.Convert.ToInt32(mail["attach_state"]);
            // A read_state of 0 means unread. attach_state is stored as-is, and any value above 0
            // marks the mail as having an attachment; for example, 2 gives true. The content stays
            // empty until mailContent arrives.
            GameData.instance.myPlayer.mail.addMail(mail_id, attachState, 0, sender, title, DateUtil.ConvertIntDateTime(time), "", readState == 0 ? false : true, null, attachState > 0);
        }

        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("mail_change", null));

        // The event's payload is the boolean that testHasMailUnreadOrAttachmentUnget returns.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("MailUnreadOrAttachmentUnget", testHasMailUnreadOrAttachmentUnget()));
    }

    /// <summary>
    /// Returns true at the first mail that is unread or has an attachment. An empty mailbox gives
    /// false.
    /// </summary>
    static bool testHasMailUnreadOrAttachmentUnget()
    {
        PlayerMailData[] localMails = GameData.instance.myPlayer.mail.getAllMail().ToArray();
        foreach (PlayerMailData mail in localMails)
        {
            if (!mail.isRead)
            {
                return true;
            }
            if (mail.hasAttachment)
            {
                return true;
            }
        }
        return false;
    }

    static void mailContent(DynamicObj obj)
    {
        uint mailID = (uint)obj["id"];
        string content = obj["content"].ToString();
        DynamicObj[] attachs = (DynamicObj[])obj["attach_count"];
        // Null attachment entries leave null rows in attachArr, so row indexes match the server's
        // order.
        int[][] attachArr = new int[attachs.Length][];

        for (int i = 0, len = attachs.Length; i < len; i++)
        {
            DynamicObj att = attachs[i];
            if (att != null)
            {
                // Each attachment becomes a triple of [type, id, count].
                int[] goodsIdNum = new int[] { System.Convert.ToInt16(att["attach_type"]), System.Convert.ToInt32(att["attach_id"]), System.Convert.ToInt32(att["attach_num"])};
                attachArr[i] = goodsIdNum;
            }
        }

        // The mail must already exist from a mailList message, because the result is used without
        // a null check.
        PlayerMailData data = GameData.instance.myPlayer.mail.getMail(mailID);
        data.content = content;
        data.others = attachArr;
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("mail_detial_change", data));
    }
}
