/*
 * Finds every *.index file under a database folder, loads each one as a SOAP-serialized ArrayList
 * of IndexEntry items, and reports a file as corrupt when it cannot be loaded or when two entries
 * share a name after lower-casing and decoding. Execute calls CheckIndexFile for each file, and
 * CheckIndexFile deserializes through VersionUpdaterDeserializationBinder and decodes names with
 * the '$' escape table that the InvalidCharacters setter builds in the constructor. The outcome
 * goes to the inherited Suggestions, Workaround and Status properties: Success, NeedWorkaround
 * with the file list, or UnableToRun when the search itself throws.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Soap;
using System.Collections;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification
{
    public class IndexFileTestStep : TestSteps
    {
        /// <summary>
        /// Maps escape codes to characters, for example "$47" to "/" and "$36" to "$", and is
        /// filled only by the InvalidCharacters setter.
        /// </summary>
        Hashtable decodedCharacters;
        private const char EscapeCharacter = '$';
        private string databasePath = "";

        public IndexFileTestStep(string dbPath)
            : base("Examcards Index file")
        {
            databasePath = dbPath;
            decodedCharacters = new Hashtable();
            // Assigning the setter fills the decode table with one "$" + ASCII-code key per
            // character, plus one for '$' itself; the table is empty until this runs.
            InvalidCharacters = new char[] { '/', '\\', ':', '*', '?', '\"', '<', '>', '|', '.' };
        }

        public override void Execute()
        {
            try
            {
                // The search is recursive, and a missing or unreadable databasePath throws here
                // and lands in the catch, giving UnableToRun instead of a per-file result.
                string[] files = Directory.GetFiles(databasePath, "*.index", SearchOption.AllDirectories);
                string filesWithError = string.Empty;
                string filesWithIssue = string.Empty;

                foreach (string f in files)
                {
                    IndexFileErrorCode errorCode = CheckIndexFile(f);

                    // Load failures and duplicate names go into the same list, each path on its
                    // own line, so the workaround text does not tell the two apart.
                    if (errorCode == IndexFileErrorCode.LoadFailed)
                    {
                        filesWithIssue = filesWithIssue + "\n" + f;
                    }
                    else if (errorCode == IndexFileErrorCode.DuplicateEntry)
                    {
                        filesWithIssue = filesWithIssue + "\n" + f;
                    }
                }

                if (string.IsNullOrEmpty(filesWithError) && string.IsNullOrEmpty(filesWithIssue))
                {
                    Suggestions = "No workaround required.";
                    Status = RunStatus.Success;
                }
                else
                {
                    string suggestion = "The files mentioned in the below workaround are corrupted and need to be deleted.\nWhen index files are deleted, there will be no loss of examcards.The effect of doing this will change the order of the examcards in the folders.";

                    string issueFound = "Delete the following corrupted index files: \n";

                    if (filesWithIssue.Trim().Length > 0)
                    {
                        issueFound += filesWithIssue;
                    }

                    Suggestions = suggestion;
                    Workaround = issueFound;
                    Status = RunStatus.NeedWorkaround;
                }
            }
            catch (Exception ex)
            {
                Suggestions = TestHelper.GetExceptionWorkaroundMessage(ex);
                Status = RunStatus.UnableToRun;
            }
        }

        public string Decode(string str)
        {
            // Worked example: in "a$47b$36c" the loop replaces "$47" with "/", and the final "$36"
            // step gives "a/b$c". Each key is looked for in the original str, while the
            // replacements build up in returnValue.
            string returnValue = str;
            string escapedEscape = EscapeCharacter + ((int)EscapeCharacter).ToString();
            foreach (string key in decodedCharacters.Keys)
            {
                if (key != escapedEscape && str.IndexOf(key) != -1)
                    returnValue = returnValue.Replace(key, (string)decodedCharacters[key]);
            }
            // '$' itself is decoded last, so that the digits after an escaped '$' are never read as
            // another code.
            return returnValue.Replace(escapedEscape, EscapeCharacter.ToString());
        }

        public char[] InvalidCharacters
        {
            set
            {
                // The array is one slot longer than the input so that '$' is always added and an
                // escaped '$' can decode. ASCIIEncoding turns each of these ASCII characters into
                // exactly one byte, so byte i is the code of char i; for '/' that code is 47,
                // giving the key "$47".
                char[] invalidValues = new char[value.Length + 1];
                value.CopyTo(invalidValues, 0);
                invalidValues[invalidValues.Length - 1] = EscapeCharacter;
                ASCIIEncoding ascii = new ASCIIEncoding();
                byte[] decoderValue = ascii.GetBytes(invalidValues);
                for (int i = 0; i < invalidValues.Length; i++)
                {
                    string c = invalidValues[i].ToString();
                    string a = decoderValue[i].ToString();
                    decodedCharacters[EscapeCharacter + a] = c;
                }
            }
        }

        private IndexFileErrorCode CheckIndexFile(string indexFile)
        {
            FileStream indexStream = null;
            IndexFileErrorCode returnCode = IndexFileErrorCode.None;
            ArrayList indexList = new ArrayList();

            try
            {
                SoapFormatter soapFormat = null;
                indexStream = File.OpenRead(indexFile);

                soapFormat = new SoapFormatter();
                soapFormat.AssemblyFormat = FormatterAssemblyStyle.Simple;
                soapFormat.Binder = new VersionUpdaterDeserializationBinder();
                indexStream.Position = 0;

                // Any exception from opening, deserializing, the ArrayList cast, the IndexEntry
                // cast in the loop or a null entry name is caught below and reported as LoadFailed
                // instead of being thrown.
                indexList = ((ArrayList)soapFormat.Deserialize(indexStream));

                List<string> indexEntries = new List<string>();
                bool duplicateEntryFound = false;
                foreach (IndexEntry entry in indexList)
                {
                    // Names are lower-cased before decoding, so "Brain" and "brain" count as
                    // duplicates, and the scan stops at the first repeat.
                    string encodedName = Decode(entry.Name.ToLower());
                    if (indexEntries.Contains(encodedName))
                    {
                        duplicateEntryFound = true;
                        break;
                    }
                    indexEntries.Add(encodedName);
                }

                if (duplicateEntryFound)
                {
                    returnCode = IndexFileErrorCode.DuplicateEntry;
                }
            }
            catch
            {
                returnCode = IndexFileErrorCode.LoadFailed;
            }
            finally
            {
                if (indexStream != null)
                {
                    indexStream.Close();
                    indexStream = null;
                }
            }
            return returnCode;
        }

        /// <summary>
        /// Limits which types SoapFormatter may create. Any type name containing "indexentry", in
        /// any case and from any assembly, maps to the nested IndexEntry; otherwise only
        /// core-library types that IsAllowedType accepts are returned, and anything else raises
        /// SerializationException. SlotInfoTestStep reuses this binder for its Hashtable.
        /// </summary>
        public class VersionUpdaterDeserializationBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type returnType = null;
                if (typeName.ToLower().Contains("indexentry"))
                {
                    returnType = typeof(IndexFileTestStep.IndexEntry);
                    return returnType;
                }

                Assembly coreAssembly = typeof(object).Assembly;
                // The assembly name is parsed so that its version and culture parts are ignored
                // and only its simple name is compared with the core library's.
                if (string.Equals(new AssemblyName(assemblyName).Name, coreAssembly.GetName().Name, StringComparison.OrdinalIgnoreCase))
                {
                    returnType = coreAssembly.GetType(typeName, false);
                }

                if (returnType == null || !IsAllowedType(returnType))
                {
                    throw new SerializationException("Unexpected type in serialized data: " + typeName);
                }
                return returnType;
            }

            private static bool IsAllowedType(Type type)
            {
                // Array types are unwrapped to their innermost element type, so string[][] is
                // judged as string.
                while (type.IsArray)
                {
                    type = type.GetElementType();
                }
                return type.IsPrimitive || type == typeof(string) || type == typeof(object) ||
                    type == typeof(Hashtable) || type == typeof(ArrayList);
            }
        }

        /// <summary>
        /// Default serialization matches members by field name, so renaming the fields name or type
        /// changes which serialized members fill them.
        /// </summary>
        [Serializable()]
        public struct IndexEntry
        {
            string name;
            string type;

            public IndexEntry(string name, string type)
            {
                this.name = name;
                this.type = type;
            }

            public string Name
            {
                get
                {
                    return name;
                }
            }

            public string Type
            {
                get
                {
                    return type;
                }
                set
                {
                    type = value;
                }
            }

            public Boolean Equals(IndexEntry entry)
            {
                return entry.name == name && entry.type == type;
            }

            //Overridden to get the content stored in the structure
            public override bool Equals(object obj)
            {
                bool isEqual = false;

                if (obj != null && this.GetType() == obj.GetType())
                {
                    IndexEntry entry = (IndexEntry)obj;
                    isEqual = this.Equals(entry);
                }

                return isEqual;
            }

            /// <summary>
            /// Hashes on name only, which stays consistent with Equals because equal entries have
            /// equal names; a null name throws NullReferenceException here.
            /// </summary>
            public override int GetHashCode()
            {
                return name.GetHashCode();
            }

            //Overriden to have a content comparison operator for our structure
            public static bool operator ==(IndexEntry c1, IndexEntry c2)
            {
                return c1.Equals(c2);
            }

            //Overriden to have a content comparison operator for our structure
            public static bool operator !=(IndexEntry c1, IndexEntry c2)
            {
                return !c1.Equals(c2);
            }
        } //IndexEntry

        /// <summary>
        /// None is also the value CheckIndexFile starts from, so a file that loads without repeated
        /// names reports None.
        /// </summary>
        enum IndexFileErrorCode
        {
            None,
            LoadFailed,
            DuplicateEntry
        }
    }
}
