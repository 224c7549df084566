/*
 * Reads an XML file of service providers into a list of Carrier objects, one per plan element.
 * Parse streams the file with XmlTextReader, checks that the root is serviceproviders and records
 * its optional version. It then tracks the enclosing location and provider names as elements open
 * and close. ParsePlan reads each plan's attributes, checks them with ValidateAttribute and
 * combines them with the current location and provider. GetXmlFileVersion reports the version only
 * after Parse has read it.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace CellularDataSetup {

	class CarrierFileParser {
		/// <summary>
		/// Path given to the constructor; the file isn't opened until Parse.
		/// </summary>
		private string xmlFileName = null;
		/// <summary>
		/// Stays "unknown" unless the root element carries a version attribute.
		/// </summary>
		private string xmlFileVer = null;

		public CarrierFileParser(string filename) {
			xmlFileName = filename;
			xmlFileVer = "unknown";
		}

		/// <summary>
		/// Scans the element's attributes for name in any letter case and leaves the reader on that
		/// attribute; an element without one aborts the whole parse with an XmlException.
		/// </summary>
		private string ParseLocation(XmlTextReader xmlReader) {

			// looking for 'name' attribute
			while (xmlReader.MoveToNextAttribute()) {
				if (xmlReader.Name.Equals("name", StringComparison.OrdinalIgnoreCase)) {
					return xmlReader.Value;
				}
			}

			throw new XmlException("Expecting 'name' attribute in element: location");
		}

		/// <summary>
		/// Same rule as ParseLocation, for provider elements.
		/// </summary>
		private string ParseProvider(XmlTextReader xmlReader) {

			// looking for 'name' attribute
			while (xmlReader.MoveToNextAttribute()) {
				if (xmlReader.Name.Equals("name", StringComparison.OrdinalIgnoreCase)) {
					return xmlReader.Value;
				}
			}

			throw new XmlException("Expecting 'name' attribute in element: provider");
		}

		/// <summary>
		/// Rejects a value containing any of these eight characters, so "a/b" throws; null passes,
		/// and so does an empty string.
		/// </summary>
		private void ValidateAttribute(string attr) {
			char[] cInvalidChars = { '"', '<', '>', '\\', '/', '*', '?', '|' };
			if (attr != null) {
				if (attr.IndexOfAny(cInvalidChars) != -1) {
					throw new XmlException("Attributes cannot contain any of the following characters: \" < > \\ / * ? |");
				}
			}
		}

		private Carrier ParsePlan(XmlTextReader xmlReader, string location, string provider) {

			System.Diagnostics.Debug.WriteLine(String.Format("Plan: {0} {1} ", location, provider));

			string plan = null;
			string alias = null;
			string apn = null;
			string username = null;
			string password = null;
			string domain = null;
			string phone = null;
			// Value kept when the plan has no csp attribute.
			string csp = "CM_GPRSEntries";
			// False unless a typical attribute is present and equals yes in any letter case.
			bool typical = false;

			// looking for 'name' attribute
			while (xmlReader.MoveToNextAttribute()) {

				// Attributes other than these are ignored, and typical is the only listed one not
				// passed to ValidateAttribute.
				if (xmlReader.Name.Equals("name", StringComparison.OrdinalIgnoreCase)) {
					plan = xmlReader.Value;
					ValidateAttribute(plan);
				} else if (xmlReader.Name.Equals("apn", StringComparison.OrdinalIgnoreCase)) {
					apn = xmlReader.Value;
					ValidateAttribute(apn);
				} else if (xmlReader.Name.Equals("username", StringComparison.OrdinalIgnoreCase)) {
					username = xmlReader.Value;
					ValidateAttribute(username);
				} else if (xmlReader.Name.Equals("password", StringComparison.OrdinalIgnoreCase)) {
					password = xmlReader.Value;
					ValidateAttribute(password);
				} else if (xmlReader.Name.Equals("domain", StringComparison.OrdinalIgnoreCase)) {
					domain = xmlReader.Value;
					ValidateAttribute(domain);
				} else if (xmlReader.Name.Equals("phone", StringComparison.OrdinalIgnoreCase)) {
					phone = xmlReader.Value;
					ValidateAttribute(phone);
				} else if (xmlReader.Name.Equals("typical", StringComparison.OrdinalIgnoreCase)) {
					typical = xmlReader.Value.Equals("yes", StringComparison.OrdinalIgnoreCase);
				} else if (xmlReader.Name.Equals("csp", StringComparison.OrdinalIgnoreCase)) {
					csp = xmlReader.Value;
					ValidateAttribute(csp);
				}

			}


			// String concatenation treats null as empty: provider "P", plan "Basic" and location
			// "US" give "P-Basic-US", and a plan with no name attribute gives "P--US".
			alias = provider + '-' + plan + '-' + location;

			return new Carrier(alias, location, provider, plan, apn, username, password, domain, phone, typical, csp);

		}

		public List<Carrier> Parse() {

			System.Diagnostics.Debug.WriteLine("Begin parsing XML");

			// create a list to hold the result
			List<Carrier> carrierList = new List<Carrier>();

			// open per-provider XML file
			XmlTextReader xmlReader = new XmlTextReader(xmlFileName);
			try {
				// A null resolver means external DTDs and entities aren't fetched.
				// WhitespaceHandling.None skips whitespace-only nodes, so the loop sees only
				// markup and content. MoveToContent then skips the declaration and comments to
				// reach the root.
				xmlReader.XmlResolver = null;
				xmlReader.WhitespaceHandling = WhitespaceHandling.None;

				// move to the top-level element
				if (xmlReader.MoveToContent() != XmlNodeType.Element) {
					throw new XmlException("Unexpected XML content.");
				}

				// make sure it is a services provider info xml
				if (!xmlReader.Name.Equals("serviceproviders", StringComparison.OrdinalIgnoreCase)) {
					throw new XmlException(String.Format("Unexpected top-level XML element: {0}.", xmlReader.Name));
				}

				// parse file version if it is there
				while (xmlReader.MoveToNextAttribute()) {
					// The version attribute is optional. The loop stops at the first match and
					// leaves the reader on a root attribute, from which the next Read moves on.
					if (xmlReader.Name.Equals("version", StringComparison.OrdinalIgnoreCase)) {
						xmlFileVer = xmlReader.Value;
						break;
					}
				}


				// A plan uses whichever location and provider names are current, so either is null
				// for a plan not nested inside that element.
				string curLocation = null;
				string curProvider = null;
				Carrier curCarrier = null;

				while (!xmlReader.EOF) {

					// Read returns false at the end of input.
					if (!xmlReader.Read()) {
						// if the end of the file is here, close it
						break;
					}

					switch (xmlReader.NodeType) {
						case XmlNodeType.Element:

							// and look for a carrier element
							if (xmlReader.Name.Equals("location", StringComparison.OrdinalIgnoreCase)) {
								// These helpers move the reader onto the element's attributes, and
								// the next Read continues from there.
								curLocation = ParseLocation(xmlReader);
							} else if (xmlReader.Name.Equals("provider", StringComparison.OrdinalIgnoreCase)) {
								curProvider = ParseProvider(xmlReader);
							} else if (xmlReader.Name.Equals("plan", StringComparison.OrdinalIgnoreCase)) {
								curCarrier = ParsePlan(xmlReader, curLocation, curProvider);
								carrierList.Add(curCarrier);
							}

							break;
						// A self-closing element such as <location name="x"/> produces no
						// EndElement, so its name stays current for later plans until another
						// element of that kind replaces it.
						case XmlNodeType.EndElement:
							// reset location and provider at element end
							if (xmlReader.Name.Equals("location", StringComparison.OrdinalIgnoreCase)) {
								curLocation = null;
							} else if (xmlReader.Name.Equals("provider", StringComparison.OrdinalIgnoreCase)) {
								curProvider = null;
							} else if (xmlReader.Name.Equals("plan", StringComparison.OrdinalIgnoreCase)) {
								curCarrier = null;
							}

							break;
					}

				} // while more input from XML file

				xmlReader.Close();
			} catch (Exception e) {
				// Closed on both paths; the catch rethrows whatever reading or validation raised,
				// so the caller gets the exception and no partial list.
				xmlReader.Close();
				throw e;
			}

			return carrierList;
		}

		/// <summary>
		/// Returns "unknown" before Parse runs or when the root has no version attribute.
		/// </summary>
		public string GetXmlFileVersion() {
			return xmlFileVer;
		}

	}
}
