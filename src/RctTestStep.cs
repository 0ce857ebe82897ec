/*
 * Decides whether the remote connectivity values in a sitemap XML file describe a VPN setup, an
 * Internet setup, both or neither, and sets the step's status and instructions to match. The
 * constructor seeds a dictionary with nine lower-cased symbol keys (scheme, address and port for
 * OCM, TA and RA), each mapped to an empty string. Execute overwrites those values from matching
 * settings in the file and then calls ValidateData to classify them, so any symbol missing from
 * the file still reads as empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;

namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification
{
	public class RctTestStep : TestSteps
	{
		/// <summary>
		/// True reads the sitemap from a fixed install folder; false reads it from
		/// ConfigurationInfo.SiteLocation.
		/// </summary>
		private bool r519OrAbove;

		/// <summary>
		/// Matched by prefix in ValidateData to decide whether the PSAMerge reset is run before or
		/// after the upgrade.
		/// </summary>
		private string currentRelease;

		/// <summary>
		/// Keys are stored and looked up in lower case, so symbol matching ignores case, and only
		/// these nine keys are ever kept.
		/// </summary>
		private Dictionary<string, string> validAttributesCollection = new Dictionary<string, string>();

		public RctTestStep(bool r519OrAbove, string currentRelease)
			: base("RCT Check")
		{
			this.r519OrAbove = r519OrAbove;
			this.currentRelease = currentRelease;
			validAttributesCollection.Add("__OCM_SCHEME__".ToLower(), string.Empty);
			validAttributesCollection.Add("__OCM_ADDRESS__".ToLower(), string.Empty);
			validAttributesCollection.Add("__OCM_PORT__".ToLower(), string.Empty);
			validAttributesCollection.Add("__TA_SCHEME__".ToLower(), string.Empty);
			validAttributesCollection.Add("__TA_ADDRESS__".ToLower(), string.Empty);
			validAttributesCollection.Add("__TA_PORT__".ToLower(), string.Empty);
			validAttributesCollection.Add("__RA_SCHEME__".ToLower(), string.Empty);
			validAttributesCollection.Add("__RA_ADDRESS__".ToLower(), string.Empty);
			validAttributesCollection.Add("__RA_PORT__".ToLower(), string.Empty);
		}

		public override void Execute()
		{
			string siteMapFileName = "sitemap.xml";
			string siteMapFolder = ((!r519OrAbove) ? ConfigurationInfo.SiteLocation : "C:\\Program Files (x86)\\zentevik\\psa\\4.2\\etc\\");
			if (File.Exists(Path.Combine(siteMapFolder, siteMapFileName)))
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(siteMapFolder + "\\" + siteMapFileName);
				// Only two levels are read: each child of the root counts as a section, and each
				// child of a section as a setting.
				foreach (XmlNode section in xmlDocument.DocumentElement.ChildNodes)
				{
					foreach (XmlNode setting in section)
					{
						// Non-element nodes such as text or comments have null Attributes, so they
						// are skipped.
						if (setting.Attributes == null)
						{
							continue;
						}
						XmlAttribute xmlAttribute = setting.Attributes["symbol"];
						if (xmlAttribute != null)
						{
							string key = xmlAttribute.Value.ToLower();
							// Lower-casing and trimming let the "https" and "443" comparisons
							// below ignore case and surrounding whitespace.
							string value = setting.InnerText.ToLower().Trim();
							// Unknown symbols are ignored, and when a symbol appears more than
							// once the last one wins.
							if (validAttributesCollection.ContainsKey(key))
							{
								validAttributesCollection[key] = value;
							}
						}
					}
				}
				ValidateData();
			}
			else
			{
				Suggestions = "Couldn't locate SiteMap.xml, no checks performed";
				Workaround = "No work around required";
				Status = RunStatus.UnableToRun;
			}
		}

		private void ValidateData()
		{
			bool isVpnProfile = false;
			bool isInternetProfile = false;
			IPAddress address = null;
			Uri result = null;
			// VPN only: OCM and TA each have scheme https, an IP literal as the address and port
			// 443, and all three RA values are empty. For example, OCM and TA set to https, an
			// IPv4 address and 443, with no RA symbols in the file, match here.
			if (validAttributesCollection["__OCM_SCHEME__".ToLower()].Equals("https") && IPAddress.TryParse(validAttributesCollection["__OCM_ADDRESS__".ToLower()], out address) && validAttributesCollection["__OCM_PORT__".ToLower()].Equals("443") && validAttributesCollection["__TA_SCHEME__".ToLower()].Equals("https") && IPAddress.TryParse(validAttributesCollection["__TA_ADDRESS__".ToLower()], out address) && validAttributesCollection["__TA_PORT__".ToLower()].Equals("443") && validAttributesCollection["__RA_SCHEME__".ToLower()].Equals(string.Empty) && validAttributesCollection["__RA_ADDRESS__".ToLower()].Equals(string.Empty) && validAttributesCollection["__RA_PORT__".ToLower()].Equals(string.Empty))
			{
				isVpnProfile = true;
				isInternetProfile = false;
			}
			else if (!IPAddress.TryParse(validAttributesCollection["__OCM_ADDRESS__".ToLower()], out address) && Uri.TryCreate(validAttributesCollection["__OCM_SCHEME__".ToLower()] + "://" + validAttributesCollection["__OCM_ADDRESS__".ToLower()], UriKind.Absolute, out result) && result.Scheme == Uri.UriSchemeHttps && validAttributesCollection["__OCM_PORT__".ToLower()].Equals("443") && !IPAddress.TryParse(validAttributesCollection["__TA_ADDRESS__".ToLower()], out address) && Uri.TryCreate(validAttributesCollection["__TA_SCHEME__".ToLower()] + "://" + validAttributesCollection["__TA_ADDRESS__".ToLower()], UriKind.Absolute, out result) && result.Scheme == Uri.UriSchemeHttps && validAttributesCollection["__TA_PORT__".ToLower()].Equals("443") && !IPAddress.TryParse(validAttributesCollection["__RA_ADDRESS__".ToLower()], out address) && Uri.TryCreate(validAttributesCollection["__RA_SCHEME__".ToLower()] + "://" + validAttributesCollection["__RA_ADDRESS__".ToLower()], UriKind.Absolute, out result) && result.Scheme == Uri.UriSchemeHttps && validAttributesCollection["__RA_PORT__".ToLower()].Equals("443"))
			{
				// Reached when each of OCM, TA and RA has an address that is not an IP literal,
				// its scheme plus "://" plus that address forms an absolute https URI, and its
				// port is 443. An empty scheme or address cannot form an absolute URI and fails
				// the test.
				isInternetProfile = true;
				isVpnProfile = false;
			}
			else
			{
				// Both flags are set when OCM and TA pass the VPN test and RA is either a valid
				// https host on port 443 or has any non-empty value; an RA scheme set alone is
				// enough. Anything else counts as unconfigured.
				if (validAttributesCollection["__OCM_SCHEME__".ToLower()].Equals("https") && IPAddress.TryParse(validAttributesCollection["__OCM_ADDRESS__".ToLower()], out address) && validAttributesCollection["__OCM_PORT__".ToLower()].Equals("443") && validAttributesCollection["__TA_SCHEME__".ToLower()].Equals("https") && IPAddress.TryParse(validAttributesCollection["__TA_ADDRESS__".ToLower()], out address) && validAttributesCollection["__TA_PORT__".ToLower()].Equals("443") && ((Uri.TryCreate(validAttributesCollection["__RA_SCHEME__".ToLower()] + "://" + validAttributesCollection["__RA_ADDRESS__".ToLower()], UriKind.Absolute, out result) && result.Scheme == Uri.UriSchemeHttps && validAttributesCollection["__RA_PORT__".ToLower()].Equals("443")) || (!validAttributesCollection["__RA_SCHEME__".ToLower()].Equals(string.Empty) || !validAttributesCollection["__RA_ADDRESS__".ToLower()].Equals(string.Empty) || !validAttributesCollection["__RA_PORT__".ToLower()].Equals(string.Empty))))
				{
					isInternetProfile = true;
					isVpnProfile = true;
				}
				else
				{
					isInternetProfile = false;
					isVpnProfile = false;
				}
			}
			// Both profiles set means the combined state needs the PSAMerge reset, and neither set
			// means RCT is unconfigured.
			if (isVpnProfile && isInternetProfile)
			{
				// Only these release prefixes are told to run the reset before the upgrade; any
				// other currentRelease is told to run it afterwards.
				if (currentRelease.StartsWith("5.3.0") || currentRelease.StartsWith("3.2.530") || currentRelease.StartsWith("6.0.530") || currentRelease.StartsWith("5.3.0.3") || currentRelease.StartsWith("5.4") || currentRelease.StartsWith("5.3.1") || currentRelease.StartsWith("3.2.531") || currentRelease.StartsWith("6.0.531") || currentRelease.StartsWith("5.1.531"))
				{
					Suggestions = "Execute the workaround before upgrade \n\"1. Click on copy workaround button to copy below work around\" \n\"2. Click on windows Start->CMD then,\"\n\"3. Right click on mouse which will paste the workaround text\" \n\"4. Click on Enter on CMD prompt, which will execute command\"\n\"5. After executing the workaround re-run the check and test should pass";
				}
				else
				{
					Suggestions = "Execute the workaround after upgrade \n\"Note: That it is not possible to resolve this issue before the software upgrade\"\n\"1. Click on copy workaround button to copy below work around\" \n\"2. Click on windows Start->CMD then,\"\n\"3. Right click on mouse which will paste the workaround text\" \n\"4. Click on Enter on CMD prompt, which will execute command\"\n\"5. After executing the workaround re-run the check and test should pass";
				}
				Workaround = "Zentevik.SolriLix.Platform.Questra.PSAMerge_cs.exe reset";
				Status = RunStatus.NeedWorkaround;
			}
			else if (isVpnProfile && !isInternetProfile)
			{
				Suggestions = "No instructions are required, RCT settings enabled for VPN connectivity";
				Workaround = "No work around required";
				Status = RunStatus.Success;
			}
			else if (!isVpnProfile && isInternetProfile)
			{
				Suggestions = "No instructions are required, RCT settings enabled for Internet connectivity";
				Workaround = "No work around required";
				Status = RunStatus.Success;
			}
			else if (!isVpnProfile && !isInternetProfile)
			{
				// Neither profile matched, which includes a file holding none of the nine symbols,
				// so the step asks for RCT to be configured and the check run again.
				Suggestions = "RCT not configured, \n\"1.Start Service Application and configure remote connection\",\n\"2.Post configuration in service application, re-execute the checks again";
				Workaround = "No workaroud is required, configure RCT";
				Status = RunStatus.NeedWorkaround;
			}
		}
	}
}
