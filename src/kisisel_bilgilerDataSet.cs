/*
 * Keeps a table of people, sixteen text fields each and keyed by Tc Kimlik No, in a DataSet and
 * moves it to and from an SQLite database. Fill loads every database row into the table. UpdateAll
 * splits the table's pending rows by their state and hands each group to Update, which builds
 * insert, update and delete commands from the table's own columns. All commands share one
 * connection, made on first use, when it also runs the embedded schema script.
 */
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;

namespace WindowsFormsApplication1
{
    public partial class kisisel_bilgilerDataSet : DataSet
    {
        /// <summary>
        /// The table is added to Tables as well as kept in the property, so the DataSet can reach
        /// it by its name "Kisi Bilgileri".
        /// </summary>
        public kisisel_bilgilerDataSet()
        {
            this.Kisi_Bilgileri = new Kisi_BilgileriDataTable();
            this.Tables.Add(this.Kisi_Bilgileri);
        }

        public Kisi_BilgileriDataTable Kisi_Bilgileri { get; private set; }

        public partial class Kisi_BilgileriDataTable : DataTable
        {
            public Kisi_BilgileriDataTable() : base("Kisi Bilgileri")
            {
                // The order here is the column order, which Update follows when it numbers the
                // parameters @p0 to @p15.
                foreach (string name in new[] { "Tc Kimlik No", "Adi", "Soyadi", "Dogum Yeri", "Dogum Tarihi", "Adresi",
                    "Ev Telefonu", "İs Telefonu", "Cep Telefonu", "Kan Grubu", "Medeni Hali", "Egitim Durumu", "Meslegi",
                    "Cocuk Sayisi", "Semt", "İl" })
                {
                    this.Columns.Add(name, typeof(string));
                }
                // As the primary key, Tc Kimlik No may be neither null nor repeated, so the table
                // itself refuses a row that breaks this.
                this.PrimaryKey = new[] { this.Columns["Tc Kimlik No"] };
            }
        }
    }
}

namespace WindowsFormsApplication1.kisisel_bilgilerDataSetTableAdapters
{
    public partial class Kisi_BilgileriTableAdapter : Component
    {
        /// <summary>
        /// This stays null until Connection is first read, and is then reused by every command of
        /// this adapter.
        /// </summary>
        private SqliteConnection connection;

        /// <summary>
        /// Defaults to false, which leaves the table's rows in place when filling; because the
        /// table has a primary key, a loaded row whose key is already there overwrites that row's
        /// values.
        /// </summary>
        public bool ClearBeforeFill { get; set; }

        // The connection string is the setting kisisel_bilgilerConnectionString of App.config. The first use
        // creates the table from kisisel_bilgiler.sql where the database does not have it yet.
        private SqliteConnection Connection
        {
            get
            {
                if (this.connection == null)
                {
                    this.connection = new SqliteConnection(
                        ConfigurationManager.ConnectionStrings["kisisel_bilgilerConnectionString"].ConnectionString);
                    // The script runs once for each adapter instance, so a second adapter on the
                    // same database runs it again.
                    using (StreamReader schema = new StreamReader(
                        typeof(Kisi_BilgileriTableAdapter).Assembly.GetManifestResourceStream("kisisel_bilgiler.sql")))
                    using (SqliteCommand command = new SqliteCommand(schema.ReadToEnd(), this.connection))
                    {
                        // The connection is closed again after the script, and the data adapters
                        // open and close it themselves around each Fill and Update.
                        this.connection.Open();
                        command.ExecuteNonQuery();
                        this.connection.Close();
                    }
                }
                return this.connection;
            }
        }

        public int Fill(kisisel_bilgilerDataSet.Kisi_BilgileriDataTable dataTable)
        {
            if (this.ClearBeforeFill)
            {
                dataTable.Clear();
            }
            using (SqliteDataAdapter adapter = new SqliteDataAdapter("SELECT * FROM [Kisi Bilgileri]", this.Connection))
            {
                // The adapter matches the database columns to the table's columns by name and
                // returns the number of rows loaded, 0 for an empty table.
                return adapter.Fill(dataTable);
            }
        }

        // Writes the rows' changes: the added ones inserted, the changed ones updated and the deleted ones removed,
        // found by their original Tc Kimlik No. Each written row is accepted.
        public int Update(DataRow[] dataRows)
        {
            // Without this guard, dataRows[0] would throw, and UpdateAll passes an empty array
            // whenever no row is in the state it is writing.
            if (dataRows.Length == 0)
            {
                return 0;
            }
            DataColumnCollection columns = dataRows[0].Table.Columns;
            // The brackets are needed because the names contain spaces, so "Tc Kimlik No" becomes
            // "[Tc Kimlik No]" and takes the value @p0.
            string[] names = columns.Cast<DataColumn>().Select(column => "[" + column.ColumnName + "]").ToArray();
            string[] values = Enumerable.Range(0, names.Length).Select(i => "@p" + i).ToArray();
            using (SqliteDataAdapter adapter = new SqliteDataAdapter())
            {
                adapter.InsertCommand = this.Command("INSERT INTO [Kisi Bilgileri] (" + string.Join(", ", names)
                    + ") VALUES (" + string.Join(", ", values) + ")", columns, false);
                // SET writes every column, the key included, while WHERE matches the key's
                // original value. A key changed from A to Z therefore runs SET [Tc Kimlik No] =
                // 'Z' … WHERE [Tc Kimlik No] = 'A'.
                adapter.UpdateCommand = this.Command("UPDATE [Kisi Bilgileri] SET "
                    + string.Join(", ", names.Select((name, i) => name + " = " + values[i]))
                    + " WHERE [Tc Kimlik No] = @original", columns, true);
                // A null column collection gives the delete command only the @original parameter.
                adapter.DeleteCommand = this.Command("DELETE FROM [Kisi Bilgileri] WHERE [Tc Kimlik No] = @original", null, true);
                return adapter.Update(dataRows);
            }
        }

        private SqliteCommand Command(string text, DataColumnCollection valueColumns, bool byOriginalKey)
        {
            SqliteCommand command = new SqliteCommand(text, this.Connection);
            for (int i = 0; valueColumns != null && i < valueColumns.Count; i++)
            {
                // SourceColumn makes the adapter fill @p i from each row's current value of column
                // i.
                command.Parameters.Add(new SqliteParameter("@p" + i, DbType.String) { SourceColumn = valueColumns[i].ColumnName });
            }
            if (byOriginalKey)
            {
                // The Original version is the value as it was loaded or last accepted, which is
                // how a row whose key was edited is still found.
                command.Parameters.Add(new SqliteParameter("@original", DbType.String)
                {
                    SourceColumn = "Tc Kimlik No",
                    SourceVersion = DataRowVersion.Original
                });
            }
            return command;
        }
    }

    public partial class TableAdapterManager : Component
    {
        public enum UpdateOrderOption
        {
            InsertUpdateDelete = 0,
            UpdateInsertDelete = 1
        }

        // The form sets this false. UpdateAll keeps no copy either way: each row is accepted once it is
        // written, and a failed update leaves the rows after it pending.
        public bool BackupDataSetBeforeUpdate { get; set; }

        public Kisi_BilgileriTableAdapter Kisi_BilgileriTableAdapter { get; set; }

        public UpdateOrderOption UpdateOrder { get; set; }

        // Writes the DataSet's pending changes, in the order that UpdateOrder names, and returns how many rows
        // were written.
        public int UpdateAll(kisisel_bilgilerDataSet dataSet)
        {
            // Deleted rows come last in both orders.
            DataRowState[] order = this.UpdateOrder == UpdateOrderOption.InsertUpdateDelete
                ? new[] { DataRowState.Added, DataRowState.Modified, DataRowState.Deleted }
                : new[] { DataRowState.Modified, DataRowState.Added, DataRowState.Deleted };
            int written = 0;
            foreach (DataRowState state in order)
            {
                // ToArray takes the rows before writing, because accepting a deleted row removes
                // it from Rows and would break a live enumeration.
                written += this.Kisi_BilgileriTableAdapter.Update(
                    dataSet.Kisi_Bilgileri.Rows.Cast<DataRow>().Where(row => row.RowState == state).ToArray());
            }
            return written;
        }
    }
}
