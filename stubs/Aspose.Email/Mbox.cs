// Replacement for Aspose.Email's mbox storage (a paid library, not used here): mboxrd reading
// and writing, the messages parsed and written by MimeKit. Only the members that the program calls.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;

namespace Aspose.Email.Storage.Mbox
{
    public class MboxrdStorageReader : IDisposable
    {
        private readonly Stream stream;
        private readonly bool leaveOpen;
        private byte[] pendingLine;
        private bool started;

        public MboxrdStorageReader(Stream stream, bool leaveOpen)
        {
            this.stream = new BufferedStream(stream);
            this.leaveOpen = leaveOpen;
        }

        public MailMessage ReadNextMessage()
        {
            byte[] line = pendingLine ?? ReadLine();
            pendingLine = null;
            while (!started && line != null && !IsFromLine(line))
            {
                line = ReadLine();
            }
            started = true;
            if (line == null)
            {
                Dispose();
                return null;
            }
            MemoryStream raw = new MemoryStream();
            while ((line = ReadLine()) != null && !IsFromLine(line))
            {
                int quote = 0;
                while (quote < line.Length && line[quote] == '>')
                {
                    quote++;
                }
                int skip = quote > 0 && StartsWith(line, quote, "From ") ? 1 : 0;
                raw.Write(line, skip, line.Length - skip);
            }
            pendingLine = line;
            byte[] bytes = raw.GetBuffer();
            if (raw.Length >= 2 && bytes[raw.Length - 1] == '\n' && bytes[raw.Length - 2] == '\n')
            {
                raw.SetLength(raw.Length - 1);
            }
            raw.Position = 0;
            return new MailMessage(MimeMessage.Load(raw));
        }

        private static bool IsFromLine(byte[] line)
        {
            return StartsWith(line, 0, "From ");
        }

        private static bool StartsWith(byte[] line, int offset, string text)
        {
            if (line.Length - offset < text.Length)
            {
                return false;
            }
            for (int i = 0; i < text.Length; i++)
            {
                if (line[offset + i] != text[i])
                {
                    return false;
                }
            }
            return true;
        }

        private byte[] ReadLine()
        {
            MemoryStream line = new MemoryStream();
            int b;
            while ((b = stream.ReadByte()) != -1)
            {
                line.WriteByte((byte)b);
                if (b == '\n')
                {
                    break;
                }
            }
            return line.Length == 0 ? null : line.ToArray();
        }

        public void Dispose()
        {
            if (!leaveOpen)
            {
                stream.Dispose();
            }
        }
    }

    public abstract class MboxStorageWriter : IDisposable
    {
        public abstract void WriteMessage(MailMessage message);

        public abstract void Dispose();
    }

    public class MboxrdStorageWriter : MboxStorageWriter
    {
        private readonly Stream stream;
        private readonly bool leaveOpen;

        public MboxrdStorageWriter(Stream stream, bool leaveOpen)
        {
            this.stream = stream;
            this.leaveOpen = leaveOpen;
        }

        public override void WriteMessage(MailMessage message)
        {
            string sender = message.Message.From.Mailboxes.Select(m => m.Address).FirstOrDefault() ?? "MAILER-DAEMON";
            DateTimeOffset date = message.Message.Date == DateTimeOffset.MinValue ? DateTimeOffset.UtcNow : message.Message.Date;
            byte[] fromLine = Encoding.ASCII.GetBytes("From " + sender + " " + date.UtcDateTime.ToString("ddd MMM d HH:mm:ss yyyy", CultureInfo.InvariantCulture) + "\n");
            stream.Write(fromLine, 0, fromLine.Length);
            MemoryStream raw = new MemoryStream();
            message.Message.WriteTo(new FormatOptions { NewLineFormat = NewLineFormat.Unix }, raw);
            raw.Position = 0;
            int b;
            MemoryStream line = new MemoryStream();
            while ((b = raw.ReadByte()) != -1)
            {
                line.WriteByte((byte)b);
                if (b == '\n')
                {
                    WriteQuoted(line.ToArray());
                    line.SetLength(0);
                }
            }
            if (line.Length > 0)
            {
                WriteQuoted(line.ToArray());
                stream.WriteByte((byte)'\n');
            }
            stream.WriteByte((byte)'\n');
        }

        private void WriteQuoted(byte[] line)
        {
            int quote = 0;
            while (quote < line.Length && line[quote] == '>')
            {
                quote++;
            }
            if (Encoding.ASCII.GetString(line, quote, Math.Min(5, line.Length - quote)) == "From ")
            {
                stream.WriteByte((byte)'>');
            }
            stream.Write(line, 0, line.Length);
        }

        public override void Dispose()
        {
            stream.Flush();
            if (!leaveOpen)
            {
                stream.Dispose();
            }
        }
    }
}
