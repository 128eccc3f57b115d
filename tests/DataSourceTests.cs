/*
 * Checks how reports find their data: SQLite, JSON and XML files named in a report's connection
 * string, profile data sources that replace the report's own, a MySQL-protocol server, and a
 * database file that does not exist. Tests build the data and an .frx report in fresh folders,
 * export to JSON, and compare the lines read back by Lines with the expected rows. Tests that
 * expect a file to be found in the report's folder run Main through Output in another folder, so a
 * relative path could not resolve against the current one.
 */
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using MySqlConnector;
using Newtonsoft.Json.Linq;
using Xunit;
using static Pritadex.Tests.TestFiles;

namespace Pritadex.Tests
{
    public class DataSourceTests
    {
        /// <summary>
        /// Prints one line per row of Items, code then name, so a row A1/Apple reads back as "A1
        /// Apple".
        /// </summary>
        private const string ItemsBand = "<DataBand Name=\"Data1\" DataSource=\"Items\" Height=\"20\"><TextObject Name=\"Text1\" Text=\"[Items.code] [Items.name]\"/></DataBand>";

        /// <summary>
        /// Creates the items table in a new SQLite file and inserts the arguments taken in pairs,
        /// code then name, so codesAndNames needs an even length.
        /// </summary>
        private static void Database(string file, params string[] codesAndNames)
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + file))
            {
                connection.Open();
                new SqliteCommand("create table items (code text, name text)", connection).ExecuteNonQuery();
                for (int i = 0; i < codesAndNames.Length; i += 2)
                {
                    SqliteCommand insert = new SqliteCommand("insert into items values (@code, @name)", connection);
                    insert.Parameters.AddWithValue("@code", codesAndNames[i]);
                    insert.Parameters.AddWithValue("@name", codesAndNames[i + 1]);
                    insert.ExecuteNonQuery();
                }
            }
            // Empties the connection pools so no pooled connection keeps the file open when the
            // program under test opens it.
            SqliteConnection.ClearAllPools();
        }

        /// <summary>
        /// The Data Source is the bare name given, so the program has to resolve it against the
        /// report's folder; rows come back ordered by code.
        /// </summary>
        private static string SqliteReport(string folder, string database)
        {
            return Report(folder, "r.frx", "<SQLiteDataConnection Name=\"Connection\" ConnectionString=\"Data Source=" + database + "\"><TableDataSource Name=\"Items\" TableName=\"items\" SelectCommand=\"select * from items order by code\"/></SQLiteDataConnection>", ItemsBand);
        }

        [Fact]
        public void SqliteFileIsFoundInTheReportFolder()
        {
            string folder = NewFolder();
            Database(Path.Combine(folder, "demo.sqlite"), "A1", "Apple", "B2", "Banana");
            string report = SqliteReport(folder, "demo.sqlite");
            string output = Path.Combine(folder, "out.json");
            int code;

            // The current folder differs from the report's, so finding demo.sqlite shows the
            // lookup uses the report's folder.
            Output(NewFolder(), out code, "-r", report, "-t", "json", "-e", output);

            Assert.Equal(0, code);
            Assert.Equal(new[] { "A1 Apple", "B2 Banana" }, Lines(output));
        }

        [Fact]
        public void ProfileDataSourcesReplaceTheReportsOwn()
        {
            string reportFolder = NewFolder();
            // demo.sqlite is never created in reportFolder, so the report's own connection could
            // give no rows.
            string report = SqliteReport(reportFolder, "demo.sqlite");
            string profileFolder = NewFolder();
            Database(Path.Combine(profileFolder, "other.sqlite"), "C3", "Cherry", "D4", "Date");
            string profile = Path.Combine(profileFolder, "p.json");
            // The profile names the connection and table in lower case, unlike the report's
            // Connection and Items, and the run still succeeds with them matched. Its connection
            // string points into a fresh, empty folder, as the comment inside explains.
            File.WriteAllText(profile, new JObject(
                new JProperty("ReportFile", report),
                new JProperty("DataSources", new JArray(new JObject(
                    new JProperty("Name", "connection"),
                    // A folder without the file: the file of that name in the profile's folder is taken.
                    new JProperty("ConnectionString", "Data Source=" + Path.Combine(NewFolder(), "other.sqlite")),
                    new JProperty("Tables", new JArray(new JObject(
                        new JProperty("Name", "items"),
                        new JProperty("SelectCommand", "select * from items where code = @code"),
                        new JProperty("Parameters", new JArray(new JObject(new JProperty("Name", "code"), new JProperty("Expression", "D4"))))))))))).ToString());
            // Gives the report's own query a code parameter of C3; getting only "D4 Date" back
            // shows the profile's select and parameter were used instead.
            File.WriteAllText(report, File.ReadAllText(report).Replace("order by code\"/>", "order by code\"><CommandParameter Name=\"code\" DataType=\"16\" Expression=\"C3\"/></TableDataSource>"));
            string output = Path.Combine(profileFolder, "out.json");

            // Only -j is given; the report path comes from the profile's ReportFile.
            Assert.Equal(0, Run("-j", profile, "-t", "json", "-e", output));

            Assert.Equal(new[] { "D4 Date" }, Lines(output));
        }

        [Fact]
        public void JsonAndXmlFilesAreFoundInTheReportFolder()
        {
            string folder = NewFolder();
            // The JSON connection string uses a relative name that has to be found next to the
            // report.
            File.WriteAllText(Path.Combine(folder, "data.json"), "{\"Fruits\": [{\"code\": \"J1\", \"name\": \"Jackfruit\"}, {\"code\": \"K2\", \"name\": \"Kiwi\"}]}");
            File.WriteAllText(Path.Combine(folder, "data.xml"), "<Shop><Items><code>X1</code><name>Xigua</name></Items></Shop>");
            // The XML connection names a folder that does not exist here; X1 Xigua in the output
            // shows data.xml was taken from the report's folder by file name alone.
            string report = Report(folder, "r.frx",
                "<JsonDataConnection Name=\"Json\" ConnectionString=\"Json=data.json\"><TableDataSource Name=\"Fruits\"/></JsonDataConnection>" +
                "<XmlDataConnection Name=\"Xml\" ConnectionString=\"xmlfile=C:\\Data\\data.xml\"><TableDataSource Name=\"Items\"/></XmlDataConnection>",
                "<DataBand Name=\"Data0\" DataSource=\"Fruits\"><TextObject Name=\"Text0\" Text=\"[Fruits.code] [Fruits.name]\"/></DataBand>" + ItemsBand);
            string output = Path.Combine(folder, "out.json");
            int code;

            Output(NewFolder(), out code, "-r", report, "-t", "json", "-e", output);

            Assert.Equal(0, code);
            // The Fruits band comes first on the page, so its two rows precede the Items row.
            Assert.Equal(new[] { "J1 Jackfruit", "K2 Kiwi", "X1 Xigua" }, Lines(output));
        }

        [Fact]
        public void MySqlReportReadsMariaDb()
        {
            // Needs a server on localhost with the pritadex database and user; the table is
            // created if absent and emptied so rows from earlier runs cannot appear.
            using (MySqlConnection connection = new MySqlConnection("Server=localhost;Database=pritadex;User Id=pritadex;Password=pritadex"))
            {
                connection.Open();
                new MySqlCommand("create table if not exists items (code varchar(10), name varchar(50))", connection).ExecuteNonQuery();
                new MySqlCommand("delete from items", connection).ExecuteNonQuery();
                foreach (string[] item in new[] { new[] { "M1", "Mango" }, new[] { "N2", "Nectarine" } })
                {
                    MySqlCommand insert = new MySqlCommand("insert into items values (@code, @name)", connection);
                    insert.Parameters.AddWithValue("@code", item[0]);
                    insert.Parameters.AddWithValue("@name", item[1]);
                    insert.ExecuteNonQuery();
                }
            }
            string folder = NewFolder();
            // The command parameter sets code to N2, so the where clause keeps only that row.
            string report = Report(folder, "r.frx",
                "<MySqlDataConnection Name=\"Connection\" ConnectionString=\"Server=localhost;Database=pritadex;User Id=pritadex;Password=pritadex;unicode=true\"><TableDataSource Name=\"Items\" SelectCommand=\"select * from items where code = @code\"><CommandParameter Name=\"code\" DataType=\"253\" Expression=\"N2\"/></TableDataSource></MySqlDataConnection>",
                ItemsBand);
            string output = Path.Combine(folder, "out.json");

            Assert.Equal(0, Run("-r", report, "-t", "json", "-e", output));

            Assert.Equal(new[] { "N2 Nectarine" }, Lines(output));
        }

        [Fact]
        public void MissingDatabaseFailsTheExport()
        {
            string folder = NewFolder();
            string report = SqliteReport(folder, "missing.sqlite");

            // The missing database makes the export fail with 1.
            Assert.Equal(1, Run("-r", report, "-t", "json", "-e", Path.Combine(folder, "out.json")));
            // Opening a SQLite file in the default mode would create it, so this checks the failed
            // run left no empty database behind.
            Assert.False(File.Exists(Path.Combine(folder, "missing.sqlite")));
        }
    }
}
