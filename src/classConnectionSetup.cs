/*
 * Defines ConnectionSetup, the XML-serializable form of a named connection with APN, credentials,
 * domain, phone number, PPP or GPRS type and a typical flag, plus a comparer that sorts by Name.
 * Each optional string setter updates a matching Specified flag so XmlSerializer writes only
 * non-empty values, and DefaultValue on Typical and Type leaves them out of the XML while they
 * hold their defaults.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections.Generic;

namespace CellularDataSetup
{
    public class ConnectionSetup
    {
        #region Inner Enumerations
        public enum ConnectionType
        {
            PPP,
            GPRS,
        }
        #endregion

        /// <summary>
        /// Only Name gets a default: null becomes "unknown", while the other strings are stored as
        /// given and their setters mark null or empty ones as unspecified.
        /// </summary>
        public ConnectionSetup(string name, string apn, string user,
            string password, string domain, string phone, ConnectionType type, bool typical)
        {
            if (name == null)
                Name = "unknown";
            else
                Name = name;

            APN = apn;
            User = user;
            Password = password;
            Domain = domain;
            Phone = phone;
            Type = type;
            Typical = typical;
        }

        /// <summary>
        /// Parameterless constructor for XmlSerializer; all optional strings start null, so every
        /// Specified flag is false until a value is assigned.
        /// </summary>
        public ConnectionSetup()
        {
            Name = "unknown";
            APN = null;
            User = null;
            Password = null;
            Domain = null;
            Phone = null;
            Type = ConnectionType.GPRS;
            Typical = false;
        }
        string _name = null;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        string _apn = null;

        public string APN
        {
            get { return _apn; }
            set
            {
                _apn = value;
                // Both null and an empty string clear the flag, so XmlSerializer omits the element
                // for either.
                APNSpecified = !(value == null || value == "");
            }
        }
        /// <summary>
        /// Public field read by XmlSerializer and excluded from the XML; writing it directly can
        /// make it disagree with APN until the setter runs again.
        /// </summary>
        [XmlIgnore]
        public Boolean APNSpecified;

        string _user = null;
        public string User
        {
            get { return _user; }
            set
            {
                _user = value;
                UserSpecified = !(value == null || value == "");
            }
        }

        [XmlIgnore]
        public Boolean UserSpecified;

        string _password = null;
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                PasswordSpecified = !(value == null || value == "");
            }
        }
        [XmlIgnore]
        public Boolean PasswordSpecified;

        string _domain = null;
        public string Domain
        {
            get { return _domain; }
            set
            {
                _domain = value;
                DomainSpecified = !(value == null || value == "");
            }
        }
        [XmlIgnore]
        public Boolean DomainSpecified;

        string _phone = null;
        public string Phone
        {
            get { return _phone; }
            set
            {
                _phone = value;
                PhoneSpecified = !(value == null || value == "");
            }
        }
        [XmlIgnore]
        public Boolean PhoneSpecified;

        bool _typical = false; // Exclude from the serailized class
        /// <summary>
        /// XmlSerializer omits Typical when it is false.
        /// </summary>
        [DefaultValue(false)]
        public bool Typical
        {
            get { return _typical; }
            set { _typical = value; }
        }

        ConnectionType _type = ConnectionType.GPRS;  // Exclude from the serailized class
        /// <summary>
        /// XmlSerializer omits Type when it is GPRS, the same value the field and parameterless
        /// constructor start with.
        /// </summary>
        [DefaultValue(ConnectionType.GPRS)]
        public ConnectionType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Returns Name, so converting the object to a string shows the connection's name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    internal class ConnectionSetupNameComparer : IComparer<ConnectionSetup>
    {
        #region IComparer<ConnectionSetup> members
        public int Compare(ConnectionSetup a, ConnectionSetup b)
        {
            // Culture-sensitive compare; the constructors never leave Name null, but the setter
            // accepts null, which would make this throw.
            return a.Name.CompareTo(b.Name);
        }
        #endregion
    }
}
