/*
 * Finds scan-protocol examcards and folders stored in SQL Server databases on the local SQLEXPRESS
 * instance, and converts between physical-name paths and label paths. Check queries run against
 * the default database "scanprotocols.pdb" and then against every database whose label in
 * ps_Server's scan_protocol_databases starts with "Slot". Each check query returns relPos and
 * phyName columns, which GetExamcards joins into a backslash path. GetEntityDetails then walks
 * that path one segment at a time through the folder and examcard label lookups to build a label
 * path. Every lookup opens and closes the command's connection itself, so a connection passed in
 * must be closed when the call starts, because SqlConnection.Open throws on an open connection.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Soap;

namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification
{
    public class DBChecker
    {
        /// <summary>
        /// The {0} placeholder takes the database name, and SSPI means the queries run under the
        /// Windows account of the process.
        /// </summary>
        static string connectionString = @"Data Source = .\SQLEXPRESS;Initial Catalog = {0};Integrated Security=SSPI";
        /// <summary>
        /// This is one shared connection to the default database, used by the instance lookups and
        /// by GetDataFromAllDb. Each use opens it and closes it again in a finally block.
        /// </summary>
        static SqlConnection defaultDbConnection = new SqlConnection(String.Format(connectionString, "scanprotocols.pdb"));

        /// <summary>
        /// The first segment is the root. It is used as the lookup position but never written to
        /// the result. Each later segment is resolved by its physical name under the parent path
        /// built so far. Example: "root\A\B" with isExamcard true, where A has the label "X" and B
        /// has the label "Y", gives "X\Y.ExamCard".
        /// </summary>
        public static string GetEntityLabelPathFromRelativePath(string relativePath, bool isExamcard, SqlConnection connection)
        {
            string[] labels = relativePath.Split('\\');
            string parentPath = labels[0];
            string labelPath = "";
            string currLabel = "";
            for (int index = 1; index < labels.Length; index++)
            {
                // Every segment but the last is a folder. When isExamcard is false, the last
                // segment is looked up as a folder too.
                if (index < labels.Length - 1 || !isExamcard)
                    currLabel = GetLabelForFolder(parentPath, labels[index], connection);
                else
                {
                    currLabel = GetLabelForExamcard(parentPath, labels[index], connection);
                    if (!string.IsNullOrEmpty(currLabel))
                        currLabel += ".ExamCard";
                }
                // A segment with no label ends the walk, so the caller gets the label path
                // resolved so far rather than an error.
                if (String.IsNullOrEmpty(currLabel))
                    break;
                labelPath = labelPath + "\\" + currLabel;
                // The parent path grows by the physical name, not the label, because stored
                // relative positions are matched against physical names.
                parentPath = parentPath + "\\" + labels[index];
            }
            // This drops the separator added before the first label. If the first lookup fails,
            // the result is empty.
            return labelPath.TrimStart('\\');
        }

        /// <summary>
        /// This is the reverse of the walk above, and it works only against the default database.
        /// The output always starts with "scanprotocols.pdb" in place of the first label segment,
        /// and the last segment is always looked up as an examcard.
        /// </summary>
        public string GetExamcardRelativePathFromLabelPath(string labelPath)
        {
            string[] labels = labelPath.Split('\\');
            string parentPath = labels[0];
            string relativePath = "scanprotocols.pdb";
            string currLabel = "";

            for (int index = 1; index < labels.Length; index++)
            {
                if (index < labels.Length - 1)
                    currLabel = GetPhyNameForFolder(parentPath, labels[index]);
                else
                    currLabel = GetPhyNameForExamcard(parentPath, labels[index]);
                if (String.IsNullOrEmpty(currLabel))
                    break;

                relativePath = relativePath + "\\" + currLabel;
                // The physical name is appended to the parent path so that the next lookup matches
                // the stored relative position.
                parentPath = parentPath + "\\" + currLabel;
            }
            return relativePath;
        }

        /// <summary>
        /// This is the inverse of GetLabelForExamcard. It finds the physical name of an examcard
        /// from its label under a given position, using the shared default connection.
        /// </summary>
        private string GetPhyNameForExamcard(string parentPath, string label)
        {
            // When several rows share a position and label, as in the duplicates reported below,
            // "top 1" without ORDER BY returns whichever matching row SQL Server returns first.
            string query = @"select top 1 examcard_phy_name from ectable where 
                             examcard_relative_position=@relative_position and examcard_label=@examcard_label";
            var cmd = new SqlCommand(query, defaultDbConnection);
            
            cmd.Parameters.Add(new SqlParameter("relative_position", parentPath));
            cmd.Parameters.Add(new SqlParameter("examcard_label", label));
            object phyNameObj = ExecuteScalar(query, cmd);

            // An empty string, rather than null, is what makes the path walkers stop at this
            // segment.
            if (phyNameObj != null)
                return phyNameObj.ToString();
            return "";
        }

        /// <summary>
        /// This does the same lookup for folders in scan_protocol_folder, again on the default
        /// connection.
        /// </summary>
        private string GetPhyNameForFolder(string parentPath, string label)
        {
            string query = @"select top 1 folder_Phy_name from scan_protocol_folder 
                            where folder_relative_position=@relative_position and folder_label=@folder_label";
            var cmd = new SqlCommand(query, defaultDbConnection);
            cmd.Parameters.Add(new SqlParameter("relative_position", parentPath));
            cmd.Parameters.Add(new SqlParameter("folder_label", label));
            object phyNameObj = ExecuteScalar(query, cmd);

            if (phyNameObj != null)
                return phyNameObj.ToString();
            return "";
        }

        /// <summary>
        /// The connection is a parameter here so that the label walk can run against slot databases
        /// as well as the default one.
        /// </summary>
        public static string GetLabelForExamcard(string parentPath, string phyName, SqlConnection connection)
        {
            string query = @"select top 1 examcard_label from ectable 
                            where examcard_relative_position=@relative_position and examcard_phy_name=@physical_name";
            var cmd = new SqlCommand(query, connection);
            cmd.Parameters.Add(new SqlParameter("relative_position", parentPath));
            cmd.Parameters.Add(new SqlParameter("physical_name", phyName));
            object returnObj = ExecuteScalar(query, cmd);

            if (returnObj != null)
                return returnObj.ToString();
            return "";
        }

        public static string GetLabelForFolder(string parentPath, string phyName, SqlConnection connection)
        {
            string query = @"select top 1 folder_label from scan_protocol_folder 
                            where folder_relative_position=@relative_position and folder_phy_name=@physical_name";
            var cmd = new SqlCommand(query, connection);
            cmd.Parameters.Add(new SqlParameter("relative_position", parentPath));
            cmd.Parameters.Add(new SqlParameter("physical_name", phyName));
            object returnObj = ExecuteScalar(query, cmd);

            if (returnObj != null)
                return returnObj.ToString();
            return "";
        }

        /// <summary>
        /// This returns only examcards with view protection 0. The relPos and phyName aliases are
        /// the column names that GetExamcards reads.
        /// </summary>
        public static List<EntityData> GetAllUserExamcardsInDb()
        {
            string query = @"select examcard_relative_position as relPos, examcard_phy_name as phyName 
                            from ectable where examcard_view_protection = 0";
            return GetDataFromAllDb(query, true);
        }

        /// <summary>
        /// Each returned label is later used as-is as the Initial Catalog of a slot connection.
        /// Labels that do not start with "Slot" are skipped.
        /// </summary>
        public static List<string> GetSlotsInPsServer()
        {
            var connection = new SqlConnection(String.Format(connectionString, "ps_Server"));
            connection.Open();
            try
            {
                string query = "select scan_db_label from scan_protocol_databases";
                SqlCommand selectCommand = new SqlCommand(query, connection);
                SqlDataReader reader = selectCommand.ExecuteReader();
                var slotNames = new List<string>();
                string val;
                while (reader.Read())
                {
                    val = reader[0].ToString();
                    if (val.StartsWith("Slot"))
                        slotNames.Add(val);
                }
                reader.Close();
                return slotNames;
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// In SQL Server, LEN ignores trailing spaces and DATALENGTH counts bytes, so for a
        /// two-bytes-per-character column the two values differ only when the name has trailing
        /// spaces. Example: "Knee  " gives LEN 4 and DATALENGTH/2 of 6, so the row matches.
        /// </summary>
        public static List<EntityData> GetTrailingSpaceExamcardsInDb()
        {
            string query = @"select examcard_relative_position as relPos, examcard_phy_name as phyName 
                            from ectable where len(examcard_phy_name) <> datalength(examcard_phy_name)/2 and examcard_view_protection = 0";
            return GetDataFromAllDb(query, true);
        }

        /// <summary>
        /// This is the folder version of the trailing-space check, limited to rows with
        /// folder_protection 0.
        /// </summary>
        public static List<EntityData> GetTrailingSpaceFoldersInDb()
        {
            string query = @"select folder_relative_position as relPos, folder_phy_name as phyName 
                            from scan_protocol_folder where len(folder_phy_name) <> datalength(folder_phy_name)/2 and folder_protection = 0";
            return GetDataFromAllDb(query, false);
        }

        /// <summary>
        /// The derived table t2 finds each (position, label) pair that occurs more than once. The
        /// join then returns every row of each such group, ordered so that the duplicates sit next
        /// to each other. This examcard query has no protection filter.
        /// </summary>
        public static List<EntityData> GetDuplicateExamcardsInDb()
        {
            string query = @"select ectable.examcard_id, ectable.examcard_relative_position as relPos, ectable.examcard_label, 
                             examcard_phy_name as phyName 
                             from ectable join (select examcard_relative_position, examcard_label 
                             from ectable group by examcard_relative_position, examcard_label having count(*) > 1) t2 
                             on ectable.examcard_relative_position = t2.examCard_relative_position 
                             and ectable.examcard_label = t2.examcard_label 
                             order by relPos, examcard_label";
            return GetDataFromAllDb(query, true);
        }

        /// <summary>
        /// folder_protection = 0 is applied both inside the grouping and in the outer WHERE.
        /// Protected folders therefore neither count toward a duplicate nor appear in the result.
        /// </summary>
        public static List<EntityData> GetDuplicateFoldersInDb()
        {
            string query = @"select scan_protocol_folder.folder_id, scan_protocol_folder.folder_relative_position  as relPos, 
                            scan_protocol_folder.folder_label, folder_phy_name as phyName from scan_protocol_folder join
                            (select folder_relative_position, folder_label from scan_protocol_folder where folder_protection = 0 
                            group by folder_relative_position, folder_label having count(*) > 1) t2 on
                            scan_protocol_folder.folder_relative_position = t2.folder_relative_position 
                            and scan_protocol_folder.folder_label = t2.folder_label
                            where folder_protection = 0 order by relPos, folder_label";
            return GetDataFromAllDb(query, false);
        }

        /// <summary>
        /// The default database comes first, then each slot database in the order ps_Server returns
        /// them. DbName on each entry records where it came from, and isExamcard only decides how
        /// the last path segment is resolved.
        /// </summary>
        static List<EntityData> GetDataFromAllDb(string query, bool isExamcard)
        {
           var data = new List<EntityData>();
           data.AddRange(GetEntityDetails(query, isExamcard, defaultDbConnection, "scanprotocols.pdb"));
           foreach (var slotName in GetSlotsInPsServer())
           {
                var slotDbConnection = new SqlConnection(String.Format(connectionString, slotName));
                data.AddRange(GetEntityDetails(query, isExamcard, slotDbConnection, slotName));
                slotDbConnection.Close();
           }
           return data;
       }

        /// <summary>
        /// Rows are read and the connection is closed first. Only then does the label walk run on
        /// that same connection, because each scalar lookup reopens it.
        /// </summary>
        static List<EntityData> GetEntityDetails(string query, bool isExamcard, SqlConnection connection, string dbName)
        {
            var examcards = GetExamcards(query, connection);

            foreach (var examcard in examcards)
            {
                examcard.LabelPathInDb = GetEntityLabelPathFromRelativePath(examcard.RelativePathInDb, isExamcard , connection);
                examcard.DbName = dbName;
            }

            connection.Close();
            return examcards;
        }
        
        /// <summary>
        /// This method is also used for folder queries. It needs the relPos and phyName columns in
        /// the query's result.
        /// </summary>
        static List<EntityData> GetExamcards(string query, SqlConnection connection)
        {
            SqlCommand selectCommand = new SqlCommand(query, connection);
            var examcards = new List<EntityData>();
            connection.Open();
            try
            {
                SqlDataReader reader = selectCommand.ExecuteReader();
                while (reader.Read())
                {
                    var examcard = new EntityData();
                    // relPos already begins with the root segment, which the label walk later
                    // skips. Example: relPos "root\A" with phyName "B" gives "root\A\B".
                    examcard.RelativePathInDb = reader["relPos"].ToString() + "\\" + reader["phyName"].ToString();
                    examcards.Add(examcard);
                }
                reader.Close();
            }
            finally
            {
                connection.Close();
            }

            return examcards;
        }

        /// <summary>
        /// ExecuteScalar returns the first column of the first row, or null when there are no rows.
        /// The finally block closes the connection even when the query throws.
        /// </summary>
        static object ExecuteScalar(string query, SqlCommand cmd)
        {
            object returnObject = null;
            try
            {
                cmd.Connection.Open();
                returnObject = cmd.ExecuteScalar();
            }
            finally
            {
                cmd.Connection.Close();
            }
            return returnObject;
        }
    }


    public class EntityData
    {
        public string RelativePathInDb { get; set; }
        public string LabelPathInDb { get; set; }
        /// <summary>
        /// Returns 0 when no label path was resolved, instead of throwing on null.
        /// </summary>
        public int LabelLength
        {
            get
            {
                if (String.IsNullOrEmpty(LabelPathInDb))
                    return 0;
                return LabelPathInDb.Length;
            }
        }
        public string DbName { get; set; }
        /// <summary>
        /// This compares against the same literal that GetDataFromAllDb passes as the default
        /// database name.
        /// </summary>
        public bool IsDefaultDb { get { return DbName=="scanprotocols.pdb"; } }
    }

}
