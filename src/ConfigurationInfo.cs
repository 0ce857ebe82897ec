/*
 * Fixed file system locations and names shared by the upgrade checks: registry and database paths
 * on the site drive, export paths relative to a configuration folder per release group, and the
 * slot, hospital and other-folder names that TestHelper and the test steps compare against.
 */
namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification
{
    /// <summary>
    /// Configuration Information
    /// </summary>
    class ConfigurationInfo
    {
        public const string RegistryFile = @"G:\site\p_evmm_setupregistry.xml";
        public const string SiteLocation = @"G:\site";
        public const string R51DatabaseLocation = @"G:\site\ecdatabase\scanprotocols.pdb";
        public const string R4DatabaseLocation = @"G:\site\ecdatabase\ppdb.dat";

        /// <summary>
        /// The four export formats are relative paths, and the date-time letters are literal text
        /// in the constant; nothing in this class fills them in.
        /// </summary>
        public const string R53AndLaterExportLocationFormat = @"configuration\scanprotocols_backup_DDMMYYYYHHMMSS.ecdb";
        public const string R52ExportLocationFormat = @"configuration\scanprotocols.pdb_backup_DDMMYYYYHHMMSS.ecdb";
        public const string R51ExportLocationFormat = @"configuration\site\ecdatabase\scanprotocols.pdb";
        public const string R4AndEarlierExportLocationFormat = @"configuration\site\ecdatabase\ppdb.dat";
        public const string VeridentFilePath = @"C:\nmr\systemcheck\application_software.verident";

        public const string HospitalDirectoryName = "Hospital";

        public const int MaxFilePathLength = 260;
        public static string exportLocation = string.Empty;
        public const string SlotInformationFileName = "SlotInformation.xml";
        /// <summary>
        /// Default Slot Name
        /// </summary>
        public const string DefaultSlotName = "...";

        /// <summary>
        /// TestHelper.GetViewSpecificLabel replaces the hospital-directory-plus-this-value prefix
        /// of a label with OtherFolderName.
        /// </summary>
        public const string OtherFolderGuid = "{B1860723-4F8F-476e-8075-D42C65706693}";

        public const string OtherFolderName = "Other";

        /// <summary>
        /// USWU folder path for R5.1.9.3 and R5.1.10 versions
        /// </summary>
        public const string UswuPath = @"I:\uswu\before\config\MR_CONFIG";
    }
}
