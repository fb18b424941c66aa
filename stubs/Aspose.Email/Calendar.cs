// Replacement for Aspose.Email's calendar items (a paid library, not used here), handing on to
// Ical.Net. Only the members that the program calls.
using System.IO;
using System.Linq;
using Aspose.Email.Mapi;
using Ical.Net.CalendarComponents;
using Ical.Net.DataTypes;
using Ical.Net.Serialization;
using MimeKit;

namespace Aspose.Email.Calendar
{
    public enum AppointmentSaveFormat
    {
        Ics
    }

    public class Appointment
    {
        private readonly CalendarEvent calendarEvent;

        private Appointment(CalendarEvent calendarEvent)
        {
            this.calendarEvent = calendarEvent;
            foreach (Attendee attendee in calendarEvent.Attendees)
            {
                string address = attendee.Value.IsAbsoluteUri && attendee.Value.Scheme == "mailto" ? attendee.Value.OriginalString.Substring(7) : attendee.Value.OriginalString;
                Attendees.Add(new MailAddress(address));
            }
        }

        public MailAddressCollection Attendees { get; } = new MailAddressCollection();

        public static Appointment Load(string fileName)
        {
            return new Appointment(MapiCalendar.LoadEvent(File.ReadAllText(fileName)));
        }

        public AlternateView RequestApointment()
        {
            Ical.Net.Calendar calendar = new Ical.Net.Calendar { Method = "REQUEST" };
            calendar.Events.Add(calendarEvent);
            TextPart part = new TextPart("calendar") { Text = new CalendarSerializer().SerializeToString(calendar) };
            part.ContentType.Parameters.Add("method", "REQUEST");
            return new AlternateView(part);
        }
    }
}

namespace Aspose.Email.Mapi
{
    using Aspose.Email.Calendar;

    public class MapiCalendarAttendees
    {
        public MapiRecipientCollection AppointmentRecipients { get; set; }
        public bool ResponseRequested { get; set; }
    }

    public class MapiCalendar : IMapiMessageItem
    {
        private readonly CalendarEvent calendarEvent;
        private MapiCalendarAttendees attendees;

        private MapiCalendar(CalendarEvent calendarEvent)
        {
            this.calendarEvent = calendarEvent;
        }

        public string Subject
        {
            get { return calendarEvent.Summary; }
            set { calendarEvent.Summary = value; }
        }

        public MapiCalendarAttendees Attendees
        {
            get { return attendees; }
            set
            {
                attendees = value;
                calendarEvent.Attendees.Clear();
                foreach (MapiRecipient recipient in value.AppointmentRecipients)
                {
                    calendarEvent.Attendees.Add(new Attendee("mailto:" + recipient.EmailAddress) { CommonName = recipient.DisplayName, Rsvp = value.ResponseRequested });
                }
            }
        }

        /// <summary>
        /// The format argument is ignored and iCalendar text is always written; Aspose's
        /// MapiCalendar.Save writes the format it is given, which can also be Outlook .msg.
        /// </summary>
        public void Save(string fileName, AppointmentSaveFormat format)
        {
            Ical.Net.Calendar calendar = new Ical.Net.Calendar();
            calendar.Events.Add(calendarEvent);
            File.WriteAllText(fileName, new CalendarSerializer().SerializeToString(calendar));
        }

        internal static MapiCalendar FromIcs(string ics)
        {
            return new MapiCalendar(LoadEvent(ics));
        }

        internal static CalendarEvent LoadEvent(string ics)
        {
            return Ical.Net.Calendar.Load(ics).Events.First();
        }
    }
}
