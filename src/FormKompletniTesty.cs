/*
 * Shows a list of test names and steps through them one at a time, highlighting the current row
 * and running that test through the mediator with a fixed level and a frequency picked by radio
 * button. The constructor fills the list from the names it is given. The back and forward buttons
 * and key presses move one shared position index that wraps at both ends. Each step reads the
 * checked frequency and hands the highlighted name to ProvedTest, which matches it against the
 * loaded test-name constants. The Konec button closes the dialog with an OK result and, as the
 * cancel button, also answers the Esc key.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace EPservis
{
	/// <summary>
	/// Summary description for FormKompletniTesty.
	/// </summary>
	public class FormKompletniTesty : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton radioButton1;
		private System.Windows.Forms.RadioButton radioButton2;
		private System.Windows.Forms.RadioButton radioButton3;
		private System.Windows.Forms.RadioButton radioButton4;
		private System.Windows.Forms.RadioButton radioButton5;
		private System.Windows.Forms.RadioButton radioButton6;
		private System.Windows.Forms.RadioButton radioButton7;
		private System.Windows.Forms.RadioButton radioButton8;
		private System.Windows.Forms.Button buttonVzad;
		private System.Windows.Forms.Button buttonVpred;
		private System.Windows.Forms.Button buttonCancel;

		/// <summary>
		/// Supplies the test-name strings that ProvedTest compares list item text against.
		/// </summary>
		private NacteneKonstanty nacKonst;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private EpisMediator episMediator=null;
		private ParametryEpis parametryJednotkyEpis=null;
		/// <summary>
		/// Passed unchanged to every test that takes a level, and shown in the second column of
		/// every row.
		/// </summary>
		private int hodnotaPot=0;
		/// <summary>
		/// Index of the highlighted row; starting at -1 makes the first forward step land on row 0
		/// and the first backward step wrap to the last row.
		/// </summary>
		private int poradiTestu=-1;
		private ArrayList testy=null;

		public FormKompletniTesty(ArrayList atesty,string textOkna,EpisMediator aepisMediator,
			ParametryEpis aparametryEpis,int ahodnotaPot,NacteneKonstanty nac)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			nacKonst=nac;

			this.Text=textOkna;
			episMediator=aepisMediator;
			parametryJednotkyEpis=aparametryEpis;
			hodnotaPot=ahodnotaPot;
			testy=atesty;
			// Leaves exactly one row per entry in testy, in the same order, which the step
			// handlers rely on when they index rows by a position bounded by testy.Count.
			for (int i=0;i<testy.Count;i++)
			{
				listView1.Items.Add((string)testy[i]);
				listView1.Items[i].SubItems.Add(hodnotaPot.ToString());
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonVzad = new System.Windows.Forms.Button();
			this.buttonVpred = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.radioButton8 = new System.Windows.Forms.RadioButton();
			this.radioButton7 = new System.Windows.Forms.RadioButton();
			this.radioButton6 = new System.Windows.Forms.RadioButton();
			this.radioButton5 = new System.Windows.Forms.RadioButton();
			this.radioButton4 = new System.Windows.Forms.RadioButton();
			this.radioButton3 = new System.Windows.Forms.RadioButton();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonVzad
			// 
			this.buttonVzad.Location = new System.Drawing.Point(16, 232);
			this.buttonVzad.Name = "buttonVzad";
			this.buttonVzad.TabIndex = 1;
			this.buttonVzad.Text = "<<";
			this.buttonVzad.Click += new System.EventHandler(this.PredchoziTest);
			// 
			// buttonVpred
			// 
			this.buttonVpred.Location = new System.Drawing.Point(112, 232);
			this.buttonVpred.Name = "buttonVpred";
			this.buttonVpred.TabIndex = 0;
			this.buttonVpred.Text = ">>";
			this.buttonVpred.Click += new System.EventHandler(this.DalsiTest);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonCancel.Location = new System.Drawing.Point(216, 232);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Konec";
			// 
			// listView1
			// 
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader1,
																						this.columnHeader2});
			this.listView1.Location = new System.Drawing.Point(8, 8);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(296, 216);
			this.listView1.TabIndex = 3;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Název testu";
			this.columnHeader1.Width = 200;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Hodnota pot.";
			this.columnHeader2.Width = 80;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.radioButton8);
			this.groupBox1.Controls.Add(this.radioButton7);
			this.groupBox1.Controls.Add(this.radioButton6);
			this.groupBox1.Controls.Add(this.radioButton5);
			this.groupBox1.Controls.Add(this.radioButton4);
			this.groupBox1.Controls.Add(this.radioButton3);
			this.groupBox1.Controls.Add(this.radioButton2);
			this.groupBox1.Controls.Add(this.radioButton1);
			this.groupBox1.Location = new System.Drawing.Point(312, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(80, 216);
			this.groupBox1.TabIndex = 9;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Kmitočet";
			// 
			// radioButton8
			// 
			this.radioButton8.Location = new System.Drawing.Point(8, 184);
			this.radioButton8.Name = "radioButton8";
			this.radioButton8.Size = new System.Drawing.Size(64, 24);
			this.radioButton8.TabIndex = 7;
			this.radioButton8.Text = "8 kHz";
			// 
			// radioButton7
			// 
			this.radioButton7.Location = new System.Drawing.Point(8, 160);
			this.radioButton7.Name = "radioButton7";
			this.radioButton7.Size = new System.Drawing.Size(64, 24);
			this.radioButton7.TabIndex = 6;
			this.radioButton7.Text = "4 kHz";
			// 
			// radioButton6
			// 
			this.radioButton6.Location = new System.Drawing.Point(8, 136);
			this.radioButton6.Name = "radioButton6";
			this.radioButton6.Size = new System.Drawing.Size(64, 24);
			this.radioButton6.TabIndex = 5;
			this.radioButton6.Text = "2 kHz";
			// 
			// radioButton5
			// 
			this.radioButton5.Location = new System.Drawing.Point(8, 112);
			this.radioButton5.Name = "radioButton5";
			this.radioButton5.Size = new System.Drawing.Size(64, 24);
			this.radioButton5.TabIndex = 4;
			this.radioButton5.Text = "1 kHz";
			// 
			// radioButton4
			// 
			this.radioButton4.Location = new System.Drawing.Point(8, 88);
			this.radioButton4.Name = "radioButton4";
			this.radioButton4.Size = new System.Drawing.Size(64, 24);
			this.radioButton4.TabIndex = 3;
			this.radioButton4.Text = "500 Hz";
			// 
			// radioButton3
			// 
			this.radioButton3.Location = new System.Drawing.Point(8, 64);
			this.radioButton3.Name = "radioButton3";
			this.radioButton3.Size = new System.Drawing.Size(64, 24);
			this.radioButton3.TabIndex = 2;
			this.radioButton3.Text = "250 Hz";
			// 
			// radioButton2
			// 
			this.radioButton2.Location = new System.Drawing.Point(8, 40);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size(64, 24);
			this.radioButton2.TabIndex = 1;
			this.radioButton2.Text = "125 Hz";
			// 
			// radioButton1
			// 
			this.radioButton1.Checked = true;
			this.radioButton1.Location = new System.Drawing.Point(8, 16);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(64, 24);
			this.radioButton1.TabIndex = 0;
			this.radioButton1.TabStop = true;
			this.radioButton1.Text = "67,5 Hz";
			// 
			// FormKompletniTesty
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(402, 266);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonVpred);
			this.Controls.Add(this.buttonVzad);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.Name = "FormKompletniTesty";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "FormKompletniTesty";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormKompletniTesty_KeyPress);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void DalsiTest(object sender, System.EventArgs e)
		{
			if(listView1.Items.Count>0)
			{
				// Clears the highlight from every row before the new one is marked, so only one
				// row is cyan at a time.
				for(int j=0;j<listView1.Items.Count;j++)
					listView1.Items[j].BackColor=Color.White;
			}
			poradiTestu++;
			// Stepping past the last row wraps back to row 0.
			if(poradiTestu==testy.Count) poradiTestu=0;
			
			//vyhledat zadanou hodnotu kmitočtu
			int hodnotaKmit=0;
			// Controls sit in the group in the order they were added, radioButton8 first, so index
			// i maps to 7-i: the checked 67,5 Hz button (radioButton1, index 7) gives 0 and 8 kHz
			// (index 0) gives 7; with none checked the value stays 0.
			for (int i=0;i<groupBox1.Controls.Count;i++)
			{
				RadioButton rb=(RadioButton)groupBox1.Controls[i];
				if(rb.Checked)
				{
					hodnotaKmit=7-i;
					break;
				}
			}

			listView1.Items[poradiTestu].BackColor=Color.Cyan;
			ProvedTest(listView1.Items[poradiTestu].Text,hodnotaPot,hodnotaKmit);
		}
		private void PredchoziTest(object sender, System.EventArgs e)
		{
			for(int j=0;j<listView1.Items.Count;j++)
				listView1.Items[j].BackColor=Color.White;
			poradiTestu--;
			// Stepping back from row 0, or from the initial -1, wraps to the last row.
			if(poradiTestu<0) poradiTestu=testy.Count-1;
			
			//vyhledat zadanou hodnotu kmitočtu
			int hodnotaKmit=0;
			// Same frequency lookup as in DalsiTest, giving 0 for 67,5 Hz up to 7 for 8 kHz.
			for (int i=0;i<groupBox1.Controls.Count;i++)
			{
				RadioButton rb=(RadioButton)groupBox1.Controls[i];
				if(rb.Checked)
				{
					hodnotaKmit=7-i;
					break;
				}
			}

			listView1.Items[poradiTestu].BackColor=Color.Cyan;
			ProvedTest(listView1.Items[poradiTestu].Text,hodnotaPot,hodnotaKmit);
		}
		/// <summary>
		/// Each name is compared by value against every constant in turn, with no else, so a name
		/// matching none of them runs nothing; tests that use a level and frequency get true plus
		/// both values, the rest take no arguments.
		/// </summary>
		private void ProvedTest(string nazevTestu,int hodnota,int hodnotaKmit)
		{
			if(nazevTestu==nacKonst.TEST_NAPETOVA_KALIBRACE) episMediator.NapetovaKalibraceVnitrniNapeti();
			if(nazevTestu==nacKonst.TEST_ZESILOVACE_U_RIDICE) episMediator.TestZesilovaceURidice(true,hodnota,hodnotaKmit);
			if(nazevTestu==nacKonst.TEST_ZESILOVACE_DO_VOZU)  episMediator.TestZesilovaceDoVozu(true,hodnota,hodnotaKmit);
			if(nazevTestu==nacKonst.TEST_STREDOVE_NAPETI_ZESILOVACE_DO_VOZU) episMediator.StredoveNapetiZesilovaceDoVozu();
			if(nazevTestu==nacKonst.TEST_ZESILOVACE_VNE_VOZU_PREDNI) episMediator.TestZesilovaceVneVozuPredni(true,hodnota,hodnotaKmit);
			if(nazevTestu==nacKonst.TEST_ZESILOVACE_VNE_VOZU_ZADNI) episMediator.TestZesilovaceVneVozuZadni(true,hodnota,hodnotaKmit);
			if(nazevTestu==nacKonst.TEST_MIKROFON_RIDICE_DO_VOZU) episMediator.PropojenMikrofonRidiceDoVozu(true,hodnota,hodnotaKmit);
			if(nazevTestu==nacKonst.TEST_MIKROFON_RIDICE_VNE_VOZU) episMediator.PropojenMikrofonRidiceVneVozu(true,hodnota,hodnotaKmit);
			if(nazevTestu==nacKonst.TEST_MIKROFONU_PRO_SNIMANI_HLUKU_POZADI) episMediator.TestMikrofonuSnimaniHlukuPozadi();
			if(nazevTestu==nacKonst.TEST_RUCHOVY_MIKROFON_FILTROVANA_SLOZKA) episMediator.RuchovyMikrofonFiltrovanaSlozka();
			if(nazevTestu==nacKonst.TEST_RADIOSTANICE_DO_REPRO_RIDICE_PRES_AD_DA) episMediator.TestVstupuPresADDA();
			if(nazevTestu==nacKonst.TEST_RADIOSTANICE_DO_REPRO_RIDICE_PRES_HP) episMediator.TestVstupuPresHorniPropust();
			if(nazevTestu==nacKonst.TEST_VSTUPU_RADIOSTANICE) episMediator.TestVstupuPresRS();
		}
		/// <summary>
		/// Any character key, seen first through KeyPreview, advances to the next test. Space on a
		/// focused button is left to the button, which clicks itself.
		/// </summary>
		private void FormKompletniTesty_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == ' ' && this.ActiveControl is Button) return;
			// Sender and event arguments are passed as null because DalsiTest never reads them.
			DalsiTest(null,null);
		}
	}
}
