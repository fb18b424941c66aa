// Replacement for Aspose.Email (a paid library, not used here): the mail message and its
// save options, handing on to MimeKit. Only the members that the program calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;

namespace Aspose.Email
{
    public class MailMessage
    {
        public MailMessage()
            : this(new MimeMessage())
        {
        }

        internal MailMessage(MimeMessage message)
        {
            Message = message;
        }

        internal MimeMessage Message { get; }

        public string Subject
        {
            get { return Message.Subject; }
            set { Message.Subject = value; }
        }

        /// <summary>
        /// In this stub it is read only by HtmlSaveOptions to encode the HTML file, while Aspose
        /// uses it to encode the message body.
        /// </summary>
        public Encoding BodyEncoding { get; set; }

        public string HtmlBody
        {
            get { return Message.HtmlBody; }
            // Setting this replaces the whole MIME body with one HTML part, dropping any text part
            // and attachments; in Aspose the HTML body is set alongside the plain-text body and
            // attachments.
            set { Message.Body = new TextPart("html") { Text = value }; }
        }

        public string To
        {
            get { return Message.To.ToString(); }
            set
            {
                Message.To.Clear();
                if (!string.IsNullOrWhiteSpace(value))
                {
                    Message.To.AddRange(InternetAddressList.Parse(value));
                }
            }
        }

        public DateTime Date
        {
            get { return Message.Date.DateTime; }
            set { Message.Date = value; }
        }

        public static MailMessage Load(Stream stream)
        {
            return new MailMessage(MimeMessage.Load(stream));
        }

        public static MailMessage Load(string fileName)
        {
            if (Mapi.MapiMessage.IsMsgFile(fileName))
            {
                return new MailMessage(Mapi.MapiMessage.FromFile(fileName).ToMimeMessage());
            }
            return new MailMessage(MimeMessage.Load(fileName));
        }

        public void AddAlternateView(AlternateView view)
        {
            if (Message.Body is MultipartAlternative alternative)
            {
                alternative.Add(view.Part);
                return;
            }
            MultipartAlternative newAlternative = new MultipartAlternative();
            if (Message.Body != null)
            {
                newAlternative.Add(Message.Body);
            }
            newAlternative.Add(view.Part);
            Message.Body = newAlternative;
        }

        public void Save(string fileName, SaveOptions options)
        {
            options.Save(this, fileName);
        }

        internal string ToHtml(bool writeHeader)
        {
            StringBuilder html = new StringBuilder();
            html.Append("<!DOCTYPE html>\n<html>\n<head>\n<meta charset=\"utf-8\">\n<title>").Append(WebUtility.HtmlEncode(Subject ?? "")).Append("</title>\n</head>\n<body>\n");
            if (writeHeader)
            {
                html.Append("<table class=\"header\">\n");
                AppendHeaderRow(html, "From", Display(Message.From));
                AppendHeaderRow(html, "Sent", Message.Date == DateTimeOffset.MinValue ? "" : Message.Date.ToString("dddd, MMMM d, yyyy h:mm tt", CultureInfo.InvariantCulture));
                AppendHeaderRow(html, "To", Display(Message.To));
                AppendHeaderRow(html, "Cc", Display(Message.Cc));
                AppendHeaderRow(html, "Subject", Subject ?? "");
                html.Append("</table>\n<hr>\n");
            }
            if (Message.HtmlBody != null)
            {
                Match body = Regex.Match(Message.HtmlBody, @"<body[^>]*>(.*)</body>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                html.Append(body.Success ? body.Groups[1].Value : Regex.Replace(Message.HtmlBody, @"<head[^>]*>.*?</head>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase));
            }
            else if (Message.TextBody != null)
            {
                html.Append("<div>").Append(WebUtility.HtmlEncode(Message.TextBody).Replace("\r\n", "\n").Replace("\n", "<br>\n")).Append("</div>");
            }
            html.Append("\n</body>\n</html>\n");
            return html.ToString();
        }

        private static string Display(InternetAddressList list)
        {
            return string.Join("; ", list.Mailboxes.Select(m => string.IsNullOrEmpty(m.Name) ? m.Address : m.Name + " <" + m.Address + ">"));
        }

        private static void AppendHeaderRow(StringBuilder html, string name, string value)
        {
            html.Append("<tr><td><b>").Append(name).Append(":</b></td><td>").Append(WebUtility.HtmlEncode(value)).Append("</td></tr>\n");
        }
    }

    public class AlternateView
    {
        internal AlternateView(MimePart part)
        {
            Part = part;
        }

        internal MimePart Part { get; }
    }

    public class MailAddress
    {
        public MailAddress(string address)
        {
            Address = address;
        }

        public string Address { get; }

        public override string ToString()
        {
            return Address;
        }
    }

    public class MailAddressCollection : List<MailAddress>
    {
    }

    public abstract class SaveOptions
    {
        public static SaveOptions DefaultEml { get; } = new EmlSaveOptions();

        /// <summary>
        /// Stored but never read in this stub; Aspose checks the body content encoding when it is
        /// set.
        /// </summary>
        public bool CheckBodyContentEncoding { get; set; }

        internal abstract void Save(MailMessage message, string fileName);
    }

    public class EmlSaveOptions : SaveOptions
    {
        internal override void Save(MailMessage message, string fileName)
        {
            message.Message.WriteTo(fileName);
        }
    }

    [Flags]
    public enum HtmlFormatOptions
    {
        None = 0,
        WriteHeader = 1,
        /// <summary>
        /// Only WriteHeader is read by this stub's savers; RenderCalendarEvent is ignored here,
        /// whereas Aspose renders the message's calendar event into the output.
        /// </summary>
        RenderCalendarEvent = 2
    }

    public class HtmlSaveOptions : SaveOptions
    {
        public HtmlFormatOptions HtmlFormatOptions { get; set; }

        internal override void Save(MailMessage message, string fileName)
        {
            File.WriteAllBytes(fileName, (message.BodyEncoding ?? Encoding.UTF8).GetBytes(message.ToHtml(HtmlFormatOptions.HasFlag(HtmlFormatOptions.WriteHeader))));
        }
    }

    [Flags]
    public enum MhtFormatOptions
    {
        None = 0,
        WriteHeader = 1,
        DisplayAsOutlook = 2
    }

    public class MhtSaveOptions : SaveOptions
    {
        public MhtFormatOptions MhtFormatOptions { get; set; }

        internal override void Save(MailMessage message, string fileName)
        {
            MultipartRelated related = new MultipartRelated();
            TextPart html = new TextPart("html") { Text = message.ToHtml(MhtFormatOptions.HasFlag(MhtFormatOptions.WriteHeader)) };
            html.ContentType.Charset = "utf-8";
            related.Add(html);
            foreach (MimePart inline in message.Message.BodyParts.OfType<MimePart>().Where(p => p.ContentId != null && !(p is TextPart)))
            {
                related.Add(inline);
            }
            MimeMessage mht = new MimeMessage();
            mht.From.AddRange(message.Message.From);
            mht.Subject = message.Subject ?? "";
            mht.Date = message.Message.Date;
            mht.Body = related;
            mht.WriteTo(fileName);
        }
    }
}
