/*
 * Holds the application's shared state in static fields: the user's configuration (AppConfig) and
 * the provider, plan and connection tree (ServiceProvidersFile). The configuration is read from
 * and written to an XML file under ConfigPath with XmlSerializer. The provider tree is built
 * either by ImportServiceProviders from the parsed ServiceProviders.xml beside the executable, or
 * by LoadServiceProviders from ServiceProviders2.xml. SaveServiceProviders writes the tree back to
 * ServiceProviders2.xml after moving any earlier copy aside. The Find methods search that tree, so
 * a load or import must run before them, and IsActiveConnection needs CurrentConfig to be loaded.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;

namespace CellularDataSetup {
	/// <summary>
	/// Persisted user settings; XmlSerializer handles the public read/write properties and the
	/// public Connections field, so a property added here is saved and loaded without further code.
	/// </summary>
	public class AppConfig {
        string _provider = null;
        public string Provider { get { return this._provider; } set { this._provider = value; } }

        string _plan = null;
        public string Plan { get { return this._plan; } set { this._plan = value; } }

        bool _setupcomplete = false;
        public bool SetupComplete { get { return this._setupcomplete; } set { this._setupcomplete = value; } }

        bool _activationcomplete = false;
        public bool ActivationComplete { get { return this._activationcomplete; } set { this._activationcomplete = value; } }

        bool _skipDisclaimer = false;
        public bool SkipDisclaimer { get { return this._skipDisclaimer; } set { this._skipDisclaimer = value; } }

        string _defaultConnection = null;
        public string DefaultConnection { get { return this._defaultConnection; } set { this._defaultConnection = value; } }

        bool _autoPickConnection = false;
        public bool AutoPickConnection { get { return this._autoPickConnection; } set { this._autoPickConnection = value; } }

        /// <summary>
        /// Stays null until the first AddConnection call, or until a loaded file supplies it.
        /// </summary>
        public List<string> Connections = null;
        /// <summary>
        /// Adds the name only if no exact, case-sensitive match is present, and returns false for a
        /// duplicate; the list is re-sorted after each add so it always stays in default string
        /// order.
        /// </summary>
        public bool AddConnection(string name) {
            if(this.Connections == null) {
                this.Connections = new List<string>();
            }
            foreach(string conn in this.Connections) {
                if(conn == name) { return false; }
            }
            this.Connections.Add(name);
            this.Connections.Sort();
            return true;
        }
    }// AppConfig

	public class ServiceProvidersFile {
		string _version = null;
		public string Version { get { return this._version; } set { this._version = value; } }
		public List<ServiceProvider> ServiceProvidersList = null;
	}

	public static class AppData {
        #region DllImports
		[DllImport("coredll", EntryPoint = "CreateDirectory", SetLastError = true)]
		static extern bool CreateDirectory(string lpFileName, IntPtr lpSecurityAttributes);
		/// <summary>
		/// Win32 error code reported when the directory is already there; CreateDirectory below
		/// treats it as success.
		/// </summary>
		const int ERROR_ALREADY_EXISTS = 183;
        #endregion DllImports

		public const string ConfigPath = "\\SystemPart\\CellStart";
		public const string ConfigFile = "\\SystemPart\\CellStart\\CellStartConfig.xml";

        /// <summary>
        /// Null until LoadAppConfig finds the file or another caller assigns it; IsActiveConnection
        /// and SplashForm use it without a null check.
        /// </summary>
        public static AppConfig CurrentConfig = null;
        public static ServiceProvidersFile theServiceProvidersFile = null;

        #region Load/Save AppConfig
        public static void LoadAppConfig() {
			// With no config file the current value is kept, which may still be null.
			if(File.Exists(ConfigFile)) {
                XmlSerializer SerializerObj = new XmlSerializer(typeof(AppConfig));
				// Load the Configuration File
				TextReader Reader = new StreamReader(ConfigFile);
				// The finally closes the reader even when the XML fails to deserialize; the
				// exception still propagates to the caller.
				try {
					CurrentConfig = (AppConfig)SerializerObj.Deserialize(Reader);
				} finally {
					Reader.Close();
				}
			}
		}

		public static void SaveAppConfig() {
			// The directory has to exist before StreamWriter can create the file; StreamWriter
			// replaces any earlier content.
			CreateDirectory(ConfigPath);
            XmlSerializer SerializerObj = new XmlSerializer(typeof(AppConfig));
			// Store the Configuration 
			TextWriter Writer = new StreamWriter(ConfigFile);
			try {
				SerializerObj.Serialize(Writer, CurrentConfig);
			} finally {
				Writer.Close();
			}
        }
        #endregion Load/Save AppConfig

        #region Import ServiceProviders.xml
        /// <summary>
        /// Rebuilds the whole tree: each parsed carrier entry becomes one ConnectionSetup, filed
        /// under a plan named provider-location inside a provider of the same name, with the
        /// provider and plan created the first time they are seen. Carriers are sorted with
        /// LocationComparer first, so plans and connections are added in that order, and providers
        /// are sorted by name at the end.
        /// </summary>
        public static void ImportServiceProviders() {
            string apppath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            CarrierFileParser parser = new CarrierFileParser(apppath + "\\ServiceProviders.xml");
            List<Carrier> carriers = parser.Parse();
            carriers.Sort(new LocationComparer());

            AppData.theServiceProvidersFile = new ServiceProvidersFile();
            AppData.theServiceProvidersFile.Version = parser.GetXmlFileVersion();
            AppData.theServiceProvidersFile.ServiceProvidersList = new List<ServiceProvider>();
            foreach(Carrier c in carriers) {
                ServiceProvider prov = null;
                foreach(ServiceProvider sp in AppData.theServiceProvidersFile.ServiceProvidersList) {
                    if(sp.Name == c.provider) {
                        prov = sp;
                        break;
                    }
                }
                if(prov == null) {
                    prov = new ServiceProvider();
                    prov.Name = c.provider;
                    // Verizon is the only provider given an activation type; below, it also gets
                    // CDMA plans, while every other provider gets GSM.
                    if (c.provider == "Verizon" ) {
                        prov.Activation = ServiceProvider.ActivationType.Verizon;
                    } else {
                        prov.Activation = ServiceProvider.ActivationType.None;
                    }
                    AppData.theServiceProvidersFile.ServiceProvidersList.Add(prov );
                }

                if(prov.Plans == null) {
                    prov.Plans = new List<ServicePlan>();
                }

                // Provider X and location Y give the plan name X-Y, so two carriers with the same
                // provider and location share one plan.
                string planname = c.provider + "-" + c.location;
                ServicePlan plan = null;
                foreach(ServicePlan p in prov.Plans) {
                    if(planname == p.Name) {
                        plan = p;
                        break;
                    }
                }
                if(plan == null) {
                    plan = new ServicePlan();
                    plan.Name = planname;
                    plan.Location = c.location;
                    if (c.provider == "Verizon" ) {
                        plan.GlobalMode = CalvenexPhoneExt.GLOBALMODE.CDMA;
                    } else {
                        plan.GlobalMode = CalvenexPhoneExt.GLOBALMODE.GSM;
                    }
                    prov.Plans.Add(plan);
                }

                // Names longer than 20 characters are cut to their first 20, so a 25-character
                // name keeps characters 0 to 19.
                string connname = (c.name.Length > 20) ? c.name.Substring(0, 20) : c.name;
                // Only a csp of exactly CM_PPPEntries yields a PPP connection; any other value,
                // null included, yields GPRS.
                ConnectionSetup cset = new ConnectionSetup(
                    connname,
                    c.apn,
                    c.user,
                    c.password,
                    c.domain,
                    c.phone,
                    (c.csp == "CM_PPPEntries") ? ConnectionSetup.ConnectionType.PPP : ConnectionSetup.ConnectionType.GPRS,
                    c.typical
                );
                if(plan.connections == null) { plan.connections = new List<ConnectionSetup>(); }
                // Connections are appended without a duplicate check.
                plan.connections.Add(cset);
            }

            AppData.theServiceProvidersFile.ServiceProvidersList.Sort(new ServiceProviderNameComparer());
        }

        /// <summary>
        /// Replaces the in-memory tree with the contents of the file SaveServiceProviders writes;
        /// re-sorting restores name order whatever order the file holds.
        /// </summary>
        public static void LoadServiceProviders() {
            XmlSerializer SerializerObj = new XmlSerializer(typeof(ServiceProvidersFile));
            // Load the service providers file
            string apppath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			TextReader Reader = new StreamReader(apppath + "\\ServiceProviders2.xml");
            try {
                AppData.theServiceProvidersFile = (ServiceProvidersFile)SerializerObj.Deserialize(Reader);
            } finally {
                Reader.Close();
            }
            AppData.theServiceProvidersFile.ServiceProvidersList.Sort(new ServiceProviderNameComparer());

        }

        public static void SaveServiceProviders() {
            string fname = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\ServiceProviders2.xml";
            // Before the save, the existing file is renamed to ServiceProviders2.N.xml using the
            // smallest unused N from 1. With .1 and .2 already present it becomes
            // ServiceProviders2.3.xml, so every earlier save is kept.
            if (File.Exists(fname)) {
                string fname2 = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\ServiceProviders2.";
                int n = 1;
                for(; File.Exists(fname2 + n.ToString() + ".xml"); n++) {}
                File.Move(fname, fname2 + n.ToString() + ".xml");
            }
            XmlSerializer SerializerObj = new XmlSerializer(AppData.theServiceProvidersFile.GetType());
            TextWriter Writer = new StreamWriter(fname);
            try {
                SerializerObj.Serialize(Writer, AppData.theServiceProvidersFile);
            } finally {
                Writer.Close();
            }
        }

        /// <summary>
        /// Linear search for the first provider whose name matches exactly; returns null when none
        /// matches, and expects theServiceProvidersFile itself to be set.
        /// </summary>
        public static ServiceProvider FindServiceProvider(string name) {
            ServiceProvider sp = null;
            if (AppData.theServiceProvidersFile.ServiceProvidersList != null) {
                foreach (ServiceProvider isp in AppData.theServiceProvidersFile.ServiceProvidersList) {
                    if (isp.Name == name) {
                        sp = isp;
                        break;
                    }
                }
            }
            return sp;
        }

        public static ServicePlan FindServicePlan(ServiceProvider provider, string planname) {
            ServicePlan sp = null;
            if (null != provider.Plans) {
                foreach (ServicePlan s in provider.Plans) {
                    if (s.Name == planname) {
                        sp = s;
                        break;
                    }
                }
            }
            return sp;
        }

        /// <summary>
        /// Returns null when either the provider or the plan is not found.
        /// </summary>
        public static ServicePlan FindServicePlan(string providername, string planname) {
            ServicePlan sp = null;
            ServiceProvider prov = AppData.FindServiceProvider(providername);
            if (prov != null) {
                sp = AppData.FindServicePlan(prov, planname);
            }
            return sp;
        }
        #endregion Import ServiceProviders.xml

        public static ConnectionSetup FindConnectionSetupByPlanAndName(ServicePlan splan, string cname) {
			ConnectionSetup settings = null;
			if(splan.connections != null) {
				foreach(ConnectionSetup cs in splan.connections) {
					if(cname == cs.Name) {
						settings = cs;
						break;
					}
				}
			}
			return settings;
		}

		/// <summary>
		/// Searches every plan of every provider in list order and returns the first connection
		/// with this name. The inner break only leaves the plan loop, so the outer check is needed
		/// to stop the provider loop as well.
		/// </summary>
		public static ConnectionSetup FindConnectionSetupByName(string cname) {
			ConnectionSetup settings = null;
			if(AppData.theServiceProvidersFile.ServiceProvidersList != null) {
				foreach(ServiceProvider prov in AppData.theServiceProvidersFile.ServiceProvidersList) {
					if(prov.Plans != null) {
						foreach(ServicePlan sp in prov.Plans) {
							settings = AppData.FindConnectionSetupByPlanAndName(sp, cname);
							if(settings != null) { break; }
						}
					}
					if(settings != null) { break; }
				}
			}
			return settings;
        }

        public static bool IsActiveConnection(string cname) {
            // With auto-pick on, every connection counts as active; otherwise only the connection
            // named as default does.
            if(AppData.CurrentConfig.AutoPickConnection) {
                return true;
            }
            if(AppData.CurrentConfig.DefaultConnection != null && AppData.CurrentConfig.DefaultConnection == cname) {
                return true;
            }
            return false;
        }

		#region Utility functions
		/// <summary>
		/// An already existing directory counts as success; any other failure throws an IOException
		/// carrying the Win32 error code.
		/// </summary>
		public static void CreateDirectory(string lpFileName) {
			if(!CreateDirectory(ConfigPath, IntPtr.Zero)) {
				int err = Marshal.GetLastWin32Error();
				if(err != ERROR_ALREADY_EXISTS) {
					throw new IOException("CreateDirectory failed: " + err + ".");
				}
			}
		}
		#endregion Utility functions
	}
} // namespace CellularDataSetup
