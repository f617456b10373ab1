/*
 * A modal dialog lets the user choose which chips to work on: all of them, the flash-disk chips, a
 * range, a comma-separated list, or an earlier choice from the history kept in ParametryEpis.
 * zmenVyberChipu enables only the controls of the checked mode, OK checks a range before closing,
 * and the caller then reads the result through VybraneChipy. VybraneChipy turns the checked mode
 * into an ArrayList of byte chip numbers. In the all, range and list modes, each call adds one
 * more history entry.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Timers;
using EPIS;
using System.IO;

namespace EPservis
{
	/// <summary>
	/// Summary description for VyberChipyForm.
	/// </summary>
	public class VyberChipyForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton vyberChipuradio;
		private System.Windows.Forms.RadioButton vsechnyChipyradio;
		private System.Windows.Forms.NumericUpDown chipyDoUpDown;
		private System.Windows.Forms.NumericUpDown chipyOdUpDown;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.RadioButton radioButtonChipyJednotlive;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private ListView listView1;
		private RadioButton radioButtonHistorie;
        private ColumnHeader columnHeader1;
        private RadioButton radioButtonFlashDisk;
		private NacteneKonstanty nacKonst = new NacteneKonstanty();
		private ParametryEpis parametryEpis = null;
        /// <summary>
        /// When true, the all-chips choice keeps only chip numbers that have a matching
        /// &lt;n&gt;.chp file in the current directory.
        /// </summary>
        private bool chipyDleSouboru = false;

		/// <summary>
		/// Builds the chip-choice dialog. The history list always gets five entries from
		/// ParametryEpis, and the flash-disk option is shown only when mazaniChipu is true and the
		/// unit is not Typ_236.
		/// </summary>
		public VyberChipyForm(ParametryEpis parametryJednotkyEpis, bool achipyDleSouboru, NacteneKonstanty nac, bool mazaniChipu)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			nacKonst = nac;
			this.parametryEpis = parametryJednotkyEpis;
			// Typ_236 units get an upper limit of 15 on the "to" box only, and the all-chips
			// option moves down 10 pixels.
			if (this.parametryEpis.TypJednotky == TypyJednotky.Typ_236)
			{
				this.radioButtonFlashDisk.Visible = false;
				vsechnyChipyradio.Top += 10;
				chipyDoUpDown.Maximum = 15;				
			}
            // Typ_236 has no flash disk, so mazaniChipu shows the option only for other types.
            this.radioButtonFlashDisk.Visible = mazaniChipu && this.parametryEpis.TypJednotky != TypyJednotky.Typ_236;
            this.chipyDleSouboru = achipyDleSouboru;

			for (int i = 0; i < Konstanty.POCET_HISTORIE_VYBERU_CHIPU; i++)
				listView1.Items.Add(parametryEpis.ZaznamHistorieVyberuChipu(i));			
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.radioButtonChipyJednotlive = new System.Windows.Forms.RadioButton();
            this.vyberChipuradio = new System.Windows.Forms.RadioButton();
            this.vsechnyChipyradio = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.chipyDoUpDown = new System.Windows.Forms.NumericUpDown();
            this.chipyOdUpDown = new System.Windows.Forms.NumericUpDown();
            this.radioButtonHistorie = new System.Windows.Forms.RadioButton();
            this.radioButtonFlashDisk = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chipyDoUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chipyOdUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(264, 240);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 24);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(352, 240);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 24);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButtonFlashDisk);
            this.groupBox1.Controls.Add(this.listView1);
            this.groupBox1.Controls.Add(this.textBox1);
            this.groupBox1.Controls.Add(this.radioButtonChipyJednotlive);
            this.groupBox1.Controls.Add(this.vyberChipuradio);
            this.groupBox1.Controls.Add(this.vsechnyChipyradio);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.chipyDoUpDown);
            this.groupBox1.Controls.Add(this.chipyOdUpDown);
            this.groupBox1.Controls.Add(this.radioButtonHistorie);
            this.groupBox1.Location = new System.Drawing.Point(8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(424, 224);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            // 
            // listView1
            // 
            this.listView1.BackColor = System.Drawing.SystemColors.Control;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listView1.Enabled = false;
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView1.Location = new System.Drawing.Point(224, 56);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(184, 152);
            this.listView1.TabIndex = 20;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.columnHeader1.Width = 180;
            // 
            // textBox1
            // 
            this.textBox1.Enabled = false;
            this.textBox1.Location = new System.Drawing.Point(16, 184);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(184, 20);
            this.textBox1.TabIndex = 19;
            this.textBox1.Text = "";
            // 
            // radioButtonChipyJednotlive
            // 
            this.radioButtonChipyJednotlive.Location = new System.Drawing.Point(16, 152);
            this.radioButtonChipyJednotlive.Name = "radioButtonChipyJednotlive";
            this.radioButtonChipyJednotlive.Size = new System.Drawing.Size(192, 24);
            this.radioButtonChipyJednotlive.TabIndex = 18;
            this.radioButtonChipyJednotlive.Text = "Čipy jednolivě (oddělené čárkou)";
            this.radioButtonChipyJednotlive.CheckedChanged += new System.EventHandler(this.zmenVyberChipu);
            // 
            // vyberChipuradio
            // 
            this.vyberChipuradio.Location = new System.Drawing.Point(16, 80);
            this.vyberChipuradio.Name = "vyberChipuradio";
            this.vyberChipuradio.TabIndex = 17;
            this.vyberChipuradio.Text = "Rozmezí čipů";
            this.vyberChipuradio.CheckedChanged += new System.EventHandler(this.zmenVyberChipu);
            // 
            // vsechnyChipyradio
            // 
            this.vsechnyChipyradio.Checked = true;
            this.vsechnyChipyradio.Location = new System.Drawing.Point(16, 24);
            this.vsechnyChipyradio.Name = "vsechnyChipyradio";
            this.vsechnyChipyradio.TabIndex = 16;
            this.vsechnyChipyradio.TabStop = true;
            this.vsechnyChipyradio.Text = "Všechny čipy";
            this.vsechnyChipyradio.CheckedChanged += new System.EventHandler(this.zmenVyberChipu);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(120, 120);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(24, 16);
            this.label2.TabIndex = 15;
            this.label2.Text = "do:";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 120);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 16);
            this.label1.TabIndex = 14;
            this.label1.Text = "Čipy od:";
            // 
            // chipyDoUpDown
            // 
            this.chipyDoUpDown.Enabled = false;
            this.chipyDoUpDown.Location = new System.Drawing.Point(144, 120);
            this.chipyDoUpDown.Maximum = new decimal(new int[] {
            63,
            0,
            0,
            0});
            this.chipyDoUpDown.Name = "chipyDoUpDown";
            this.chipyDoUpDown.Size = new System.Drawing.Size(56, 20);
            this.chipyDoUpDown.TabIndex = 13;
            // 
            // chipyOdUpDown
            // 
            this.chipyOdUpDown.CausesValidation = false;
            this.chipyOdUpDown.Enabled = false;
            this.chipyOdUpDown.Location = new System.Drawing.Point(64, 120);
            this.chipyOdUpDown.Maximum = new decimal(new int[] {
            63,
            0,
            0,
            0});
            this.chipyOdUpDown.Name = "chipyOdUpDown";
            this.chipyOdUpDown.Size = new System.Drawing.Size(56, 20);
            this.chipyOdUpDown.TabIndex = 12;
            // 
            // radioButtonHistorie
            // 
            this.radioButtonHistorie.Location = new System.Drawing.Point(224, 24);
            this.radioButtonHistorie.Name = "radioButtonHistorie";
            this.radioButtonHistorie.Size = new System.Drawing.Size(192, 24);
            this.radioButtonHistorie.TabIndex = 19;
            this.radioButtonHistorie.Text = "Historie výběru čipů";
            this.radioButtonHistorie.CheckedChanged += new System.EventHandler(this.radioButtonHistorie_CheckedChanged);
            // 
            // radioButtonFlashDisk
            // 
            this.radioButtonFlashDisk.Location = new System.Drawing.Point(16, 48);
            this.radioButtonFlashDisk.Name = "radioButtonFlashDisk";
            this.radioButtonFlashDisk.TabIndex = 21;
            this.radioButtonFlashDisk.Text = "Jen flashdisk";
            this.radioButtonFlashDisk.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // VyberChipyForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(442, 280);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VyberChipyForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chipyDoUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chipyOdUpDown)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Only range mode is checked here; a bad list is found later, when VybraneChipy
				// parses it after the dialog has closed.
				if (vyberChipuradio.Checked) //je-li vybráno rozpězí, zkontroluji jestli je v pořádku
				{
					if (chipyOdUpDown.Value > chipyDoUpDown.Value)
						throw new Exception(nacKonst.CHYBA_CHIP_OD_VETSI_NEZ_DO);
				}
			
				// Setting DialogResult closes the modal dialog; when the range check throws, it
				// stays unset and the dialog stays open.
				DialogResult = DialogResult.OK;
			}
			catch(Exception ed)
			{
				MessageBox.Show(ed.Message, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Handles CheckedChanged of the all, range and list radios; it tests the current states
		/// rather than the sender, so whichever radio raised the event, the controls end up
		/// matching the checked mode. The flash-disk mode has no branch here.
		/// </summary>
		private void zmenVyberChipu(object sender, System.EventArgs e)
		{
			if (vyberChipuradio.Checked)
			{
				textBox1.Enabled = false;
				listView1.Enabled = false;
				listView1.BackColor = SystemColors.Control;
				chipyDoUpDown.Enabled = true;
				chipyOdUpDown.Enabled = true;
			}

			if (radioButtonHistorie.Checked)
			{
				textBox1.Enabled = false;
				listView1.Enabled = true;
				listView1.BackColor = SystemColors.Window;
				chipyDoUpDown.Enabled = false;
				chipyOdUpDown.Enabled = false;
			}

			if (vsechnyChipyradio.Checked)
			{
				textBox1.Enabled = false;
				listView1.Enabled = false;
				listView1.BackColor = SystemColors.Control;
				chipyDoUpDown.Enabled = false;
				chipyOdUpDown.Enabled = false;
			}

			if (radioButtonChipyJednotlive.Checked)
			{
				textBox1.Enabled = true;
				listView1.Enabled = false;
				listView1.BackColor = SystemColors.Control;
				chipyDoUpDown.Enabled = false;
				chipyOdUpDown.Enabled = false;
			}
		}
	    
		public ArrayList VybraneChipy()
		{
			ArrayList chipyproVraceni=new ArrayList();
			char[] chipyStr;
			byte i;

			// Typ_236 counts up to PocetChipu, other types up to PocetChipuProPraci; the bound is
			// exclusive, so a count of 16 gives chips 0 to 15.
			if (vsechnyChipyradio.Checked)
			{
				if (parametryEpis.TypJednotky != TypyJednotky.Typ_236)
				{
					for(i=0; i < parametryEpis.PocetChipuProPraci; i++)//vse
					{
                        if (chipyDleSouboru)
                        {
                            if (File.Exists(i.ToString() + ".chp"))
                            {
                                chipyproVraceni.Add(i);
                            }
                        }
                        else
                            chipyproVraceni.Add(i);                        
					}
				}
				else
				{
					for(i=0; i < parametryEpis.PocetChipu; i++)//vse
					{
                        if (chipyDleSouboru)
                        {
                            if (File.Exists(i.ToString() + ".chp"))
                            {
                                chipyproVraceni.Add(i);
                            }
                        }
                        else
						    chipyproVraceni.Add(i);
					}
				}

				//vlozim novy zaznam polozky vybrane
				parametryEpis.VlozNovyZaznamHistorieVyberuChipu(nacKonst.VSECHNY_CHIPY);

				return chipyproVraceni;
			}
			else if (radioButtonFlashDisk.Checked)
			{
				// Fixed chips 48 to 63 whatever the unit type, and no history entry is added.
				for(i = 48; i<64; i++)
					chipyproVraceni.Add(i);

				return chipyproVraceni;
			}
			else
				if (vyberChipuradio.Checked)
			{
				// Both ends are inclusive: 3 to 5 gives 3, 4 and 5, stored in history as "3,4,5".
				for(i=(byte)chipyOdUpDown.Value; i<(byte)chipyDoUpDown.Value+1; i++)
					chipyproVraceni.Add(i);
			
				//vlozim novy zaznam polozky vybrane
				parametryEpis.VlozNovyZaznamHistorieVyberuChipu(ArrayListToString(chipyproVraceni));

				return chipyproVraceni;
			}
			else
				if (radioButtonChipyJednotlive.Checked)
			{
				chipyStr = textBox1.Text.ToCharArray();

				chipyproVraceni = ChipyStringToArrayList(chipyStr);
				// An empty result, from blank text or a parse error, adds no history entry.
				if (chipyproVraceni.Count != 0)
					parametryEpis.VlozNovyZaznamHistorieVyberuChipu(ArrayListToString(chipyproVraceni));
				return chipyproVraceni;
			}
			else
				if (radioButtonHistorie.Checked)
			{
				// Nothing selected gives an empty list.
				if (listView1.SelectedItems.Count == 0)
				{
					chipyproVraceni.Clear();
					return chipyproVraceni;
				}

				string cosecist = listView1.SelectedItems[0].Text;

				// The "all chips" history entry gives the same chips as the radio option.
				if (cosecist == nacKonst.VSECHNY_CHIPY)
				{
					for(i=0; i < (parametryEpis.TypJednotky != TypyJednotky.Typ_236 ? parametryEpis.PocetChipuProPraci : parametryEpis.PocetChipu); i++)//vse
					{
						if (!chipyDleSouboru || File.Exists(i.ToString() + ".chp"))
						{
							chipyproVraceni.Add(i);
						}
					}
					return chipyproVraceni;
				}

				// Other entries hold the comma text written by ArrayListToString and are parsed
				// back; choosing from history adds no new entry.
				chipyStr = cosecist.ToCharArray();

				chipyproVraceni = ChipyStringToArrayList(chipyStr);
				return chipyproVraceni;
			}
			else
			{
				chipyproVraceni.Clear();
				return chipyproVraceni;
			}
		}

		/// <summary>
		/// Joins the items with commas and no spaces; an empty list gives an empty string.
		/// </summary>
		private string ArrayListToString(ArrayList chipList)
		{
			string retString = "";
			for(int i = 0; i < chipList.Count; i++)
			{
				if (i!=0)
					retString += ",";
				retString += chipList[i].ToString();
			}
			return retString;
		}

		/// <summary>
		/// Parses text like "1,5,12" into bytes. An empty field, as in "1,,2", or a number that
		/// isn't a byte shows a format error. Values from PocetChipu up show a range error. Either
		/// error returns an empty list.
		/// </summary>
		public ArrayList ChipyStringToArrayList(char[] pomStr)
		{
			string pomString="";
			byte pomInt=0;

			ArrayList chipySeznam = new ArrayList();
			
			try
			{
				for(int i = 0; i < pomStr.Length; i++)
				{					
					if (pomStr[i] == ',')
					{
						// Each comma closes a field, and the field is range-checked before it is
						// added, so one bad field discards the whole list.
						pomInt=Convert.ToByte(pomString);
						// Chips run from 0 to PocetChipu - 1.
						if (pomInt >= parametryEpis.PocetChipu)
							throw new Exception("mimo");
						chipySeznam.Add(pomInt);
						pomString="";
					}
					else
					{
						pomString += pomStr[i];
					}
				}
				// A trailing comma leaves pomString empty, so "1,2," is accepted as 1 and 2;
				// duplicates such as "3,3" are kept.
				if (pomString != "")
				{
					pomInt=Convert.ToByte(pomString);
					if (pomInt >= parametryEpis.PocetChipu)
						throw new Exception("mimo");
					chipySeznam.Add(pomInt);
				}
			
				return chipySeznam;
			}
			catch(Exception e)
			{
				// "mimo" is the range-error signal thrown above; any other exception counts as a
				// format error.
				if (e.Message=="mimo")
					MessageBox.Show(nacKonst.CHYBA_CHIP_MIMO_ROZSAH, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
				else
					MessageBox.Show(nacKonst.CHYBA_FORMAT, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			chipySeznam.Clear();
			return chipySeznam;
		}

		/// <summary>
		/// Reads and sets the dialog's title bar text.
		/// </summary>
		public string TextHlavicka
		{
			get
			{
				return this.Text;
			}
			set
			{
				this.Text = value;
			}
		}

		private void radioButtonHistorie_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void radioButton1_CheckedChanged(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Sets one upper limit on both range boxes, replacing the 63 from InitializeComponent and
		/// the Typ_236 limit of 15 when set after construction.
		/// </summary>
		public int MaximumChipu
		{
			set
			{
                chipyOdUpDown.Maximum = value;
                chipyDoUpDown.Maximum = value;
			}
		}
		/// <summary>
		/// Sets one lower limit on both range boxes.
		/// </summary>
		public int MinimumChipu
		{
			set
			{
                chipyOdUpDown.Minimum = value;
                chipyDoUpDown.Minimum = value;
			}
		}
	
	}
}
