/*
 * Checks a slot information file, a SOAP-serialized Hashtable keyed by slot index, and produces
 * corrected SOAP text to paste back into the file when the target release calls for it. Execute
 * calls GetUpdatedSlotData. That method deserializes the file through IndexFileTestStep's
 * restricted binder, rewrites slot values that point at the default slot and, for target 5.3.1, a
 * translated default database name in slot 0, and re-serializes only when a change counts. An
 * empty result means Success, non-empty text becomes the Workaround with NeedWorkaround, and any
 * exception becomes UnableToRun.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Soap;
using System.Text;

namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification
{
    public class SlotInfoTestStep : TestSteps
    {
        private string slotFilePath = "";
        private string targetRelease = "";
        /// <summary>
        /// Reset at the start of every GetUpdatedSlotData call, and set only when the folder name
        /// in slot 0 is found among the translated names.
        /// </summary>
        private bool hasLanguageTranslationIssue;

        public SlotInfoTestStep(string slotInfoFilepath, string targetRelease)
            : base("SlotInformation Xml issue")
        {
            slotFilePath = slotInfoFilepath;
            this.targetRelease = targetRelease;
        }

        public override void Execute()
        {
            try
            {
                string slotInformationFile = slotFilePath;

                // An empty path skips the file entirely and reports NeedWorkaround with no text to
                // paste.
                if (!string.IsNullOrEmpty(slotInformationFile))
                {
                    string data = GetUpdatedSlotData(slotInformationFile);

                    if (string.IsNullOrEmpty(data))
                    {
                        Suggestions = "No workaround required.";
                        Status = RunStatus.Success;
                    }
                    else
                    {
                        Workaround = data;
                        string suggestionFormat = "1. Copy the text from the workaround. \n" +
                            "2. Open for editing the file {0}\n" +
                            "3. Replace contents of file with workaround text.\n" +
                            "4. Save the file";

                        Suggestions = string.Format(suggestionFormat, slotInformationFile);
                        Status = RunStatus.NeedWorkaround;
                    }
                }
                else
                {
                    Workaround = "No workaround";
                    Suggestions = "SlotInformation.xml is not available.";
                    Status = RunStatus.NeedWorkaround;
                }
            }
            catch (Exception ex)
            {
                Suggestions = TestHelper.GetExceptionWorkaroundMessage(ex);
                Status = RunStatus.UnableToRun;
            }
        }

        private string GetUpdatedSlotData(string slotXmlFile)
        {
            string contentToWrite = string.Empty;
            Hashtable slotInformation = null;
            bool hasChanged = false;
            this.hasLanguageTranslationIssue = false;
            try
            {
                string xmlContent = null;
                // The reader honours a byte-order mark when one is present; the text is then
                // re-encoded as UTF-8 bytes so that the formatter reads it from memory.
                using (StreamReader sr = new StreamReader(slotXmlFile, System.Text.Encoding.UTF8, true))
                {
                    xmlContent = sr.ReadToEnd();
                    sr.Close();
                }

                byte[] encodedBuffer = Encoding.UTF8.GetBytes(xmlContent);
                using (MemoryStream ms = new MemoryStream(encodedBuffer))
                {
                    SoapFormatter sf = new SoapFormatter();
                    sf.Binder = new IndexFileTestStep.VersionUpdaterDeserializationBinder();
                    slotInformation = (Hashtable)sf.Deserialize(ms);
                }

                // The keys are expected to be the boxed ints 0 to Count-1; a missing key yields
                // null, ToString throws, and Execute reports UnableToRun.
                for (int i = 0; i < slotInformation.Count; i++)
                {
                    string value = slotInformation[i].ToString().Trim();
                    //If xml points to 'database\<label>\...' then replace it with '...'.
                    if (value.EndsWith(@"\" + ConfigurationInfo.DefaultSlotName) ||
                       value.StartsWith(ConfigurationInfo.DefaultSlotName + "_") ||
                       value.Contains(@"\" + ConfigurationInfo.DefaultSlotName + "_"))
                    {
                        // Example: "Hospital\..._2" contains "\..._" and becomes "...". The value
                        // is rewritten for any target, but only target 5.3.0 marks the table as
                        // changed; for 5.3.1 the rewrite reaches the output only when the
                        // translation fix also fires.
                        slotInformation[i] = ConfigurationInfo.DefaultSlotName;
                        if (this.targetRelease == "5.3.0")
                        {
                            hasChanged = true;
                        }
                    }
                }

                if (this.targetRelease == "5.3.1")
                {
                    //Check for the scenario where the Default Database name is translated file explorer language.

                    System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
                    names.Add("Standarddatabase");
                    names.Add("Standarddatenbank");
                    names.Add("Προκαθορ. βάση δεδομένων");
                    names.Add("Base de datos predeterminada");
                    names.Add("Base de données par défaut");
                    names.Add("Database predefinito");
                    names.Add("初期設定ﾃﾞｰﾀﾍﾞｰｽ");
                    names.Add("Standard database");
                    names.Add("Standaard database");
                    names.Add("База данных по умолчанию");
                    names.Add("Standarddatabas");
                    names.Add("默认数据库");

                    string locationPath = slotInformation[0].ToString();

                    if (!locationPath.Contains("Default Database"))
                    {
                        // Worked example: "D:\db\Standarddatenbank_Slot1" gives startPoint 6 and
                        // "_Slot" at 23, so the length is 17 and folderName is
                        // "Standarddatenbank", and the path becomes "D:\db\Default
                        // Database_Slot1". Without "_Slot" the name runs to the end of the path.
                        // If "_Slot" occurs only before the last backslash, the length is negative
                        // and Substring throws.
                        int startPoint = locationPath.LastIndexOf("\\") + 1;
                        int length = locationPath.IndexOf("_Slot");
                        int endPoint = length != -1 ? length - startPoint : locationPath.Length - startPoint;
                        string folderName = locationPath.Substring(startPoint, endPoint);
                        if (names.Contains(folderName))
                        {
                            // Replace swaps every occurrence of folderName in the path, not only
                            // the one in the last segment.
                            locationPath = locationPath.Replace(folderName, "Default Database");
                            this.hasLanguageTranslationIssue = true;
                        }

                        slotInformation[0] = locationPath;
                    }
                }

                if (hasChanged || this.hasLanguageTranslationIssue)
                {
                    using (MemoryStream ms1 = new MemoryStream())
                    {
                        SoapFormatter sf = new SoapFormatter();
                        // The memory stream is rewound before reading so that the reader returns
                        // the whole SOAP document as text.
                        sf.Serialize(ms1, slotInformation);
                        ms1.Position = 0;
                        using (StreamReader reader = new StreamReader(ms1))
                        {
                            contentToWrite = reader.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return contentToWrite;
        }
    }
}
