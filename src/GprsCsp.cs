/*
 * Reads and rewrites the device's GPRS and PPP connection entries by building provisioning XML and
 * handing it to ConfigurationManager.ProcessConfiguration. Query code parses the returned
 * documents into Carrier lists or into the shared static CMConnections and CMAutoPick cache. Write
 * code sets each entry's Enabled parm so the chosen entries become active. The connection methods
 * first change AppData.CurrentConfig, save it, and then call UpdateConfigManager, which rebuilds
 * the managed entries, refreshes the cache and toggles the unmanaged ones. Names are cut to 20
 * characters wherever they are compared with device entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Microsoft.WindowsMobile.Configuration;

namespace CellularDataSetup {
  internal class GprsCsp {

    private const string XML_GPRS_QUERY = @"
<wap-provisioningdoc>
  <characteristic-query type=""CM_GPRSEntries""/>
</wap-provisioningdoc>
";
    
    private const string XML_PPP_QUERY = @"
<wap-provisioningdoc>
  <characteristic-query type=""CM_PPPEntries""/>
</wap-provisioningdoc>
";

    /// <summary>
    /// Private constructor, so the class is used only through its static members.
    /// </summary>
    private GprsCsp() { }

    /// <summary>
    /// Parses the text and submits it in one step. For a characteristic-query document, the
    /// returned document holds the queried characteristics. Malformed text makes LoadXml throw
    /// XmlException before anything is submitted.
    /// </summary>
    public static XmlDocument ProcessXml(string xml) {
      XmlDocument doc = new XmlDocument();
      doc.LoadXml(xml);
      return ConfigurationManager.ProcessConfiguration(doc, true);
    }

	/// <summary>
	/// "&amp;" is replaced first so the ampersands added by the later replacements are not escaped
	/// again; for example "A&amp;B&lt;" becomes "A&amp;amp;B&amp;lt;". A null value is returned
	/// unchanged.
	/// </summary>
	private static string EscapeXmlChars(string s) {
		if (s != null) {
			s = s.Replace("&", "&amp;");
			s = s.Replace("\"", "&quot;");
			s = s.Replace("'", "&apos;");
			s = s.Replace("<", "&lt;");
			s = s.Replace(">", "&gt;");
		}
		return s;
	}

	/// <summary>
	/// Reads both entry lists from the device first, then rewrites every entry so that only those
	/// matching defName stay enabled.
	/// </summary>
	public static void SetDefaultCarrier(string defName) {
		// Now set the default carrier in GPRS and PPP to defName
		List<Carrier> gprsCarriers = QueryConnectionCsp("CM_GPRSEntries");
		List<Carrier> pppCarriers = QueryConnectionCsp("CM_PPPEntries");
		SetDefaultCarrier(defName, gprsCarriers, pppCarriers);
	}

	/// <summary>
	/// Returns without change if auto-pick is already on or there is no connection list. Otherwise
	/// it clears the fixed default, saves the config and pushes it to the device.
	/// </summary>
	public static void SetAutopickConnection() {
		if (AppData.CurrentConfig.AutoPickConnection) {
			return;
		}
		if (AppData.CurrentConfig.Connections == null) {
			return;
		}
		AppData.CurrentConfig.AutoPickConnection = true;
		AppData.CurrentConfig.DefaultConnection = null;
		AppData.SaveAppConfig();
		UpdateConfigManager();
	}

	/// <summary>
	/// Returns early when defName is already the default, even if auto-pick is on. Otherwise it
	/// turns auto-pick off, saves the config and pushes it to the device.
	/// </summary>
	public static void SetDefaultConnection(string defName) {
		if (AppData.CurrentConfig.DefaultConnection == defName) {
			return;
		}
		if (AppData.CurrentConfig.Connections == null) {
			return;
		}
		AppData.CurrentConfig.AutoPickConnection = false;
		AppData.CurrentConfig.DefaultConnection = defName;
		AppData.SaveAppConfig();
		UpdateConfigManager();
	}

    /// <summary>
    /// Each queried entry gets an explicit Enabled value, so every non-matching entry is switched
    /// off in the same document. Names are escaped because they are concatenated into attribute
    /// text. Matching uses the 20-character prefix, so a 27-character defName such as "Carrier ABC
    /// Internet Access" is compared as "Carrier ABC Internet".
    /// </summary>
    private static void SetDefaultCarrier(string defName, List<Carrier> gprsCarriers, List<Carrier> pppCarriers) {
		// Truncate carrier name to 20 chars.
        string truncName = (defName.Length > 20 ? defName.Substring(0, 20) : defName);
    	string escapedName = EscapeXmlChars(truncName);

        StringBuilder xmlBuilder = new StringBuilder(1024);
        xmlBuilder.Append("<wap-provisioningdoc>").Append(@"<characteristic type=""CM_GPRSEntries"">");
        
            foreach (Carrier gprs in gprsCarriers) {
    			string gprsName = (gprs.name.Length > 20 ? gprs.name.Substring(0, 20) : gprs.name);
    			string escapedGprsName = EscapeXmlChars(gprsName);
				
				// The same escaping is applied to both sides, so equal escaped names mean equal
				// truncated names.
				string e = escapedGprsName.Equals(escapedName) ? "1" : "0";
                 
                xmlBuilder.Append(@"<characteristic type=""").Append(escapedGprsName).Append(@""">")
                    .Append(@"<parm name=""Enabled"" value=""").Append(e).Append(@""" />")                    
                    .Append(@"</characteristic>");
            }

        xmlBuilder.Append("</characteristic>");

        xmlBuilder.Append(@"<characteristic type=""CM_PPPEntries"">");
    
            foreach (Carrier ppp in pppCarriers) {
				
				string pppName = (ppp.name.Length > 20 ? ppp.name.Substring(0, 20) : ppp.name);
    			string escapedPppName = EscapeXmlChars(pppName);
				
				string e = escapedPppName.Equals(escapedName) ? "1" : "0";
                
                xmlBuilder.Append(@"<characteristic type=""").Append(escapedPppName).Append(@""">")
                    .Append(@"<parm name=""Enabled"" value=""").Append(e).Append(@""" />")
                    .Append(@"</characteristic>");
            }
        xmlBuilder.Append("</characteristic>");

        xmlBuilder.Append("</wap-provisioningdoc>");
        ProcessXml(xmlBuilder.ToString());
    }

    /// <summary>
    /// Snapshot of one device entry: its name as the device reports it, the CSP it was listed
    /// under, and whether its Enabled parm is "1".
    /// </summary>
    public struct CMConnectionItem {
      public string Name;
      public ConnectionSetup.ConnectionType ctype;
      public bool Enabled;
      public CMConnectionItem(string name, ConnectionSetup.ConnectionType tp, bool enabled) {
        this.Name = name;
        this.ctype = tp;
        this.Enabled = enabled;
      }
    }

    /// <summary>
    /// Shared cache filled by UpdateCMConnectionList. It is cleared and refilled, not replaced, so
    /// references to the list see the refreshed contents.
    /// </summary>
    public static List<CMConnectionItem> CMConnections;
    /// <summary>
    /// True only when the cache holds at least one entry and every entry in it is enabled.
    /// </summary>
    public static bool CMAutoPick;

    /// <summary>
    /// Queries both CSPs in one document and walks each listed entry. An entry with no Enabled parm
    /// counts as disabled, which also makes CMAutoPick false.
    /// </summary>
    public static void UpdateCMConnectionList() {
      const string XML_CM_GPRS_PPP_QUERY = @"<wap-provisioningdoc><characteristic-query type=""CM_GPRSEntries""/><characteristic-query type=""CM_PPPEntries""/></wap-provisioningdoc>";
      XmlDocument first = ProcessXml(XML_CM_GPRS_PPP_QUERY);
      if (CMConnections != null) {
        CMConnections.Clear();
      } else {
        CMConnections = new List<CMConnectionItem>();
      }
      bool autoPick = true;
      foreach (XmlElement element in first.DocumentElement) {
        if (element.Name == "characteristic") {
          if (element.GetAttribute("type") == "CM_GPRSEntries" || element.GetAttribute("type") == "CM_PPPEntries") {
            ConnectionSetup.ConnectionType tp = (element.GetAttribute("type") == "CM_GPRSEntries") ? ConnectionSetup.ConnectionType.GPRS : ConnectionSetup.ConnectionType.PPP;
            foreach (XmlElement conn in element.ChildNodes) {
              string name = conn.GetAttribute("type");
              bool enabled = false;
              foreach (XmlElement parm in conn.ChildNodes) {
                if (parm.Name == "parm" && parm.GetAttribute("name") == "Enabled") {
                  enabled = (parm.GetAttribute("value") == "1");
                  break;
                }
              }
              CMConnections.Add(new CMConnectionItem(name, tp, enabled));
              if (enabled == false) {
                autoPick = false;
              }
            }
          }
        }
      }
      // An empty list would otherwise leave autoPick true with nothing enabled.
      if (CMConnections.Count == 0) {
        autoPick = false;
      }
      CMAutoPick = autoPick;
    }

    /// <summary>
    /// Returns without change when there is no connection list. Each managed connection whose setup
    /// is found is written in full: Phone for PPP, APN under DevSpecificCellular for GPRS, DestId,
    /// Enabled from IsActiveConnection, and optional credentials. Unmanaged device entries are then
    /// switched on or off, and everything goes to the device in one document.
    /// </summary>
    public static void UpdateConfigManager() {
      if (AppData.CurrentConfig.Connections == null) {
        return;
      }
      XmlDocument xl = new XmlDocument();
      xl.LoadXml("<wap-provisioningdoc />");

      XmlElement gprsElement = null;
      XmlElement pppElement = null;
      XmlElement connTop;
      XmlElement parm;
      bool hasActive = false;
      // The device keeps names cut to 20 characters, so its entries are matched by those.
      List<string> managedNames = new List<string>();
      // A truncated name is recorded even when no setup is found for it. That entry is therefore
      // still treated as managed and left out of the unmanaged handling below.
      foreach (string connname in AppData.CurrentConfig.Connections) {
        string tname = (connname.Length > 20 ? connname.Substring(0, 20) : connname);
        managedNames.Add(tname);
        ConnectionSetup cs = AppData.FindConnectionSetupByName(connname);
        if (cs == null) { continue; }
        connTop = xl.CreateElement("characteristic");
        connTop.SetAttribute("type", tname);
        if (cs.Type == ConnectionSetup.ConnectionType.PPP) {
          if (pppElement == null) {
            pppElement = xl.CreateElement("characteristic");
            pppElement.SetAttribute("type", "CM_PPPEntries");
          }
          parm = xl.CreateElement("parm");
          parm.SetAttribute("name", "Phone");
          parm.SetAttribute("value", cs.Phone);
          connTop.AppendChild(parm);
          pppElement.AppendChild(connTop);
        } else {
          if (gprsElement == null) {
            gprsElement = xl.CreateElement("characteristic");
            gprsElement.SetAttribute("type", "CM_GPRSEntries");
          }
          if (cs.APN != null) {
            XmlElement devspec = xl.CreateElement("characteristic");
            devspec.SetAttribute("type", "DevSpecificCellular");
            parm = xl.CreateElement("parm");
            parm.SetAttribute("name", "GPRSInfoValid");
            parm.SetAttribute("value", "1");
            devspec.AppendChild(parm);

            parm = xl.CreateElement("parm");
            parm.SetAttribute("name", "GPRSInfoAccessPointName");
            parm.SetAttribute("value", cs.APN);
            devspec.AppendChild(parm);
            connTop.AppendChild(devspec);
          }
          gprsElement.AppendChild(connTop);
        }
        parm = xl.CreateElement("parm");
        parm.SetAttribute("name", "DestId");
        parm.SetAttribute("value", "{436EF144-B4FB-4863-A041-8F905A62C572}");
        connTop.AppendChild(parm);
        parm = xl.CreateElement("parm");
        parm.SetAttribute("name", "Enabled");
        bool isActive = AppData.IsActiveConnection(connname);
        parm.SetAttribute("value", (isActive ? "1" : "0"));
        hasActive |= isActive;
        connTop.AppendChild(parm);
        if (cs.User != null) {
          parm = xl.CreateElement("parm");
          parm.SetAttribute("name", "UserName");
          parm.SetAttribute("value", cs.User);
          connTop.AppendChild(parm);
        }
        if (cs.Password != null) {
          parm = xl.CreateElement("parm");
          parm.SetAttribute("name", "Password");
          parm.SetAttribute("value", cs.Password);
          connTop.AppendChild(parm);
        }
        // A null or empty password sets RequirePw to 0. A non-null empty password is still written
        // as a Password parm above.
        if (cs.Password == null || "" == cs.Password) {
          parm = xl.CreateElement("parm");
          parm.SetAttribute("name", "RequirePw");
          parm.SetAttribute("value", "0");
          connTop.AppendChild(parm);
        }
        if (cs.Domain != null) {
          parm = xl.CreateElement("parm");
          parm.SetAttribute("name", "Domain");
          parm.SetAttribute("value", cs.Domain);
          connTop.AppendChild(parm);
        }
      }
      // Reads the device state before xl is applied, so the cache reflects the entries as they
      // were before this write.
      UpdateCMConnectionList();
      {
        // A null Name marks that no fallback has been chosen. Device names come from GetAttribute,
        // which yields a string rather than null, so with an active managed connection no item
        // matches autoItem below.
        CMConnectionItem autoItem = new CMConnectionItem(null, ConnectionSetup.ConnectionType.PPP, false);
        // The fallback is the first enabled unmanaged entry, or otherwise the first unmanaged
        // entry. For example, with unmanaged entries [A disabled, B enabled], A is taken first,
        // then B replaces it and the loop stops.
        if (hasActive == false) {
          foreach (CMConnectionItem item in CMConnections) {
            if (managedNames.Contains(item.Name) == false) {
              if (autoItem.Name == null) {
                autoItem = item;
              }
              if (item.Enabled) {
                autoItem = item;
                break;
              }
            }
          }
        }
        foreach (CMConnectionItem item in CMConnections) {
          if (managedNames.Contains(item.Name) == false) {
            bool doIt = false;
            // In auto-pick mode, or for the fallback entry, the entry should end enabled, so it is
            // written only if it is currently disabled. Every other unmanaged entry should end
            // disabled, so it is written only if it is currently enabled. Only entries that change
            // appear in the document.
            if (AppData.CurrentConfig.AutoPickConnection || (item.Name == autoItem.Name)) {
              doIt = (item.Enabled == false);
            } else {
              doIt = item.Enabled;
            }
            if (doIt) {
              connTop = xl.CreateElement("characteristic");
              connTop.SetAttribute("type", item.Name);
              if (item.ctype == ConnectionSetup.ConnectionType.PPP) {
                if (pppElement == null) {
                  pppElement = xl.CreateElement("characteristic");
                  pppElement.SetAttribute("type", "CM_PPPEntries");
                }
                pppElement.AppendChild(connTop);
              } else {
                if (gprsElement == null) {
                  gprsElement = xl.CreateElement("characteristic");
                  gprsElement.SetAttribute("type", "CM_GPRSEntries");
                }
                gprsElement.AppendChild(connTop);
              }
              parm = xl.CreateElement("parm");
              parm.SetAttribute("name", "Enabled");
              parm.SetAttribute("value", (item.Enabled == false ? "1" : "0"));
              connTop.AppendChild(parm);
            }
          }
        }
        // A CSP wrapper is attached only if something was added to it. With nothing to change, an
        // empty provisioning document is still processed.
        if (gprsElement != null) {
          xl.DocumentElement.AppendChild(gprsElement);
        }
        if (pppElement != null) {
          xl.DocumentElement.AppendChild(pppElement);
        }
        ConfigurationManager.ProcessConfiguration(xl, true);
      }
    }

    /// <summary>
    /// Returns if the config's AddConnection reports false. The new connection becomes the fixed
    /// default when auto-pick is off, or when it is the only connection after adding, which also
    /// turns auto-pick off.
    /// </summary>
    public static void AddConnection(ConnectionSetup connection) {
      if (AppData.CurrentConfig.AddConnection(connection.Name) == false) {
        return;
      }
      if (AppData.CurrentConfig.AutoPickConnection == false ||
        AppData.CurrentConfig.Connections.Count == 1) {
        AppData.CurrentConfig.AutoPickConnection = false;
        AppData.CurrentConfig.DefaultConnection = connection.Name;
      }
      AppData.SaveAppConfig();
      UpdateConfigManager();
    }
    
    public static void RemoveConnection(ConnectionSetup connection) {
      if (AppData.CurrentConfig == null) {
        return;
      }
      if (AppData.CurrentConfig.Connections == null) {
        return;
      }
      // Refreshes the cache from the device before deciding whether auto-pick can still apply.
      UpdateCMConnectionList();
      bool doUpdateConfigMan = false;
      AppData.CurrentConfig.Connections.Remove(connection.Name);
      string tname = (connection.Name.Length > 20 ? connection.Name.Substring(0, 20) : connection.Name);
      foreach (CMConnectionItem item in CMConnections) {
        if (tname == item.Name) {
          // Removing during the foreach works only because of the break that follows. Another
          // MoveNext on the changed list would throw.
          CMConnections.Remove(item);
          break;
        }
      }
      // The cache also counts unmanaged entries, and with at most one entry left auto-pick is not
      // considered in effect.
      if (CMConnections.Count <= 1) {
        CMAutoPick = false;
      }

      // Auto-pick falls back to a fixed default when at most one managed connection is left and
      // the device is not in auto-pick. For example, after removing Y from [X, Y], X becomes the
      // default.
      if (AppData.CurrentConfig.AutoPickConnection) {
        if (AppData.CurrentConfig.Connections.Count <= 1 && CMAutoPick == false) {
          AppData.CurrentConfig.AutoPickConnection = false;
          if (AppData.CurrentConfig.Connections.Count == 1) {
            AppData.CurrentConfig.DefaultConnection = AppData.CurrentConfig.Connections[0];
          }
          doUpdateConfigMan = true;
        }
      } else {
        if (AppData.CurrentConfig.Connections.Count == 0) {
          if (AppData.CurrentConfig.DefaultConnection != null) {
            AppData.CurrentConfig.DefaultConnection = null;
            doUpdateConfigMan = true;
          }
        } else {
          // If the removed connection was the default, the first remaining connection takes its
          // place.
          if (AppData.CurrentConfig.DefaultConnection != null) {
            if (AppData.CurrentConfig.DefaultConnection == connection.Name) {
              AppData.CurrentConfig.DefaultConnection = AppData.CurrentConfig.Connections[0];
              doUpdateConfigMan = true;
            }
          }
        }
      }

      // Deletes the device entry with a nocharacteristic element under its CSP. The full rebuild
      // runs only if the default or mode changed above.
      AppData.SaveAppConfig();
      XmlDocument xl = new XmlDocument();
      xl.LoadXml("<wap-provisioningdoc />");
      XmlNode root = xl.DocumentElement;
      XmlElement nametop = xl.CreateElement("characteristic");
      XmlElement name = xl.CreateElement("nocharacteristic");
      if (connection.Type == ConnectionSetup.ConnectionType.PPP) {
        nametop.SetAttribute("type", "CM_PPPEntries");
      } else {
        nametop.SetAttribute("type", "CM_GPRSEntries");
      }
      name.SetAttribute("type", tname);
      nametop.AppendChild(name);
      root.AppendChild(nametop);
      ConfigurationManager.ProcessConfiguration(xl, true);
      if (doUpdateConfigMan) {
        UpdateConfigManager();
      }
    }

    /// <summary>
    /// Deletes the carrier's entry. Any csp other than CM_PPPEntries is treated as GPRS. If the
    /// removed carrier was typical, both lists are read again without it, sorted with NameComparer,
    /// and the first name becomes the enabled one. With no entries left, nothing more is done.
    /// </summary>
    public static void RemoveCarrier(Carrier carrier) {
      string truncName = (carrier.name.Length > 20 ? carrier.name.Substring(0, 20) : carrier.name);
      XmlDocument removeDoc = new XmlDocument();
      removeDoc.LoadXml("<wap-provisioningdoc />");
      XmlNode root = removeDoc.DocumentElement;
      XmlElement parentElm = removeDoc.CreateElement("characteristic");
      XmlElement charElm = removeDoc.CreateElement("nocharacteristic");
      if (carrier.csp == "CM_PPPEntries") {
        parentElm.SetAttribute("type", "CM_PPPEntries");
      } else {
        parentElm.SetAttribute("type", "CM_GPRSEntries");
      }
      charElm.SetAttribute("type", truncName);
      parentElm.AppendChild(charElm);
      root.AppendChild(parentElm);
      ConfigurationManager.ProcessConfiguration(removeDoc, true);
      if (carrier.typical) {
        // need another carrier to become the typical one
        List<Carrier> gprsCarriers = QueryConnectionCsp("CM_GPRSEntries");
        List<Carrier> pppCarriers = QueryConnectionCsp("CM_PPPEntries");
        List<Carrier> all = new List<Carrier>(gprsCarriers);
        all.AddRange(pppCarriers);
        all.Sort(new NameComparer());
        if (all.Count > 0) {
          Carrier newdefault = all[0];
          SetDefaultCarrier(newdefault.name, gprsCarriers, pppCarriers);
        }
      }
    }

		/// <summary>
		/// Query either CM_GPRSEntries or CM_PPPEntries
		/// </summary>
		public static List<Carrier> QueryConnectionCsp(string csp) {
			// Starts as true and is cleared by any entry whose Enabled value is not "1".
			List<Carrier> carriers = new List<Carrier>();
			bool everybodyTypical = true;
			string query = "<wap-provisioningdoc><characteristic-query type=\"" + csp + "\"/></wap-provisioningdoc>";
			XmlDocument doc = ProcessXml(query);
			XmlNode root = doc.DocumentElement;
			if (root != null) {
				// Picks the characteristic whose type equals csp from the query result. If there
				// is no root or no such node, an empty list is returned.
				XmlNode top = root.SelectSingleNode("characteristic[attribute::type = '" + csp + "']");
				if (top != null) {
					XmlNodeList all = top.SelectNodes("characteristic");
					foreach (XmlNode ch in all) {
						XmlNode attr;
						string name = null;
						string apn = null;
						string user = null;
						string pass = null;
						string domain = null;
						string phone = null;
						bool typical = false;
						attr = ch.SelectSingleNode("attribute::type");
						if (attr != null) {
							name = attr.Value;
						}
						attr = ch.SelectSingleNode("parm[attribute::name = 'UserName']/@value");
						if (attr != null) {
							user = attr.Value;
						}
						attr = ch.SelectSingleNode("parm[attribute::name = 'Password']/@value");
						if (attr != null) {
							pass = attr.Value;
						}
						attr = ch.SelectSingleNode("parm[attribute::name = 'Domain']/@value");
						if (attr != null) {
							domain = attr.Value;
						}
						attr = ch.SelectSingleNode("parm[attribute::name = 'Phone']/@value");
						if (attr != null) {
							phone = attr.Value;
						}
						// An entry is typical only when its Enabled value is exactly "1". A
						// missing parm leaves it false.
						attr = ch.SelectSingleNode("parm[attribute::name = 'Enabled']/@value");
						if (attr != null) {
							typical = attr.Value.Equals("1");
						}
						// The APN is nested one level deeper, inside the DevSpecificCellular
						// characteristic.
						attr = ch.SelectSingleNode("characteristic[attribute::type = 'DevSpecificCellular']");
						if (attr != null) {
							attr = attr.SelectSingleNode("parm[attribute::name = 'GPRSInfoAccessPointName']/@value");
							if (attr != null) {
								apn = attr.Value;
							}
						}

						everybodyTypical &= typical;
						carriers.Add(new Carrier(name, null, null, name, apn, user, pass, domain, phone, typical, csp));
					}
				}
			}
			// When more than one entry exists and all are enabled, none counts as typical. For
			// example, three entries all with Enabled "1" all end with typical false, while a
			// single enabled entry stays typical.
			if (carriers.Count > 1) {
				if (everybodyTypical) {
					foreach (Carrier typical in carriers) {
						typical.typical = false;
					}
				}
			}
			return carriers;
		}
		
  }



}
