/*
 * Runs Form1 against an SQLite file in a fresh temporary folder, which each test makes the
 * DataDirectory. Store seeds people straight into the file, and every field of each person is
 * derived from their key by Value. Start shows a form, Click and Type drive its navigator and
 * boxes, and Stored reads the file back apart from the form. Dispose closes every started form and
 * removes the folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using WindowsFormsApplication1;
using Xunit;

// Each test starts Form1 as Program does, on a database file of its own, and works it through the
// controls' Names as a user would; what is saved is read back afresh from the file.
public class Form1Tests : IDisposable
{
    /// <summary>
    /// The GUID gives every test its own folder, since xUnit builds a new instance of the class for
    /// each test.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "kisisel_bilgiler-" + Guid.NewGuid());
    private readonly List<Form1> forms = new List<Form1>();

    public Form1Tests()
    {
        Directory.CreateDirectory(this.folder);
        // This makes a connection string that refers to DataDirectory point into this test's
        // folder.
        AppDomain.CurrentDomain.SetData("DataDirectory", this.folder);
    }

    public void Dispose()
    {
        // The forms are disposed before the folder is deleted, so none of them is still working on
        // the file inside it.
        this.forms.ForEach(form => form.Dispose());
        Directory.Delete(this.folder, true);
    }

    // The sixteen boxes and the columns the form binds them to.
    private static Dictionary<TextBox, string> Boxes(Form1 form)
    {
        // Only text boxes placed directly on the form are found, and each must have a Text
        // binding, otherwise the indexer returns null and the lookup throws.
        return form.Controls.OfType<TextBox>().ToDictionary(box => box, box => box.DataBindings["Text"].BindingMemberInfo.BindingField);
    }

    // Each person's fields are the column name and the person's Tc Kimlik No.
    private static string Value(string column, string key)
    {
        // For example, Value("Adi", "B") is "Adi B", while Value("Tc Kimlik No", "B") is just "B".
        return column == "Tc Kimlik No" ? key : column + " " + key;
    }

    private SqliteConnection Open()
    {
        // This is a connection of its own to the file, so what it reads is what was saved, not
        // what the form holds.
        SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(this.folder, "kisisel_bilgiler.db"));
        connection.Open();
        return connection;
    }

    private void Store(params string[] keys)
    {
        string[] columns;
        // The form is made only to learn the bound column names and is disposed without being
        // shown.
        using (Form1 form = new Form1())
        {
            columns = Boxes(form).Values.ToArray();
        }
        using (SqliteConnection connection = this.Open())
        using (StreamReader schema = new StreamReader(typeof(Form1).Assembly.GetManifestResourceStream("kisisel_bilgiler.sql")))
        {
            // The same embedded script the form's adapter runs makes the table before the rows are
            // inserted.
            new SqliteCommand(schema.ReadToEnd(), connection).ExecuteNonQuery();
            foreach (string key in keys)
            {
                SqliteCommand insert = new SqliteCommand("INSERT INTO [Kisi Bilgileri] ([" + string.Join("], [", columns)
                    + "]) VALUES (" + string.Join(", ", columns.Select((column, i) => "@p" + i)) + ")", connection);
                for (int i = 0; i < columns.Length; i++)
                {
                    insert.Parameters.AddWithValue("@p" + i, Value(columns[i], key));
                }
                insert.ExecuteNonQuery();
            }
        }
    }

    // Every stored person, by Tc Kimlik No, with the column values.
    private Dictionary<string, DataRow> Stored()
    {
        DataTable table = new DataTable();
        using (SqliteConnection connection = this.Open())
        {
            new SqliteDataAdapter("SELECT * FROM [Kisi Bilgileri]", connection).Fill(table);
        }
        // Every row is read by the key column, whose values the primary key keeps unique.
        return table.Rows.Cast<DataRow>().ToDictionary(row => (string)row["Tc Kimlik No"]);
    }

    private Form1 Start()
    {
        Form1 form = new Form1();
        this.forms.Add(form);
        form.Show();
        // Pumping the message queue lets the shown form finish loading and binding before a test
        // looks at it.
        Application.DoEvents();
        return form;
    }

    private static ToolStripItemCollection Items(Form1 form)
    {
        return ((BindingNavigator)form.Controls["kisi_BilgileriBindingNavigator"]).Items;
    }

    private static void Click(Form1 form, string item)
    {
        Items(form)[item].PerformClick();
        // Pumping messages after the click lets the form finish handling it before the test goes
        // on.
        Application.DoEvents();
    }

    // The user clicks into the box and types; the focus stays there.
    private static void Type(Form1 form, string box, string text)
    {
        // Focusing the box first leaves the new text as an edit still in the focused box when the
        // next click comes, as after real typing.
        form.ActiveControl = form.Controls[box];
        form.Controls[box].Text = text;
    }

    private static void AssertShows(Form1 form, string key, string position, int count)
    {
        foreach (KeyValuePair<TextBox, string> box in Boxes(form))
        {
            Assert.Equal(Value(box.Value, key), box.Key.Text);
        }
        Assert.Equal(position, Items(form)["bindingNavigatorPositionItem"].Text);
        // The count item shows its text in the form "of 3".
        Assert.Equal("of " + count, Items(form)["bindingNavigatorCountItem"].Text);
    }

    private static void AssertStored(DataRow row, string key)
    {
        foreach (DataColumn column in row.Table.Columns)
        {
            Assert.Equal(Value(column.ColumnName, key), row[column]);
        }
    }

    [Fact]
    public void FirstStartOnNoDatabaseShowsNobody()
    {
        Form1 form = this.Start();

        Assert.All(Boxes(form).Keys, box => Assert.Equal("", box.Text));
        Assert.Equal("of 0", Items(form)["bindingNavigatorCountItem"].Text);
        // The read-back works only if starting the form made the table in the new file.
        Assert.Empty(this.Stored());
    }

    [Fact]
    public void StoredPeopleLoadAndTheNavigatorMovesThroughThem()
    {
        this.Store("A", "B", "C");
        Form1 form = this.Start();
        AssertShows(form, "A", "1", 3);

        Click(form, "bindingNavigatorMoveNextItem");
        AssertShows(form, "B", "2", 3);
        Click(form, "bindingNavigatorMoveLastItem");
        AssertShows(form, "C", "3", 3);
        Click(form, "bindingNavigatorMovePreviousItem");
        AssertShows(form, "B", "2", 3);
        Click(form, "bindingNavigatorMoveFirstItem");
        AssertShows(form, "A", "1", 3);
    }

    [Fact]
    public void AddedPersonIsSavedAndLoadsOnTheNextStart()
    {
        this.Store("A");
        Form1 form = this.Start();
        Click(form, "bindingNavigatorAddNewItem");
        foreach (KeyValuePair<TextBox, string> box in Boxes(form))
        {
            Type(form, box.Key.Name, Value(box.Value, "N"));
        }
        Click(form, "kisi_BilgileriBindingNavigatorSaveItem");

        Dictionary<string, DataRow> stored = this.Stored();
        // The keys are sorted because a dictionary gives no order.
        Assert.Equal(new[] { "A", "N" }, stored.Keys.OrderBy(key => key));
        AssertStored(stored["A"], "A");
        AssertStored(stored["N"], "N");
        // A second form on the same file shows the saved person last, at position 2 of 2.
        Form1 next = this.Start();
        Click(next, "bindingNavigatorMoveLastItem");
        AssertShows(next, "N", "2", 2);
    }

    [Fact]
    public void EditedFieldIsSaved()
    {
        this.Store("A", "B");
        Form1 form = this.Start();
        Click(form, "bindingNavigatorMoveNextItem");
        Type(form, "adiTextBox", "Yeni");
        Click(form, "kisi_BilgileriBindingNavigatorSaveItem");

        Dictionary<string, DataRow> stored = this.Stored();
        AssertStored(stored["A"], "A");
        Assert.Equal("Yeni", stored["B"]["Adi"]);
        // Only Adi was typed, so the other fields of B keep their stored values.
        Assert.Equal("Soyadi B", stored["B"]["Soyadi"]);
    }

    [Fact]
    public void ChangedTcKimlikNoUpdatesThePersonFoundByTheOldOne()
    {
        this.Store("A", "B");
        Form1 form = this.Start();
        // The first person, A, gets the key Z, and the save finds the row by its old key.
        Type(form, "tc_Kimlik_NoTextBox", "Z");
        Click(form, "kisi_BilgileriBindingNavigatorSaveItem");

        Dictionary<string, DataRow> stored = this.Stored();
        Assert.Equal(new[] { "B", "Z" }, stored.Keys.OrderBy(key => key));
        Assert.Equal("Adi A", stored["Z"]["Adi"]);
    }

    [Fact]
    public void DeletedPersonIsRemovedAndTheOthersStay()
    {
        this.Store("A", "B", "C");
        Form1 form = this.Start();
        Click(form, "bindingNavigatorMoveNextItem");
        // The navigator is on the second person, so B is the one deleted.
        Click(form, "bindingNavigatorDeleteItem");
        Click(form, "kisi_BilgileriBindingNavigatorSaveItem");

        Dictionary<string, DataRow> stored = this.Stored();
        Assert.Equal(new[] { "A", "C" }, stored.Keys.OrderBy(key => key));
        AssertStored(stored["A"], "A");
        AssertStored(stored["C"], "C");
    }

    // The DataSet's key refuses a new person without a Tc Kimlik No, or with one already used.
    [Theory]
    [InlineData(null)]
    [InlineData("A")]
    public void NewPersonWithoutAFreeTcKimlikNoIsRefused(string key)
    {
        this.Store("A");
        Form1 form = this.Start();
        Click(form, "bindingNavigatorAddNewItem");
        Type(form, "adiTextBox", "Yeni");
        if (key != null)
        {
            Type(form, "tc_Kimlik_NoTextBox", key);
        }

        // ThrowsAny also accepts DataException's subclasses, such as the ones thrown for a null or
        // a repeated key.
        Assert.ThrowsAny<DataException>(() => Click(form, "kisi_BilgileriBindingNavigatorSaveItem"));
        Dictionary<string, DataRow> stored = this.Stored();
        // The refused save writes nothing, so only A is still stored.
        Assert.Equal(new[] { "A" }, stored.Keys);
        AssertStored(stored["A"], "A");
    }
}
