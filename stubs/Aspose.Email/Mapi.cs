// Replacement for Aspose.Email's MAPI message model (a paid library, not used here): messages
// from MimeKit, and Outlook .msg files read with MsgReader. Only the members that the program calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;
using MsgReader.Outlook;
using MsgStorage = MsgReader.Outlook.Storage;

namespace Aspose.Email.Mapi
{
    public interface IMapiMessageItem
    {
        string Subject { get; }
    }

    public class MapiConversionOptions
    {
        public static MapiConversionOptions UnicodeFormat { get; } = new MapiConversionOptions();
    }

    public enum MapiRecipientType
    {
        MAPI_TO
    }

    public class MapiRecipient
    {
        public string EmailAddress { get; set; }
        public string DisplayName { get; set; }
        public MapiRecipientType RecipientType { get; set; }
    }

    public class MapiRecipientCollection : List<MapiRecipient>
    {
        public void Add(string emailAddress, string displayName, MapiRecipientType recipientType)
        {
            Add(new MapiRecipient { EmailAddress = emailAddress, DisplayName = displayName, RecipientType = recipientType });
        }
    }

    public class MapiAttachment
    {
        private readonly MimeEntity entity;
        private readonly byte[] data;

        internal MapiAttachment(MimeEntity entity)
        {
            this.entity = entity;
            string name = entity is MessagePart message ? (message.Message.Subject ?? "message") + ".eml" : ((MimePart)entity).FileName;
            LongFileName = DisplayName = FileName = name;
        }

        internal MapiAttachment(string name, byte[] data)
        {
            this.data = data;
            LongFileName = DisplayName = FileName = name;
        }

        public string LongFileName { get; }
        public string DisplayName { get; }
        public string FileName { get; }

        public void Save(string fileName)
        {
            if (data != null)
            {
                File.WriteAllBytes(fileName, data);
            }
            else if (entity is MessagePart message)
            {
                message.Message.WriteTo(fileName);
            }
            else
            {
                using (FileStream stream = File.Create(fileName))
                {
                    ((MimePart)entity).Content.DecodeTo(stream);
                }
            }
        }

        internal MimeEntity ToMimeEntity()
        {
            if (entity != null)
            {
                return entity;
            }
            return new MimePart(MimeTypes.GetMimeType(FileName ?? "")) { FileName = FileName, Content = new MimeContent(new MemoryStream(data)), ContentTransferEncoding = ContentEncoding.Base64 };
        }
    }

    public class MapiAttachmentCollection : List<MapiAttachment>
    {
    }

    public class MapiMessage : IMapiMessageItem
    {
        private IMapiMessageItem item;
        private string htmlBody;

        public string Subject { get; set; }
        public string Body { get; private set; }
        public string SenderEmailAddress { get; private set; }
        public string SenderSmtpAddress { get; private set; }
        public string DisplayTo { get; private set; }
        public string DisplayCc { get; private set; }
        public DateTime DeliveryTime { get; private set; }
        public MapiAttachmentCollection Attachments { get; } = new MapiAttachmentCollection();

        public static MapiMessage FromMailMessage(MailMessage message)
        {
            return FromMailMessage(message, MapiConversionOptions.UnicodeFormat);
        }

        /// <summary>
        /// The options argument is ignored; Aspose uses MapiConversionOptions to choose, for
        /// instance, Unicode or ANSI string storage.
        /// </summary>
        public static MapiMessage FromMailMessage(MailMessage message, MapiConversionOptions options)
        {
            MimeMessage mime = message.Message;
            MapiMessage mapi = new MapiMessage();
            mapi.Subject = mime.Subject;
            mapi.htmlBody = mime.HtmlBody;
            mapi.Body = mime.TextBody ?? (mime.HtmlBody != null ? HtmlText.ToText(mime.HtmlBody) : null);
            mapi.SenderEmailAddress = mapi.SenderSmtpAddress = mime.From.Mailboxes.Select(m => m.Address).FirstOrDefault();
            mapi.DisplayTo = Display(mime.To);
            mapi.DisplayCc = Display(mime.Cc);
            mapi.DeliveryTime = mime.Date.DateTime;
            foreach (MimeEntity attachment in mime.Attachments)
            {
                mapi.Attachments.Add(new MapiAttachment(attachment));
            }
            TextPart calendar = mime.BodyParts.OfType<TextPart>().FirstOrDefault(p => p.ContentType.IsMimeType("text", "calendar"));
            if (calendar != null)
            {
                mapi.item = MapiCalendar.FromIcs(calendar.Text);
            }
            return mapi;
        }

        public static MapiMessage FromFile(string fileName)
        {
            using (MsgStorage.Message msg = new MsgStorage.Message(fileName, FileAccess.Read))
            {
                MapiMessage mapi = new MapiMessage();
                mapi.Subject = msg.Subject;
                mapi.htmlBody = msg.BodyHtml;
                mapi.Body = msg.BodyText ?? (msg.BodyHtml != null ? HtmlText.ToText(msg.BodyHtml) : null);
                mapi.SenderEmailAddress = mapi.SenderSmtpAddress = msg.Sender?.Email;
                mapi.DisplayTo = msg.GetEmailRecipients(RecipientType.To, false, false);
                mapi.DisplayCc = msg.GetEmailRecipients(RecipientType.Cc, false, false);
                // DeliveryTime here is the sent time, or DateTime.MinValue when the .msg has none;
                // Aspose's DeliveryTime reads the message's delivery time property instead.
                mapi.DeliveryTime = (msg.SentOn ?? DateTimeOffset.MinValue).DateTime;
                foreach (MsgStorage.Attachment attachment in msg.Attachments.OfType<MsgStorage.Attachment>())
                {
                    mapi.Attachments.Add(new MapiAttachment(attachment.FileName, attachment.Data));
                }
                if (msg.Contact != null)
                {
                    mapi.item = MapiContact.FromMsg(msg);
                }
                return mapi;
            }
        }

        /// <summary>
        /// Gives a calendar only when a MIME message has a text/calendar part, and a contact only
        /// for .msg files with contact data; otherwise it gives the message itself. Aspose picks
        /// the item type from the MAPI message class.
        /// </summary>
        public IMapiMessageItem ToMapiMessageItem()
        {
            return item ?? this;
        }

        internal static bool IsMsgFile(string fileName)
        {
            byte[] signature = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
            byte[] head = new byte[signature.Length];
            using (FileStream stream = File.OpenRead(fileName))
            {
                return stream.Read(head, 0, head.Length) == head.Length && head.SequenceEqual(signature);
            }
        }

        internal MimeMessage ToMimeMessage()
        {
            BodyBuilder builder = new BodyBuilder { TextBody = Body, HtmlBody = htmlBody };
            foreach (MapiAttachment attachment in Attachments)
            {
                builder.Attachments.Add(attachment.ToMimeEntity());
            }
            MimeMessage mime = new MimeMessage { Subject = Subject ?? "", Body = builder.ToMessageBody() };
            if (!string.IsNullOrEmpty(SenderEmailAddress))
            {
                mime.From.Add(MailboxAddress.Parse(SenderEmailAddress));
            }
            return mime;
        }

        private static string Display(InternetAddressList list)
        {
            return string.Join("; ", list.Mailboxes.Select(m => string.IsNullOrEmpty(m.Name) ? m.Address : m.Name));
        }
    }
}
