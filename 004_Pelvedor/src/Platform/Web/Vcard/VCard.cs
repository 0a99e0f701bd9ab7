using System;
using System.Collections.Generic;

namespace Pelvedor.Platform.Web.Vcard
{
    /// <summary>
    /// The fields of a contact read from vCard text (versions 2.1 to 4.0): the name (N, else FN),
    /// nickname, organization unit, the first e-mail address, the phone numbers by type, the first
    /// address and the note.
    /// </summary>
    internal class VCard
    {
        internal string Firstname { get; private set; }
        internal string Surname { get; private set; }
        internal string Nickname { get; private set; }
        internal string Department { get; private set; }
        internal string Email { get; private set; }
        internal string Phone { get; private set; }
        internal string Mobile { get; private set; }
        internal string Fax { get; private set; }
        internal string OfficePhone { get; private set; }
        internal string Notes { get; private set; }
        internal string AddressLine1 { get; private set; }
        internal string AddressLine2 { get; private set; }
        internal string City { get; private set; }
        internal string Region { get; private set; }
        internal string PostalCode { get; private set; }
        internal string Country { get; private set; }

        /// <summary>
        /// The fields under the upper-case keys the contacts service reads; only fields the card
        /// has are present.
        /// </summary>
        internal PropertyBag PropertyBag
        {
            get
            {
                var bag = new PropertyBag();
                Put(bag, "FIRSTNAME", Firstname);
                Put(bag, "LASTNAME", Surname);
                Put(bag, "NICKNAME", Nickname);
                Put(bag, "DESCRIPTION", Department);
                Put(bag, "ADDRESSLINE1", AddressLine1);
                Put(bag, "ADDRESSLINE2", AddressLine2);
                Put(bag, "CITY", City);
                Put(bag, "REGION", Region);
                Put(bag, "POSTALCODE", PostalCode);
                Put(bag, "COUNTRY", Country);
                Put(bag, "MOBILE", Mobile);
                Put(bag, "PHONE", Phone);
                Put(bag, "FAX", Fax);
                Put(bag, "OFFICEPHONE", OfficePhone);
                Put(bag, "EMAIL", Email);
                return bag;
            }
        }

        static void Put(PropertyBag bag, string key, string value)
        {
            if (value != null)
                bag[key] = value;
        }

        /// <summary>
        /// Reads the card; text that is no vCard (no BEGIN:VCARD) is refused.
        /// </summary>
        internal static VCard Parse(string text)
        {
            if (text == null || text.IndexOf("BEGIN:VCARD", StringComparison.OrdinalIgnoreCase) < 0)
                throw new FormatException("The text is no vCard.");

            var card = new VCard();
            string formattedName = null;
            foreach (var line in Unfold(text))
            {
                var colon = line.IndexOf(':');
                if (colon <= 0)
                    continue;
                var head = line.Substring(0, colon).Split(';');
                var name = head[0].ToUpperInvariant();
                var dot = name.IndexOf('.');
                if (dot >= 0)
                    name = name.Substring(dot + 1);
                var types = string.Join(";", head, 1, head.Length - 1).ToUpperInvariant();
                var value = line.Substring(colon + 1);

                switch (name)
                {
                    case "N":
                        var parts = Split(value);
                        card.Surname = Part(parts, 0);
                        card.Firstname = Part(parts, 1);
                        break;
                    case "FN":
                        formattedName = Unescape(value);
                        break;
                    case "NICKNAME":
                        card.Nickname = Unescape(value);
                        break;
                    case "ORG":
                        card.Department = Part(Split(value), 1);
                        break;
                    case "EMAIL":
                        if (card.Email == null)
                            card.Email = Unescape(value);
                        break;
                    case "TEL":
                        var number = Unescape(value);
                        if (number.StartsWith("tel:", StringComparison.OrdinalIgnoreCase))
                            number = number.Substring(4);
                        if (types.Contains("FAX"))
                            card.Fax = card.Fax ?? number;
                        else if (types.Contains("CELL"))
                            card.Mobile = card.Mobile ?? number;
                        else if (types.Contains("WORK"))
                            card.OfficePhone = card.OfficePhone ?? number;
                        else
                            card.Phone = card.Phone ?? number;
                        break;
                    case "ADR":
                        if (card.AddressLine1 != null)
                            break;
                        // post office box; extended address; street; locality; region; postal code; country
                        var address = Split(value);
                        card.AddressLine1 = Part(address, 2);
                        card.AddressLine2 = Part(address, 1);
                        card.City = Part(address, 3);
                        card.Region = Part(address, 4);
                        card.PostalCode = Part(address, 5);
                        card.Country = Part(address, 6);
                        break;
                    case "NOTE":
                        card.Notes = Unescape(value);
                        break;
                }
            }

            // Without a structured name the formatted one is split at its last space.
            if (card.Firstname == null && card.Surname == null && !string.IsNullOrEmpty(formattedName))
            {
                var space = formattedName.LastIndexOf(' ');
                card.Firstname = space < 0 ? formattedName : formattedName.Substring(0, space);
                card.Surname = space < 0 ? null : formattedName.Substring(space + 1);
            }
            return card;
        }

        /// <summary>
        /// The card's lines with folded continuation lines (starting with a space or tab) joined.
        /// </summary>
        static IEnumerable<string> Unfold(string text)
        {
            var lines = new List<string>();
            foreach (var raw in text.Replace("\r\n", "\n").Split('\n'))
            {
                if (raw.Length > 0 && (raw[0] == ' ' || raw[0] == '\t') && lines.Count > 0)
                    lines[lines.Count - 1] += raw.Substring(1);
                else
                    lines.Add(raw);
            }
            return lines;
        }

        /// <summary>
        /// Splits a structured value at the semicolons that are not escaped.
        /// </summary>
        static List<string> Split(string value)
        {
            var parts = new List<string>();
            var start = 0;
            for (var i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\')
                    i++;
                else if (value[i] == ';')
                {
                    parts.Add(Unescape(value.Substring(start, i - start)));
                    start = i + 1;
                }
            }
            parts.Add(Unescape(value.Substring(start)));
            return parts;
        }

        static string Part(List<string> parts, int index)
        {
            return index < parts.Count && parts[index].Length > 0 ? parts[index] : null;
        }

        static string Unescape(string value)
        {
            return value.Replace("\\n", "\n").Replace("\\N", "\n").Replace("\\,", ",").Replace("\\;", ";").Replace("\\\\", "\\").Trim();
        }
    }
}
