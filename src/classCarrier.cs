/*
 * Defines Carrier, a serializable record of one carrier plan's display fields (name, location,
 * provider, plan) and connection fields (apn, user, password, domain, phone, csp), plus two
 * comparers for sorting lists of carriers. Both constructors leave every string non-null, which
 * the comparers need because they call CompareTo on fields directly. LocationComparer orders by
 * location, provider, typical first, then name; NameComparer orders by name alone.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace CellularDataSetup
{
    /// <summary>
    /// Each property just wraps its backing field with no checks, so assigning through a setter can
    /// still store null even though the constructors never do.
    /// </summary>
    [Serializable]
    public class Carrier
    {
        #region Data Memebers
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        string _name = null;

        public string location
        {
            get { return _location; }
            set { _location = value; }
        }
        string _location = null;

        public string provider
        {
            get { return _provider; }
            set { _provider = value; }
        }
        string _provider = null;

        public string plan
        {
            get { return _plan; }
            set { _plan = value; }
        }
        string _plan = null;

        public string apn
        {
            get { return _apn; }
            set { _apn = value; }
        }
        string _apn = null;

        public string user
        {
            get { return _user; }
            set { _user = value; }
        }
        string _user = null;

        public string password
        {
            get { return _password; }
            set { _password = value; }
        }
        string _password = null;

        public string domain
        {
            get { return _domain; }
            set { _domain = value; }
        }
        string _domain = null;

        public string phone
        {
            get { return _phone; }
            set { _phone = value; }
        }
        string _phone = null;
        /// <summary>
        /// XmlSerializer writes phone only when this flag is true, following its
        /// member-plus-Specified naming pattern, and XmlIgnore keeps the flag itself out of the
        /// XML. Only the constructors set it, so assigning phone later leaves it unchanged.
        /// </summary>
        [XmlIgnore]
        public bool phoneSpecified;
        
        public bool typical
        {
            get { return _typical; }
            set { _typical = value; }
        }
        bool _typical = false;

        public string csp
        {
            get { return _csp; }
            set { _csp = value; }
        }
        string _csp = null;
        #endregion

        #region Methods

        /// <summary>
        /// Replaces null descriptive fields with "unknown" and null connection fields with an empty
        /// string, so no field is null afterwards. phoneSpecified becomes true for any non-null
        /// phone, including an empty string, so an explicitly empty phone is still written.
        /// </summary>
        public Carrier(string name, string location, string provider,
            string plan, string apn, string user, string password, string domain, string phone, bool typical, string csp)
        {
            if (name == null) name = "unknown";
            if (location == null) location = "unknown";
            if (provider == null) provider = "unknown";
            if (plan == null) plan = "unknown";
            if (apn == null) apn = "";
            if (user == null) user = "";
            if (password == null) password = "";
            if (domain == null) domain = "";
            if (phone == null) 
            {
                phone = "";
                phoneSpecified = false;
            }
            else
            {
                phoneSpecified = true;
            }
            if (csp == null) csp = "";

            this.name = name;
            this.location = location;
            this.provider = provider;
            this.plan = plan;
            this.apn = apn;
            this.user = user;
            this.password = password;
            this.domain = domain;
            this.phone = phone;
            this.typical = typical;
            this.csp = csp;
        }

        /// <summary>
        /// Parameterless constructor, which XmlSerializer needs to create instances; it gives the
        /// same values as passing nulls to the other constructor, with typical left false.
        /// </summary>
        public Carrier()
		{
            name = "unknown";
            location = "unknown";
            provider = "unknown";
            plan = "unknown";
            apn = "";
            user = "";
            password = "";
            domain = "";
            phone = "";
            phoneSpecified = false;
            csp = "";
        }
        #endregion
    }

    internal class LocationComparer : IComparer<Carrier>
    {
        #region IComparer<Carrier> Members

        /// <summary>
        /// Two carriers with equal location and provider where only a is typical give -1, so the
        /// typical one sorts first; when both match on typical, name decides. The same reference
        /// returns 0 without reading any field.
        /// </summary>
        public int Compare(Carrier a, Carrier b)
        {
            int retval = 0;

            if (!object.ReferenceEquals(a, b))
            {
                retval = a.location.CompareTo(b.location);

                if (retval == 0)
                {
                    retval = a.provider.CompareTo(b.provider);

                    if (retval == 0)
                    {
                        if (a.typical == b.typical)
                        {
                            retval = a.name.CompareTo(b.name);
                        }
                        else
                        {
                            retval = a.typical ? -1 : 1;
                        }
                    }
                }
            }
            return retval;
        }
        #endregion
    }

    internal class NameComparer : IComparer<Carrier>
    {
        #region IComparer<Carrier> members
        public int Compare(Carrier a, Carrier b)
        {
            // Uses the culture-sensitive string CompareTo; a null name on a would raise
            // NullReferenceException.
            return a.name.CompareTo(b.name);
        }
        #endregion
    }
}
