/*
 * Plain value holder pairing a person's first and last name with a mail address.
 */
using System.DirectoryServices;

namespace TELSALIA.Logic.IO.Email
{
    public struct ADContact
    {
        public string firstName;
        public string lastName;
        public string mail;
        
    }
}
