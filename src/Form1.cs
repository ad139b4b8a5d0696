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
        }

        private void kisi_BilgileriBindingNavigatorSaveItem_Click(object sender, EventArgs e)
        {
            // Validate and EndEdit push the focused box and current row into the DataSet, or the
            // last edit is not saved.
            this.Validate();
            this.kisi_BilgileriBindingSource.EndEdit();
            this.tableAdapterManager.UpdateAll(this.kisisel_bilgilerDataSet);

        }

        private void Form1_Load(object sender, EventArgs e)
        {
            this.kisi_BilgileriTableAdapter.Fill(this.kisisel_bilgilerDataSet.Kisi_Bilgileri);

        }
    }
}
