using System;
using System.Windows.Forms;

using WindowsFormsApplication1.kisisel_bilgilerDataSetTableAdapters;

namespace WindowsFormsApplication1
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
            // Mono's BindingSource.AddNew leaves the position where it was: after the navigator's own
            // handler has added the person at the end, this one moves to them.
            this.bindingNavigatorAddNewItem.Click += new EventHandler(this.bindingNavigatorAddNewItem_Click);
            // Mono writes a box that was not typed in too, as "": an empty Tc Kimlik No is written as
            // null, so that the DataSet's key refuses a person without one, as it does on .NET.
            this.tc_Kimlik_NoTextBox.DataBindings["Text"].Parse += new ConvertEventHandler(this.tc_Kimlik_NoBinding_Parse);
        }

        private void bindingNavigatorAddNewItem_Click(object sender, EventArgs e)
        {
            this.kisi_BilgileriBindingSource.MoveLast();
        }

        private void tc_Kimlik_NoBinding_Parse(object sender, ConvertEventArgs e)
        {
            if ("".Equals(e.Value))
            {
                e.Value = DBNull.Value;
            }
        }

        private void kisi_BilgileriBindingNavigatorSaveItem_Click(object sender, EventArgs e)
        {
            // Validate and EndEdit push the focused box and current row into the DataSet, or the
            // last edit is not saved. Mono's Validate is a stub, so the box's bindings are written here.
            this.Validate();
            if (this.ActiveControl != null)
            {
                foreach (Binding binding in this.ActiveControl.DataBindings)
                {
                    binding.WriteValue();
                }
            }
            this.kisi_BilgileriBindingSource.EndEdit();
            this.tableAdapterManager.UpdateAll(this.kisisel_bilgilerDataSet);

        }

        private void Form1_Load(object sender, EventArgs e)
        {
            this.kisi_BilgileriTableAdapter.Fill(this.kisisel_bilgilerDataSet.Kisi_Bilgileri);

        }
    }
}
