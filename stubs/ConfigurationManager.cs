// Stand-in for the handheld's configuration manager (Microsoft.WindowsMobile.Configuration),
// for the CM_GPRSEntries and CM_PPPEntries sections only. It keeps the entries in
// ConfigManagerStore.xml beside its assembly, in place of the handheld's registry; deleting that
// file is a cold boot.
using System.IO;
using System.Xml;

namespace Microsoft.WindowsMobile.Configuration {
	public static class ConfigurationManager {
		static string StorePath {
			get { return Path.Combine(Path.GetDirectoryName(typeof(ConfigurationManager).Assembly.Location), "ConfigManagerStore.xml"); }
		}

		/// <summary>
		/// Answers each top-level characteristic-query with the stored section, merges each
		/// characteristic into the store and deletes each nocharacteristic from it.
		/// </summary>
		public static XmlDocument ProcessConfiguration(XmlDocument configDoc, bool returnDoc) {
			XmlDocument store = new XmlDocument();
			if (File.Exists(StorePath)) {
				store.Load(StorePath);
			} else {
				store.LoadXml("<store />");
			}
			XmlDocument result = new XmlDocument();
			result.LoadXml("<wap-provisioningdoc />");
			foreach (XmlNode node in configDoc.DocumentElement.ChildNodes) {
				XmlElement element = node as XmlElement;
				if (element == null) { continue; }
				if (element.Name == "characteristic-query") {
					XmlElement section = FindCharacteristic(store.DocumentElement, element.GetAttribute("type"));
					XmlElement answer = result.CreateElement("characteristic");
					answer.SetAttribute("type", element.GetAttribute("type"));
					if (section != null) {
						foreach (XmlNode entry in section.ChildNodes) {
							answer.AppendChild(result.ImportNode(entry, true));
						}
					}
					result.DocumentElement.AppendChild(answer);
				} else {
					Merge(store.DocumentElement, element);
					result.DocumentElement.AppendChild(result.ImportNode(element, true));
				}
			}
			store.Save(StorePath);
			return result;
		}

		static XmlElement FindCharacteristic(XmlElement parent, string type) {
			foreach (XmlNode node in parent.ChildNodes) {
				XmlElement child = node as XmlElement;
				if (child != null && child.Name == "characteristic" && child.GetAttribute("type") == type) {
					return child;
				}
			}
			return null;
		}

		/// <summary>
		/// Applies one element of a provisioning document under target: a parm replaces the parm
		/// of the same name, a characteristic creates or merges into the one of the same type, a
		/// nocharacteristic deletes it.
		/// </summary>
		static void Merge(XmlElement target, XmlElement element) {
			XmlDocument doc = target.OwnerDocument;
			if (element.Name == "parm") {
				foreach (XmlNode node in target.ChildNodes) {
					XmlElement parm = node as XmlElement;
					if (parm != null && parm.Name == "parm" && parm.GetAttribute("name") == element.GetAttribute("name")) {
						target.RemoveChild(parm);
						break;
					}
				}
				target.AppendChild(doc.ImportNode(element, true));
			} else if (element.Name == "nocharacteristic") {
				XmlElement old = FindCharacteristic(target, element.GetAttribute("type"));
				if (old != null) { target.RemoveChild(old); }
			} else if (element.Name == "characteristic") {
				XmlElement own = FindCharacteristic(target, element.GetAttribute("type"));
				if (own == null) {
					own = doc.CreateElement("characteristic");
					own.SetAttribute("type", element.GetAttribute("type"));
					target.AppendChild(own);
				}
				foreach (XmlNode node in element.ChildNodes) {
					if (node is XmlElement) { Merge(own, (XmlElement)node); }
				}
			}
		}
	}
}
