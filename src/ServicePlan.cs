/*
 * Holds a service plan's name, location, global mode and connection list, with ToString returning
 * the name so combo boxes list plans by name. Both constructors give a non-null name, and the
 * three-argument one also gives a non-null location. A name comparer orders plans alphabetically.
 */
using System;
using System.Collections.Generic;

namespace CellularDataSetup
{
	public class ServicePlan
	{
		string _name;
		string _location;
		CalvenexPhoneExt.GLOBALMODE _globalmode;
		/// <summary>
		/// The constructors leave this null, so users must create it before adding connections.
		/// </summary>
		public List<ConnectionSetup> connections;

		public ServicePlan(string name, string location, CalvenexPhoneExt.GLOBALMODE globalmode)
		{
			// Null arguments become "unknown", so Name and Location are never null after this
			// constructor.
			if(name == null) this.Name = "unknown";
			else this.Name = name;
			if(location == null) this.Location = "unknown";
			else this.Location = location;
			this.GlobalMode = globalmode;
		}

		/// <summary>
		/// Location stays null here, unlike with the three-argument constructor.
		/// </summary>
		public ServicePlan()
		{
			this.Name = "unknown";
			this.GlobalMode = CalvenexPhoneExt.GLOBALMODE.GSM;
		}

		// Properties
		public string Name 
		{
			get {return _name;}
			set {_name = value;}
		}

		public string Location 
		{
			get {return _location;}
			set {_location = value;}
		}

		/// <summary>
		/// The attribute only describes the default for designers and serializers; the
		/// parameterless constructor is what actually sets GSM.
		/// </summary>
		[System.ComponentModel.DefaultValue(CalvenexPhoneExt.GLOBALMODE.GSM)]
		public CalvenexPhoneExt.GLOBALMODE GlobalMode
		{
			get { return _globalmode; }
			set { _globalmode = value; }
		}

		public override string ToString()
		{
			return this.Name;
		}
	}

	class ServicePlanNameComparer : System.Collections.Generic.IComparer<ServicePlan>
	{
		#region IComparer Members

		public int Compare(ServicePlan a, ServicePlan b)
		{
			// Uses string.CompareTo, so the order is culture-sensitive and a null Name on the
			// first plan would throw.
			return a.Name.CompareTo(b.Name);
		}

		#endregion
	}

}
