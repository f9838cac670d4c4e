/*
 * Reads two XML configuration files. ReadServerXML scans the root's App children for one fixed Id
 * and maps its child elements into an AppInformation. ReadBKBXML copies four child values of the
 * first App element into static GlobalConfig fields. Both load with no resolver and the DTD
 * ignored, and both log and swallow any exception.
 */
using BKB.Utility;
using MELLETRA.Profiles;
using System;
using System.Xml;

namespace MELLETRA.Utility
{
    class XmlHelper
    {

        /// <summary>
        /// Returns the entry whose Id attribute is "melletra-net4" after trimming, or null when the
        /// path is empty, no entry matches, or the read fails. Only the first matching entry is
        /// used.
        /// </summary>
        public static AppInformation ReadServerXML(string xmlUrl)
        {
            if (string.IsNullOrEmpty(xmlUrl)) return null;
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // Setting no resolver and ignoring the DTD means a DOCTYPE in the document is
                // skipped rather than processed or rejected.
                xmldoc.XmlResolver = null;
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore };
                using (XmlReader reader = XmlReader.Create(xmlUrl, settings))
                {
                    xmldoc.Load(reader);
                }
                // Only direct App children of the root element are checked, in document order.
                XmlNodeList ModuleNodeList = xmldoc.DocumentElement.SelectNodes("App");
                foreach (XmlNode node in ModuleNodeList)
                {
                    XmlElement element = node as XmlElement;
                    if (element != null)
                    {
                        string appId = element.GetAttribute("Id").Trim();
                        if ("melletra-net4" == appId)
                        {
                            // If any of the six child elements is missing, SelectSingleNode
                            // returns null and reading InnerText throws; the catch logs it and the
                            // method returns null.
                            return new AppInformation
                            {
                                Id = appId,
                                Url = element.SelectSingleNode("Url").InnerText.Trim(),
                                Version = element.SelectSingleNode("Version").InnerText.Trim(),
                                MD5 = element.SelectSingleNode("MD5").InnerText.Trim(),
                                UpUrl = element.SelectSingleNode("UpUrl").InnerText.Trim(),
                                UpMD5 = element.SelectSingleNode("UpMD5").InnerText.Trim(),
                                UpVersion = element.SelectSingleNode("UpVersion").InnerText.Trim()
                            };
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                NLogHelper.Error(ex.Message);
            }
            return null;
        }

        public static void ReadBKBXML(string xmlFilePath)
        {
            if (string.IsNullOrEmpty(xmlFilePath)) return;
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore };
                using (XmlReader reader = XmlReader.Create(xmlFilePath, settings))
                {
                    xmldoc.Load(reader);
                }
                // Only the first App child is read; if it is absent, nothing changes.
                XmlNode ModuleNode = xmldoc.DocumentElement.SelectSingleNode("App");
                XmlElement element = ModuleNode as XmlElement;
                if (element != null)
                {
                    // Fields are set in this order, so a missing element stops the sequence
                    // midway. With Host and Upgrade present but Version missing, RestApiHost and
                    // Upgrade are updated while Version and UpApp keep their old values.
                    GlobalConfig.RestApiHost = element.SelectSingleNode("Host").InnerText.Trim();
                    GlobalConfig.Upgrade = element.SelectSingleNode("Upgrade").InnerText.Trim();
                    GlobalConfig.Version = element.SelectSingleNode("Version").InnerText.Trim();
                    GlobalConfig.UpApp = element.SelectSingleNode("UpApp").InnerText.Trim();
                }
            }
            catch (Exception ex)
            {
                NLogHelper.Error(ex.Message);
            }
        }
    }
}
