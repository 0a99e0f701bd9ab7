/*
 * Turns contacts from several shapes (CMS list items, vCard text, property bags and lists of each)
 * into address book person records and shows each one in a contact view. Every public Add overload
 * wraps its work in PerformActionToAddressbook, which on first use creates the address book and
 * waits for the user's access grant before running the work on the main thread. The two
 * AddInternal overloads map fields onto an ABPerson, building home address, phone and email
 * multi-values, and both end in AddToAddressBook. That method shows an unknown-person view whose
 * create event adds and saves the record, or adds the record directly when the view is turned off.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pelvedor.Platform.Web.Vcard;

using AddressBook;
using AddressBookUI;

using Foundation;
using UIKit;

namespace Pelvedor.Services
{
    [Preserve(AllMembers = true)]
    internal class ContactsService : DeferredUIService, IContactsService
    {
        /// <summary>
        /// Created lazily by PerformActionToAddressbook on the first Add; later calls reuse it, and
        /// the picker's create handler writes through it.
        /// </summary>
        private ABAddressBook addressBook;

        public void Add(CMSListContent contact)
        {
            PerformActionToAddressbook(() => AddInternal(contact));
        }

        public void Add(string contact)
        {
            // The string is parsed as a vCard, and only its property bag is used, so it goes
            // through the same mapping as the PropertyBag overload.
            PerformActionToAddressbook(() => AddInternal(VCard.Parse(contact).PropertyBag));
        }

        public void Add(PropertyBag contact)
        {
            PerformActionToAddressbook(() => AddInternal(contact));
        }

        public void Add(CMSList contacts)
        {
            // All list overloads run inside one deferred action, so a single access request covers
            // the whole batch. The first item and then the rest are added in list order, and an
            // empty list adds nothing.
            PerformActionToAddressbook(() => {
                if (contacts.Any())
                    AddInternal(contacts.First());

                foreach (var contact in contacts.Skip(1))
                    AddInternal(contact);
            });
        }

        public void Add(List<string> contacts)
        {
            // Same order as the other list overloads; each string is parsed as a separate vCard
            // just before its record is built.
            PerformActionToAddressbook(() => {
                if (contacts.Any())
                    AddInternal(VCard.Parse(contacts.First()).PropertyBag);

                foreach (var contact in contacts.Skip(1))
                    AddInternal(VCard.Parse(contact).PropertyBag);
            });
        }

        public void Add(List<PropertyBag> contacts)
        {
            PerformActionToAddressbook(() => {
                if (contacts.Any())
                    AddInternal(contacts.First());

                foreach (var contact in contacts.Skip(1))
                    AddInternal(contact);
            });
        }

        /// <summary>
        /// Only the call that creates the address book asks for access, and if the user refuses,
        /// that call's action is dropped. Once the field is set, later calls run their action at
        /// once on the calling thread without asking again.
        /// </summary>
        private void PerformActionToAddressbook(Action addAction)
        {
            if (addressBook == null)
            {
                addressBook = new ABAddressBook();
                // The action is dispatched to the main thread because it creates and presents
                // UIKit views.
                addressBook.RequestAccess((granted, e) => {
                    if (granted)
                        UIApplication.SharedApplication.InvokeOnMainThread(() => addAction());
                });
            }
            else
            {
                addAction();
            }
        }

        public void AddFromVCard(string vcardData)
        {
            // Copies the parsed card's fields into a CMSListContent keyed by its field names, so
            // the contact follows the CMSListContent mapping. For example, Phone lands in
            // PhoneNumber and AddressLine1 in Address1.
            var card = VCard.Parse(vcardData);
            var contact = new CMSListContent(new Dictionary<string, string>
            {
                { "Firstname", card.Firstname },
                { "Surname", card.Surname },
                { "Email", card.Email },
                { "PhoneNumber", card.Phone },
                { "Notes", card.Notes },
                { "Address1", card.AddressLine1 },
                { "Address2", card.AddressLine2 },
                { "City", card.City },
                { "Region", card.Region },
                { "PostalCode", card.PostalCode },
                { "Country", card.Country }
            });
            Add(contact);
        }

        /// <summary>
        /// Builds the person from a CMSListContent: first and last name, Description into
        /// Department, then address parts, phones and email, each taken only when non-empty.
        /// </summary>
        private void AddInternal(CMSListContent person, bool showAddToContactsView = true, bool showMessage = false)
        {
            var record = new ABPerson();
            record.FirstName = person.Firstname;
            record.LastName = person.Surname;
            record.Department = person.Description;
            var address = new NSMutableDictionary();

            if (!string.IsNullOrEmpty(person.Address1))
            {
                address.Add(ABPersonAddressKey.Street, new NSString(person.Address1));
            }

            if (!string.IsNullOrEmpty(person.City))
            {
                address.Add(ABPersonAddressKey.City, new NSString(person.City));
            }

            if (!string.IsNullOrEmpty(person.Region))
            {
                address.Add(ABPersonAddressKey.State, new NSString(person.Region));
            }

            if (!string.IsNullOrEmpty(person.PostalCode))
            {
                address.Add(ABPersonAddressKey.Zip, new NSString(person.PostalCode));
            }

            if (!string.IsNullOrEmpty(person.Country))
            {
                address.Add(ABPersonAddressKey.Country, new NSString(person.Country));
            }

            // The address dictionary becomes one Home entry only when at least one part was
            // filled. A contact without address data gets an empty address list rather than a
            // blank address.
            var addresses = new ABMutableDictionaryMultiValue();
            if (address.Count > 0)
            {
                addresses.Add(address, ABLabel.Home);
            }

            record.SetAddresses(addresses);

            var phone = new ABMutableStringMultiValue();

            // Mobile is stored under the iPhone label and PhoneNumber under the mobile label. Fax
            // is repeated under three fax labels and the office phone under Main and Work, so one
            // value can appear several times.
            if (!string.IsNullOrEmpty(person.Mobile))
            {
                phone.Add(person.Mobile, ABPersonPhoneLabel.iPhone);
            }

            if (!string.IsNullOrEmpty(person.PhoneNumber))
            {
                phone.Add(person.PhoneNumber, ABPersonPhoneLabel.Mobile);
            }

            if (!string.IsNullOrEmpty(person.Fax))
            {
                phone.Add(person.Fax, ABPersonPhoneLabel.OtherFax);
                phone.Add(person.Fax, ABPersonPhoneLabel.HomeFax);
                phone.Add(person.Fax, ABPersonPhoneLabel.WorkFax);
            }

            if (!string.IsNullOrEmpty(person.OfficePhone))
            {
                phone.Add(person.OfficePhone, ABPersonPhoneLabel.Main);
                phone.Add(person.OfficePhone, ABLabel.Work);
            }

            record.SetPhones(phone);

            var email = new ABMutableStringMultiValue();

            if (!string.IsNullOrEmpty(person.Email))
            {
                email.Add(person.Email, ABLabel.Other);
            }

            record.SetEmails(email);
            AddToAddressBook(record, showAddToContactsView, showMessage);
        }

        /// <summary>
        /// Same mapping as the CMSListContent overload but read from upper-case property keys, with
        /// NICKNAME going into the phonetic first name. A field is included when Has reports its
        /// key.
        /// </summary>
        private void AddInternal(PropertyBag person, bool showAddToContactsView = true, bool showMessage = false)
        {
            var record = new ABPerson();
            record.FirstName = person.Get("FIRSTNAME");
            record.LastName = person.Get("LASTNAME");
            record.FirstNamePhonetic = person.Get("NICKNAME");
            record.Department = person.Get("DESCRIPTION");

            var address = new NSMutableDictionary();

            if (person.Has("ADDRESSLINE1"))
            {
                address.Add(ABPersonAddressKey.Street, new NSString(person.Get("ADDRESSLINE1")));
            }

            if (person.Has("CITY"))
            {
                address.Add(ABPersonAddressKey.City, new NSString(person.Get("CITY")));
            }

            if (person.Has("REGION"))
            {
                address.Add(ABPersonAddressKey.State, new NSString(person.Get("REGION")));
            }

            if (person.Has("POSTALCODE"))
            {
                address.Add(ABPersonAddressKey.Zip, new NSString(person.Get("POSTALCODE")));
            }

            if (person.Has("COUNTRY"))
            {
                address.Add(ABPersonAddressKey.Country, new NSString(person.Get("COUNTRY")));
            }

            var addresses = new ABMutableDictionaryMultiValue();
            if (address.Count > 0)
            {
                addresses.Add(address, ABLabel.Home);
            }

            record.SetAddresses(addresses);

            var phone = new ABMutableStringMultiValue();

            if (person.Has("MOBILE"))
            {
                phone.Add(person.Get("MOBILE"), ABPersonPhoneLabel.iPhone);
            }

            if (person.Has("PHONE"))
            {
                phone.Add(person.Get("PHONE"), ABPersonPhoneLabel.Mobile);
            }

            if (person.Has("FAX"))
            {
                phone.Add(person.Get("FAX"), ABPersonPhoneLabel.OtherFax);
                phone.Add(person.Get("FAX"), ABPersonPhoneLabel.HomeFax);
                phone.Add(person.Get("FAX"), ABPersonPhoneLabel.WorkFax);
            }

            if (person.Has("OFFICEPHONE"))
            {
                phone.Add(person.Get("OFFICEPHONE"), ABPersonPhoneLabel.Main);
                phone.Add(person.Get("OFFICEPHONE"), ABLabel.Work);
            }

            record.SetPhones(phone);

            var email = new ABMutableStringMultiValue();

            if (person.Has("EMAIL"))
            {
                email.Add(person.Get("EMAIL"), ABLabel.Other);
            }

            record.SetEmails(email);
            AddToAddressBook(record, showAddToContactsView, showMessage);
        } 

        /// <summary>
        /// The record is shown in an unknown-person view that lets the user add it; only that
        /// view's create event writes to the address book.
        /// </summary>
        private void AddToAddressBook(ABPerson record, bool showAddToContactsView = true, bool showMessage = false)
        {
            var picker = new ABUnknownPersonViewController
            {
                DisplayedPerson = record,
                AllowsActions = true,
                AllowsAddingToAddressBook = true,
                Message = "Test"
            };

            // listen for when a person has been selected (or created)
            picker.PersonCreated += (object sender, ABUnknownPersonCreatedEventArgs e) => {

                // save the person record to the addressbook
                var saved = true;
                try
                {
                    // Add and Save share the try, so a failure in either is logged and suppresses
                    // the confirmation message.
                    addressBook.Add(e.Person);
                    addressBook.Save();
                }
                catch (Exception ex)
                {
                    saved = false;
                    Debug.Error("addressbook.Save(Error): {0}", ex.Message);
                }

                if (saved && showMessage)
                    UserMessage.ShowWarning("Notice", "The contact was added.");
            };

            // Done only dismisses the picker; it neither adds nor saves the record.
            picker.NavigationItem.LeftBarButtonItem = new UIBarButtonItem(UIBarButtonSystemItem.Done, (object s, EventArgs e) => {
                // dismiss the "add person" view
                picker.DismissViewController(true, null);
            });

            // Without the view, the record goes straight to addressBook.Add and the create handler
            // above never runs.
            if (showAddToContactsView)
                // show the new person view
                ApplicationController.PresentViewController(picker, true, null);
            else
                addressBook.Add(record);
        }
    }
}
