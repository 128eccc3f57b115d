// Stand-in for FastReport.Data (part of the reporting engine's stand-in): the report's
// dictionary, and its connections reading rows through the real providers (MySqlConnector,
// Microsoft.Data.Sqlite, Newtonsoft.Json and System.Data's DataSet).
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using MySqlConnector;
using Newtonsoft.Json.Linq;

namespace FastReport.Data
{
    public class Dictionary : Base
    {
        public ObjectCollection<Parameter> Parameters
        {
            get { return new ObjectCollection<Parameter>(Element, e => e.Name.LocalName == "Parameter"); }
        }

        public ObjectCollection<DataConnectionBase> Connections
        {
            get { return new ObjectCollection<DataConnectionBase>(Element, e => e.Name.LocalName.EndsWith("DataConnection")); }
        }
    }

    public class Parameter : Base
    {
        public string Expression
        {
            get { return GetAttribute("Expression"); }
            set { SetAttribute("Expression", value); }
        }

        public Type DataType
        {
            get { return Type.GetType(GetAttribute("DataType", "System.String")); }
        }
    }

    public class CommandParameter : Base
    {
        public string Expression
        {
            get { return GetAttribute("Expression"); }
            set { SetAttribute("Expression", value); }
        }

        // The provider's own type code.
        public int DataType
        {
            get
            {
                int value;
                return int.TryParse(GetAttribute("DataType"), out value) ? value : 0;
            }
        }
    }

    public class DataSourceBase : Base
    {
    }

    public class TableDataSource : DataSourceBase
    {
        public string SelectCommand
        {
            get { return GetAttribute("SelectCommand"); }
            set { SetAttribute("SelectCommand", value); }
        }

        public ObjectCollection<CommandParameter> Parameters
        {
            get { return new ObjectCollection<CommandParameter>(Element, e => e.Name.LocalName == "CommandParameter"); }
        }

        internal string TableName
        {
            get { return GetAttribute("TableName", Name); }
        }

        internal DataConnectionBase Connection
        {
            get { return Wrap<DataConnectionBase>(Element.Parent); }
        }
    }

    public class DataConnectionBase : Base
    {
        public string ConnectionString
        {
            get { return GetAttribute("ConnectionString"); }
            set { SetAttribute("ConnectionString", value); }
        }

        public ObjectCollection<TableDataSource> Tables
        {
            get { return new ObjectCollection<TableDataSource>(Element, e => e.Name.LocalName == "TableDataSource"); }
        }

        public virtual Type GetConnectionType()
        {
            return typeof(DbConnection);
        }

        // The rows of a table; evaluate gives the value of a parameter's Expression.
        internal virtual DataTable GetTable(TableDataSource table, Func<string, string> evaluate)
        {
            using (DbConnection connection = (DbConnection)Activator.CreateInstance(GetConnectionType()))
            {
                connection.ConnectionString = ConnectionString;
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = table.SelectCommand.Length > 0 ? table.SelectCommand : "select * from " + table.TableName;
                foreach (CommandParameter parameter in table.Parameters)
                {
                    DbParameter commandParameter = command.CreateParameter();
                    commandParameter.ParameterName = parameter.Name;
                    commandParameter.Value = evaluate(parameter.Expression);
                    command.Parameters.Add(commandParameter);
                }
                DataTable result = new DataTable(table.Name);
                using (DbDataReader reader = command.ExecuteReader())
                {
                    result.Load(reader);
                }
                return result;
            }
        }

        internal string GetValue(string key)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder() { ConnectionString = ConnectionString };
            object value;
            return builder.TryGetValue(key, out value) ? value.ToString() : "";
        }
    }

    public class MySqlDataConnection : DataConnectionBase
    {
        public override Type GetConnectionType()
        {
            return typeof(MySqlConnection);
        }
    }

    public class SQLiteDataConnection : DataConnectionBase
    {
        public override Type GetConnectionType()
        {
            return typeof(SqliteConnection);
        }

        internal override DataTable GetTable(TableDataSource table, Func<string, string> evaluate)
        {
            // A database file that is missing is an error, not a new empty database.
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder(ConnectionString);
            if (builder.Mode == SqliteOpenMode.ReadWriteCreate && !File.Exists(builder.DataSource))
            {
                throw new FileNotFoundException("Database file " + builder.DataSource + " is not found");
            }
            return base.GetTable(table, evaluate);
        }
    }

    // Json= names a file that holds an array of objects, or an object whose property named like
    // the table holds one.
    public class JsonDataConnection : DataConnectionBase
    {
        internal override DataTable GetTable(TableDataSource table, Func<string, string> evaluate)
        {
            JToken json = JToken.Parse(File.ReadAllText(GetValue("Json")));
            JObject jsonObject = json as JObject;
            if (jsonObject != null)
            {
                json = jsonObject.Properties().FirstOrDefault(p => p.Name.Equals(table.TableName, StringComparison.OrdinalIgnoreCase))?.Value;
            }
            JArray items = json as JArray;
            if (items == null)
            {
                throw new InvalidDataException("No array of " + table.TableName + " in " + GetValue("Json"));
            }
            DataTable result = new DataTable(table.Name);
            // Every column is a string column and every cell holds the value's JSON text, nested
            // objects and arrays included, where FastReport's JSON connection builds typed columns
            // and nested tables from its schema.
            foreach (JProperty property in items.OfType<JObject>().SelectMany(item => item.Properties()))
            {
                if (!result.Columns.Contains(property.Name))
                {
                    result.Columns.Add(property.Name);
                }
            }
            foreach (JObject item in items.OfType<JObject>())
            {
                DataRow row = result.NewRow();
                foreach (JProperty property in item.Properties())
                {
                    row[property.Name] = property.Value.ToString();
                }
                result.Rows.Add(row);
            }
            return result;
        }
    }

    // xmlfile read into a DataSet, with the schema of xsdfile when one is given.
    public class XmlDataConnection : DataConnectionBase
    {
        internal override DataTable GetTable(TableDataSource table, Func<string, string> evaluate)
        {
            string xmlFile = GetValue("xmlfile");
            string xsdFile = GetValue("xsdfile");
            DataSet dataSet = new DataSet();
            if (xsdFile.Length > 0)
            {
                dataSet.ReadXmlSchema(xsdFile);
            }
            dataSet.ReadXml(xmlFile);
            DataTable result = dataSet.Tables[table.TableName];
            if (result == null)
            {
                throw new InvalidDataException("No table " + table.TableName + " in " + xmlFile);
            }
            return result;
        }
    }
}
