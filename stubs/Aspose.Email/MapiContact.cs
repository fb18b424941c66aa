// Replacement for Aspose.Email's MapiContact (a paid library, not used here): read from a vCard
// and written as a vCard with FolkerKinzel.VCards, written as an Outlook .msg with MsgKit and read
// back from it with MsgReader. Only the members that the program calls.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FolkerKinzel.VCards;
using FolkerKinzel.VCards.Enums;
using FolkerKinzel.VCards.Models.Properties;
using MsgKit;
using MsgReader.Outlook;
using MsgStorage = MsgReader.Outlook.Storage;
using PropertyTag = MsgKit.PropertyTags.PropertyTag;

namespace Aspose.Email.Mapi
{
    public enum ContactSaveFormat
    {
        VCard,
        Msg
    }

    public class MapiContactNamePropertySet
    {
        public string DisplayName { get; set; }
        public string GivenName { get; set; }
        public string Surname { get; set; }
    }

    public class MapiContactProfessionalPropertySet
    {
        public string CompanyName { get; set; }
        public string Title { get; set; }
    }

    public class MapiContactElectronicAddress
    {
        public string EmailAddress { get; set; }
        public string FaxNumber { get; set; }
    }

    public class MapiContactElectronicAddressPropertySet
    {
        public MapiContactElectronicAddress Email1 { get; set; }
        public MapiContactElectronicAddress Email2 { get; set; }
        public MapiContactElectronicAddress Email3 { get; set; }
        public MapiContactElectronicAddress BusinessFax { get; set; }
    }

    public class MapiContactTelephonePropertySet
    {
        public string BusinessTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
    }

    public class MapiContactPhysicalAddress
    {
        public string Address { get; set; }
    }

    public class MapiContactPhysicalAddressPropertySet
    {
        public MapiContactPhysicalAddress WorkAddress { get; set; } = new MapiContactPhysicalAddress();
        public MapiContactPhysicalAddress HomeAddress { get; set; } = new MapiContactPhysicalAddress();
    }

    public class MapiContactPersonalInfoPropertySet
    {
        public string BusinessHomePage { get; set; }
    }

    public class MapiContact : IMapiMessageItem
    {
        public MapiContactNamePropertySet NameInfo { get; } = new MapiContactNamePropertySet();
        public MapiContactProfessionalPropertySet ProfessionalInfo { get; } = new MapiContactProfessionalPropertySet();
        public MapiContactElectronicAddressPropertySet ElectronicAddresses { get; } = new MapiContactElectronicAddressPropertySet();
        public MapiContactTelephonePropertySet Telephones { get; } = new MapiContactTelephonePropertySet();
        public MapiContactPhysicalAddressPropertySet PhysicalAddresses { get; } = new MapiContactPhysicalAddressPropertySet();
        public MapiContactPersonalInfoPropertySet PersonalInfo { get; } = new MapiContactPersonalInfoPropertySet();

        public string Subject
        {
            get { return NameInfo.DisplayName; }
        }

        public static MapiContact FromVCard(string fileName, Encoding encoding)
        {
            string text = File.ReadAllText(fileName, encoding);
            VCard vcard = Vcf.Parse(text).First();
            MapiContact contact = new MapiContact();
            contact.NameInfo.DisplayName = vcard.DisplayNames?.FirstOrDefault()?.Value;
            FolkerKinzel.VCards.Models.Name name = vcard.NameViews?.FirstOrDefault()?.Value;
            if (name != null)
            {
                contact.NameInfo.GivenName = Join(name.Given, " ");
                contact.NameInfo.Surname = Join(name.Surnames, " ");
            }
            contact.ProfessionalInfo.CompanyName = vcard.Organizations?.FirstOrDefault()?.Value.Name;
            contact.ProfessionalInfo.Title = vcard.Titles?.FirstOrDefault()?.Value;
            List<string> emails = (vcard.EMails ?? Enumerable.Empty<TextProperty>()).Select(e => e.Value).ToList();
            contact.ElectronicAddresses.Email1 = Electronic(emails.ElementAtOrDefault(0), null);
            contact.ElectronicAddresses.Email2 = Electronic(emails.ElementAtOrDefault(1), null);
            contact.ElectronicAddresses.Email3 = Electronic(emails.ElementAtOrDefault(2), null);
            foreach (TextProperty phone in vcard.Phones ?? Enumerable.Empty<TextProperty>())
            {
                Tel type = phone.Parameters.PhoneType ?? Tel.Voice;
                PCl place = phone.Parameters.PropertyClass ?? 0;
                if (type.HasFlag(Tel.Fax))
                {
                    if (place.HasFlag(PCl.Work) && contact.ElectronicAddresses.BusinessFax == null)
                    {
                        contact.ElectronicAddresses.BusinessFax = Electronic(null, phone.Value);
                    }
                }
                else if (type.HasFlag(Tel.Cell))
                {
                    contact.Telephones.MobileTelephoneNumber ??= phone.Value;
                }
                else if (place.HasFlag(PCl.Work))
                {
                    if (contact.Telephones.BusinessTelephoneNumber == null)
                    {
                        contact.Telephones.BusinessTelephoneNumber = phone.Value;
                    }
                    else
                    {
                        contact.Telephones.Business2TelephoneNumber ??= phone.Value;
                    }
                }
                else if (place.HasFlag(PCl.Home))
                {
                    if (contact.Telephones.HomeTelephoneNumber == null)
                    {
                        contact.Telephones.HomeTelephoneNumber = phone.Value;
                    }
                    else
                    {
                        contact.Telephones.Home2TelephoneNumber ??= phone.Value;
                    }
                }
            }
            foreach (AddressProperty address in vcard.Addresses ?? Enumerable.Empty<AddressProperty>())
            {
                FolkerKinzel.VCards.Models.Address value = address.Value;
                // Every part of the vCard address is folded into one comma-separated text and
                // empty parts drop out, so street "1 Main St", no region and country "UK" give "1
                // Main St, UK". Aspose.Email's physical address also keeps street, city, postal
                // code and country as separate fields, which this stub neither has nor fills.
                string formatted = Join(new[] { Join(value.POBox, " "), Join(value.Extended, " "), Join(value.Street, " "), Join(value.Locality, " "), Join(value.Region, " "), Join(value.PostalCode, " "), Join(value.Country, " ") }, ", ");
                PCl place = address.Parameters.PropertyClass ?? 0;
                if (string.IsNullOrEmpty(formatted))
                {
                    continue;
                }
                if (place.HasFlag(PCl.Work))
                {
                    contact.PhysicalAddresses.WorkAddress.Address ??= formatted;
                }
                else if (place.HasFlag(PCl.Home))
                {
                    contact.PhysicalAddresses.HomeAddress.Address ??= formatted;
                }
            }
            TextProperty url = (vcard.Urls ?? Enumerable.Empty<TextProperty>()).OrderBy(u => (u.Parameters.PropertyClass ?? 0).HasFlag(PCl.Work) ? 0 : 1).FirstOrDefault();
            contact.PersonalInfo.BusinessHomePage = url?.Value;
            return contact;
        }

        internal static MapiContact FromMsg(MsgStorage.Message message)
        {
            MsgStorage.Contact msgContact = message.Contact;
            MapiContact contact = new MapiContact();
            contact.NameInfo.DisplayName = msgContact.DisplayName;
            contact.NameInfo.GivenName = msgContact.GivenName;
            contact.NameInfo.Surname = msgContact.SurName;
            contact.ProfessionalInfo.CompanyName = msgContact.Company;
            contact.ProfessionalInfo.Title = msgContact.Function;
            contact.ElectronicAddresses.Email1 = Electronic(msgContact.Email1EmailAddress, null);
            contact.ElectronicAddresses.Email2 = Electronic(msgContact.Email2EmailAddress, null);
            contact.ElectronicAddresses.Email3 = Electronic(msgContact.Email3EmailAddress, null);
            contact.ElectronicAddresses.BusinessFax = Electronic(null, msgContact.BusinessFaxNumber);
            contact.Telephones.BusinessTelephoneNumber = msgContact.BusinessTelephoneNumber;
            contact.Telephones.Business2TelephoneNumber = msgContact.BusinessTelephoneNumber2;
            contact.Telephones.HomeTelephoneNumber = msgContact.HomeTelephoneNumber;
            contact.Telephones.Home2TelephoneNumber = msgContact.HomeTelephoneNumber2;
            contact.Telephones.MobileTelephoneNumber = msgContact.CellularTelephoneNumber;
            contact.PhysicalAddresses.WorkAddress.Address = msgContact.WorkAddress;
            contact.PhysicalAddresses.HomeAddress.Address = msgContact.HomeAddress;
            contact.PersonalInfo.BusinessHomePage = msgContact.BusinessHomePage;
            return contact;
        }

        public void Save(string fileName, ContactSaveFormat format)
        {
            if (format == ContactSaveFormat.Msg)
            {
                SaveMsg(fileName);
                return;
            }
            VCardBuilder builder = VCardBuilder.Create();
            if (!string.IsNullOrEmpty(NameInfo.DisplayName))
            {
                builder.DisplayNames.Add(NameInfo.DisplayName);
            }
            if (!string.IsNullOrEmpty(NameInfo.GivenName) || !string.IsNullOrEmpty(NameInfo.Surname))
            {
                builder.NameViews.Add(NameBuilder.Create().AddSurname(NameInfo.Surname ?? "").AddGiven(NameInfo.GivenName ?? "").Build());
            }
            if (!string.IsNullOrEmpty(ProfessionalInfo.CompanyName))
            {
                builder.Organizations.Add(ProfessionalInfo.CompanyName);
            }
            if (!string.IsNullOrEmpty(ProfessionalInfo.Title))
            {
                builder.Titles.Add(ProfessionalInfo.Title);
            }
            foreach (MapiContactElectronicAddress email in new[] { ElectronicAddresses.Email1, ElectronicAddresses.Email2, ElectronicAddresses.Email3 })
            {
                if (!string.IsNullOrEmpty(email?.EmailAddress))
                {
                    builder.EMails.Add(email.EmailAddress);
                }
            }
            AddPhone(builder, Telephones.BusinessTelephoneNumber, Tel.Voice, PCl.Work);
            AddPhone(builder, Telephones.Business2TelephoneNumber, Tel.Voice, PCl.Work);
            AddPhone(builder, Telephones.HomeTelephoneNumber, Tel.Voice, PCl.Home);
            AddPhone(builder, Telephones.Home2TelephoneNumber, Tel.Voice, PCl.Home);
            AddPhone(builder, Telephones.MobileTelephoneNumber, Tel.Cell, null);
            AddPhone(builder, ElectronicAddresses.BusinessFax?.FaxNumber, Tel.Fax, PCl.Work);
            AddAddress(builder, PhysicalAddresses.WorkAddress, PCl.Work);
            AddAddress(builder, PhysicalAddresses.HomeAddress, PCl.Home);
            if (!string.IsNullOrEmpty(PersonalInfo.BusinessHomePage))
            {
                builder.Urls.Add(PersonalInfo.BusinessHomePage, parameters: p => p.PropertyClass = PCl.Work);
            }
            Vcf.Save(new[] { builder.VCard }, fileName, VCdVersion.V3_0);
        }

        private void SaveMsg(string fileName)
        {
            string email1 = ElectronicAddresses.Email1?.EmailAddress ?? "";
            Contact msg = new Contact(new Sender(email1, NameInfo.DisplayName ?? ""), Subject ?? "", false, false);
            msg.GivenName = NameInfo.GivenName;
            msg.SurName = NameInfo.Surname;
            msg.Title = ProfessionalInfo.Title;
            msg.Email1 = Address(ElectronicAddresses.Email1);
            msg.Email2 = Address(ElectronicAddresses.Email2);
            msg.Email3 = Address(ElectronicAddresses.Email3);
            msg.MobileTelephoneNumber = Telephones.MobileTelephoneNumber;
            msg.Business = new ContactBusiness { TelephoneNumber = Telephones.BusinessTelephoneNumber, FaxNumber = ElectronicAddresses.BusinessFax?.FaxNumber, HomePage = PersonalInfo.BusinessHomePage };
            msg.Home = new ContactHome { TelephoneNumber = Telephones.HomeTelephoneNumber, TelephoneNumber2 = Telephones.Home2TelephoneNumber, Address = PhysicalAddresses.HomeAddress.Address };
            msg.Work = new ContactWork { Address = PhysicalAddresses.WorkAddress.Address };
            AddProperty(msg, PropertyTags.PR_DISPLAY_NAME_W, NameInfo.DisplayName);
            AddProperty(msg, PropertyTags.PR_COMPANY_NAME_W, ProfessionalInfo.CompanyName);
            AddProperty(msg, PropertyTags.PR_BUSINESS2_TELEPHONE_NUMBER_W, Telephones.Business2TelephoneNumber);
            using (FileStream stream = File.Create(fileName))
            {
                msg.Save(stream);
            }
        }

        private static void AddProperty(Contact msg, PropertyTag tag, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                msg.AddProperty(tag, value);
            }
        }

        private static MsgKit.Address Address(MapiContactElectronicAddress email)
        {
            return string.IsNullOrEmpty(email?.EmailAddress) ? null : new MsgKit.Address(email.EmailAddress, email.EmailAddress, MsgKit.Enums.AddressType.Smtp);
        }

        private static void AddPhone(VCardBuilder builder, string number, Tel type, PCl? place)
        {
            if (!string.IsNullOrEmpty(number))
            {
                builder.Phones.Add(number, parameters: p =>
                {
                    p.PhoneType = type;
                    p.PropertyClass = place;
                });
            }
        }

        private static void AddAddress(VCardBuilder builder, MapiContactPhysicalAddress address, PCl place)
        {
            if (!string.IsNullOrEmpty(address?.Address))
            {
                builder.Addresses.Add(AddressBuilder.Create().AddStreet(address.Address).Build(), parameters: p => p.PropertyClass = place);
            }
        }

        private static MapiContactElectronicAddress Electronic(string email, string fax)
        {
            return string.IsNullOrEmpty(email) && string.IsNullOrEmpty(fax) ? null : new MapiContactElectronicAddress { EmailAddress = email, FaxNumber = fax };
        }

        private static string Join(IEnumerable<string> values, string separator)
        {
            return values == null ? null : string.Join(separator, values.Where(v => !string.IsNullOrWhiteSpace(v)));
        }
    }
}
