/*
 * Shows and drives single-bit inputs and outputs on two I/O ports, at addresses 0x3C0 and 0x80,
 * through the EpisMediator. Every 350 ms, timer1 re-reads both ports and writes each row's bit
 * into the value column of the two input lists. Checking a box in an output list rebuilds the
 * whole output word from all its boxes and writes it. Two other timers move a single set bit
 * across the outputs as an LED test, and two buttons set or clear all outputs at once.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Timers;
using EPISdotNET;
using EPISdotNET.Registry;


namespace EPservis
{
	/// <summary>
	/// Summary description for FormKonektory.
	/// </summary>
	public class FormKonektory : Form
	{
	private NacteneKonstanty nacKonst;

	public const ushort adrK109 = 0x3C0;
	public const ushort adrK801 = 0x80;
	/// <summary>
	/// Hold the one-hot word that the LED test writes next; each is reset to 1 when its test
	/// starts.
	/// </summary>
	private ushort hadK109, hadK801;

	private EPISRegister episText;
	private EpisMediator episMediator;

		private GroupBox groupBox1;
		private ListView listView2;
		private ColumnHeader columnHeader3;
		private ColumnHeader columnHeader4;
		private ListView listView1;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader Hodnota;
		private Label label1;
		private GroupBox groupBox2;
		private Label label2;
		private ColumnHeader columnHeader10;
		private ColumnHeader columnHeader11;
		private ColumnHeader columnHeader7;
		private ColumnHeader columnHeader8;
		private ColumnHeader columnHeader9;
		private ColumnHeader columnHeader12;
		private ColumnHeader columnHeader5;
		private ColumnHeader columnHeader6;
		private ColumnHeader columnHeader13;
		private ListView listView3;
		private ListView listView4;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Timers.Timer timer1;
		private System.Timers.Timer timer2;
		private System.Timers.Timer timer3;
		/// <summary>
		/// True means the next click on the test button starts the LED test; each click flips it.
		/// </summary>
		private bool spustitK109 = true;
		private bool spustitK801 = true;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Button button4;
		/// <summary>
		/// True means the next click on the matching "all" button sets the outputs rather than
		/// clearing them.
		/// </summary>
		private bool oznacK109 = true;
		private bool oznacK801 = true;  // true=oznacit, false=odznacit

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// InitializeComponent must run first, because NactiTexty and the two reads index into list
		/// rows created there.
		/// </summary>
		public FormKonektory(EpisMediator epmed, EPISRegister epText, NacteneKonstanty nac)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			nacKonst=nac;

			episMediator=epmed;
			episText=epText;
			NactiTexty();
			NactiPortK109();
			NactiPortK801();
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
				// The timers are built without the components container, so they are disposed here
				// explicitly.
				timer1.Dispose();
				timer2.Dispose();
				timer3.Dispose();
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
			this.timer1 = new System.Timers.Timer();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.button3 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.listView2 = new System.Windows.Forms.ListView();
			this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.Hodnota = new System.Windows.Forms.ColumnHeader();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.button4 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.listView4 = new System.Windows.Forms.ListView();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader13 = new System.Windows.Forms.ColumnHeader();
			this.listView3 = new System.Windows.Forms.ListView();
			this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
			this.label2 = new System.Windows.Forms.Label();
			this.timer2 = new System.Timers.Timer();
			this.timer3 = new System.Timers.Timer();
			((System.ComponentModel.ISupportInitialize)(this.timer1)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.timer2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timer3)).BeginInit();
			this.SuspendLayout();
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 350;
			this.timer1.SynchronizingObject = this;
			this.timer1.Elapsed += new System.Timers.ElapsedEventHandler(this.timer1_Elapsed);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.button3,
																					this.button1,
																					this.label1,
																					this.listView2,
																					this.listView1});
			this.groupBox1.Location = new System.Drawing.Point(0, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(400, 488);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Konektor K 109  (K 106)";
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(48, 456);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(136, 23);
			this.button3.TabIndex = 6;
			this.button3.Text = "Nahodit vše(kromě D10)";
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(256, 456);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(112, 23);
			this.button1.TabIndex = 5;
			this.button1.Text = "Otestovat na LED";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 432);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(376, 32);
			this.label1.TabIndex = 4;
			this.label1.Text = "S piny 8 (Rx-AUD), 20 (TxAUD) a 21 (GND) nelze pracovat.";
			// 
			// listView2
			// 
			this.listView2.CheckBoxes = true;
			this.listView2.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader11,
																						this.columnHeader3,
																						this.columnHeader4});
			this.listView2.FullRowSelect = true;
			this.listView2.GridLines = true;
			this.listView2.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D0",
																																			  "25",
																																			  "Výstup pro řízení volby kanálu"}, -1) { StateImageIndex = 0 },
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D1",
																																			  "12",
																																			  "Výstup pro řízení volby kanálu"}, -1) { StateImageIndex = 0 },
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D2",
																																			  "24",
																																			  "Výstup pro řízení volby kanálu"}, -1) { StateImageIndex = 0 },
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D3",
																																			  "11",
																																			  "Výstup pro řízení klíčování radiostanice"}, -1) { StateImageIndex = 0 },
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D4",
																																			  "23",
																																			  "Výstup pro indikaci směru stavění výhybky"}, -1) { StateImageIndex = 0 },
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D5",
																																			  "10",
																																			  "Výstup pro řízení volby kanálu"}, -1) { StateImageIndex = 0 },
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D6",
																																			  "22",
																																			  "Řídící signál BSV_TR - vysílání dat do smyčky"}, -1) { StateImageIndex = 0 },
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D7",
																																			  "9",
																																			  "Výstup pro indikaci směru stavění výhybek"}, -1) { StateImageIndex = 0 },
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D8",
																																			  "19",
																																			  "Výstup pro indikaci směru stavění výhybky"}, -1) { StateImageIndex = 0 },
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D9",
																																			  "7",
																																			  "Výstup pro indikaci směru stavění výhybky"}, -1) { StateImageIndex = 0 },
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D10",
																																			  "13",
																																			  "Výstup +5V pro napájení periferií"}, -1) { StateImageIndex = 0 }});
			this.listView2.Location = new System.Drawing.Point(8, 208);
			this.listView2.Name = "listView2";
			this.listView2.Size = new System.Drawing.Size(376, 216);
			this.listView2.TabIndex = 3;
			this.listView2.View = System.Windows.Forms.View.Details;
			this.listView2.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listView2_ItemCheck);
			// 
			// columnHeader11
			// 
			this.columnHeader11.Text = "Bit výstupu";
			this.columnHeader11.Width = 67;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Číslo pinu";
			this.columnHeader3.Width = 62;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Popis výstupu";
			this.columnHeader4.Width = 243;
			// 
			// listView1
			// 
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader1,
																						this.columnHeader10,
																						this.columnHeader2,
																						this.Hodnota});
			this.listView1.GridLines = true;
			this.listView1.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D0",
																																			  "1",
																																			  "Klíčování",
																																			  ""}, -1),
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D1",
																																			  "14",
																																			  "Rozhlas do vozu",
																																			  ""}, -1),
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D2",
																																			  "2",
																																			  "Tlačítko rozhlas",
																																			  ""}, -1),
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D3",
																																			  "15",
																																			  "Tlačítko přepadení vozu",
																																			  ""}, -1),
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D4",
																																			  "3",
																																			  "RI-5",
																																			  ""}, -1),
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D5",
																																			  "16",
																																			  "Výhybka napravo",
																																			  ""}, -1),
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D6",
																																			  "4",
																																			  "Tlačítko pro stavění výhybek",
																																			  ""}, -1),
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D7",
																																			  "17",
																																			  "Tlačítko \"Červená\" u výhybek pro TB",
																																			  ""}, -1),
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D13",
																																			  "5",
																																			  "Hlášení od nevidomého",
																																			  ""}, -1),
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D14",
																																			  "18",
																																			  "Hlášení od nevidomého",
																																			  ""}, -1),
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D15",
																																			  "6",
																																			  "Nosná od radiostanice",
																																			  ""}, -1)});
			this.listView1.Location = new System.Drawing.Point(8, 24);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(376, 184);
			this.listView1.TabIndex = 2;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Bit vstupu";
			// 
			// columnHeader10
			// 
			this.columnHeader10.Text = "Číslo pinu";
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Popis vstupu";
			this.columnHeader2.Width = 196;
			// 
			// Hodnota
			// 
			this.Hodnota.Text = "Hodnota";
			this.Hodnota.Width = 56;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.button4,
																					this.button2,
																					this.listView4,
																					this.listView3,
																					this.label2});
			this.groupBox2.Location = new System.Drawing.Point(408, 8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(400, 488);
			this.groupBox2.TabIndex = 5;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Konektor K 801";
			// 
			// button4
			// 
			this.button4.Location = new System.Drawing.Point(48, 456);
			this.button4.Name = "button4";
			this.button4.TabIndex = 8;
			this.button4.Text = "Nahodit vše";
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(272, 456);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(112, 23);
			this.button2.TabIndex = 7;
			this.button2.Text = "Otestovat na LED";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// listView4
			// 
			this.listView4.CheckBoxes = true;
			this.listView4.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader5,
																						this.columnHeader6,
																						this.columnHeader13});
			this.listView4.FullRowSelect = true;
			this.listView4.GridLines = true;
			this.listView4.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D0",
																																			  "25",
																																			  "Jednobitový výstup"}, -1) { StateImageIndex = 0 },
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D1",
																																			  "12",
																																			  "Výstup pro řízení"}, -1) { StateImageIndex = 0 },
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D2",
																																			  "24",
																																			  "Jednobitový výstup"}, -1) { StateImageIndex = 0 },
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D3",
																																			  "11",
																																			  "Žádost o sběrnici RS 485 pro PP"}, -1) { StateImageIndex = 0 },
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D4",
																																			  "23",
																																			  "Signalizace odesílání odhlašovací zprávy vozidla"}, -1) { StateImageIndex = 0 },
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D5",
																																			  "10",
																																			  "Aktivuje jednotku PJI - řízení"}, -1) { StateImageIndex = 0 }});
			this.listView4.Location = new System.Drawing.Point(8, 208);
			this.listView4.Name = "listView4";
			this.listView4.Size = new System.Drawing.Size(376, 216);
			this.listView4.TabIndex = 6;
			this.listView4.View = System.Windows.Forms.View.Details;
			this.listView4.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listView4_ItemCheck);
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Bit výstupu";
			this.columnHeader5.Width = 67;
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "Číslo pinu";
			this.columnHeader6.Width = 62;
			// 
			// columnHeader13
			// 
			this.columnHeader13.Text = "Popis výstupu";
			this.columnHeader13.Width = 243;
			// 
			// listView3
			// 
			this.listView3.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader7,
																						this.columnHeader8,
																						this.columnHeader9,
																						this.columnHeader12});
			this.listView3.GridLines = true;
			this.listView3.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D0",
																																			  "1",
																																			  "Vstup \"Handshake\" od pal. počítače",
																																			  ""}, -1),
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D2",
																																			  "2",
																																			  "Budoucí vypnutí napájení",
																																			  ""}, -1),
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D3",
																																			  "15",
																																			  "Vstup spínaný k zemi",
																																			  ""}, -1),
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D4",
																																			  "3",
																																			  "Vstup spínaný k zemi",
																																			  ""}, -1),
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D5",
																																			  "16",
																																			  "Vstup spínaný k zemi",
																																			  ""}, -1),
																					  new System.Windows.Forms.ListViewItem(new string[] {
																																			  "D6",
																																			  "4",
																																			  "Vstup spínaný k zemi",
																																			  ""}, -1)});
			this.listView3.Location = new System.Drawing.Point(8, 24);
			this.listView3.Name = "listView3";
			this.listView3.Size = new System.Drawing.Size(376, 184);
			this.listView3.TabIndex = 5;
			this.listView3.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader7
			// 
			this.columnHeader7.Text = "Bit vstupu";
			// 
			// columnHeader8
			// 
			this.columnHeader8.Text = "Číslo pinu";
			// 
			// columnHeader9
			// 
			this.columnHeader9.Text = "Popis vstupu";
			this.columnHeader9.Width = 196;
			// 
			// columnHeader12
			// 
			this.columnHeader12.Text = "Hodnota";
			this.columnHeader12.Width = 56;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 432);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(376, 32);
			this.label2.TabIndex = 4;
			this.label2.Text = "S piny 5, 6, 7, 8, 9, 13, 14, 17, 18, 19, 20, 21, 22 nelze pracovat.";
			// 
			// timer2
			// 
			this.timer2.Interval = 500;
			this.timer2.SynchronizingObject = this;
			this.timer2.Elapsed += new System.Timers.ElapsedEventHandler(this.timer2_Elapsed);
			// 
			// timer3
			// 
			this.timer3.Interval = 500;
			this.timer3.SynchronizingObject = this;
			this.timer3.Elapsed += new System.Timers.ElapsedEventHandler(this.timer3_Elapsed);
			// 
			// FormKonektory
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(832, 502);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBox1,
																		  this.groupBox2});
			this.Name = "FormKonektory";
			this.Text = "Jednobitové vstupy a výstupy";
			((System.ComponentModel.ISupportInitialize)(this.timer1)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.timer2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timer3)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void NactiPortK109()
		{
		int port,hod;

			episMediator.IORead( FormKonektory.adrK109 ,out port, false);
			for(int i=0;i<listView1.Items.Count;i++)
			{
				// Each row shows the bit its label names (row D13 shows bit 13), so hod is always
				// 0 or 1. Example: port=5, row D2 gives (5>>2)&1 = 1.
				hod=(port >> Convert.ToInt32(listView1.Items[i].Text.Substring(1))) & 1;
				listView1.Items[i].SubItems[3].Text=hod.ToString();
			}

		}

		private void NactiPortK801()
		{
		int port,hod;
			episMediator.IORead( FormKonektory.adrK801 ,out port, false);
			for(int i=0;i<listView3.Items.Count;i++)
			{
				// The row label, not the row index, selects the bit, because this list has no D1
				// row. Example: port=0x0C gives 1 for rows D2 and D3 and 0 for the others.
				hod=(port >> Convert.ToInt32(listView3.Items[i].Text.Substring(1))) & 1;
				listView3.Items[i].SubItems[3].Text=hod.ToString();
			}
		}

		/// <summary>
		/// SynchronizingObject is the form, so this runs on the UI thread and may update the lists
		/// directly.
		/// </summary>
		private void timer1_Elapsed(object sender, ElapsedEventArgs e)
		{
			NactiPortK109();
			NactiPortK801();
		}

		private void listView2_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			ushort hodnota=0;
			ushort omez=1;
			// ItemCheck fires before Checked changes. The handler unhooks itself so it can apply
			// the new state without re-entering, and the loop below then sees the new state.
			listView2.ItemCheck-=new ItemCheckEventHandler(listView2_ItemCheck);
			listView2.Items[e.Index].Checked=(e.NewValue==CheckState.Checked);
			listView2.ItemCheck+=new ItemCheckEventHandler(listView2_ItemCheck);

			// Row i maps to bit i. Example: with rows D0 and D3 checked, hodnota is 1+8=9. The
			// eleven rows cover bits 0 to 10.
			for(int i=0;i<listView2.Items.Count;i++)
			{
				if (listView2.Items[i].Checked)  hodnota|=omez;
				omez=(ushort)(omez*2);
			}
			episMediator.IOWrite( FormKonektory.adrK109 ,hodnota,true);
		}

		private void listView4_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			ushort hodnota=0;
			ushort omez=1;
			listView4.ItemCheck-=new ItemCheckEventHandler(listView4_ItemCheck);
			listView4.Items[e.Index].Checked=(e.NewValue==CheckState.Checked);
			listView4.ItemCheck+=new ItemCheckEventHandler(listView4_ItemCheck);

			// The six rows cover bits 0 to 5, so hodnota is at most 63.
			for(int i=0;i<listView4.Items.Count;i++)
			{
				if (listView4.Items[i].Checked)  hodnota|=omez;
				omez=(ushort)(omez*2);
			}
			episMediator.IOWrite( FormKonektory.adrK801 ,hodnota,true);
		}

		private void button1_Click(object sender, System.EventArgs e)
		{

			if (spustitK109)
			{
				button1.Text=nacKonst.UKONCI_TEST_LED;
				hadK109=1;
				timer2.Enabled=true;
				timer2.Start();
			}
			else
			{
				button1.Text=nacKonst.OTESTOVAT_LED;
				timer2.Stop();
				timer2.Enabled=false;
			}
			spustitK109=!spustitK109;	
		}


		/// <summary>
		/// Writes the current bit, then doubles it. After 1024 (bit 10) comes 2048, which wraps
		/// back to 1, so the test cycles through the eleven outputs every 500 ms. The check boxes
		/// are not updated.
		/// </summary>
		private void timer2_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			episMediator.IOWrite(FormKonektory.adrK109,hadK109,false);
			hadK109=(ushort)(hadK109*2);
			if (hadK109==2048) hadK109=1;
		}

		private void timer3_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			episMediator.IOWrite(FormKonektory.adrK801,hadK801,false);
			hadK801=(ushort)(hadK801*2);
			// 64 would be bit 6, so the cycle covers bits 0 to 5 only.
			if (hadK801==64)hadK801=1;
		}


		private void button2_Click(object sender, System.EventArgs e)
		{
			if (spustitK801)
			{
				button2.Text=nacKonst.UKONCI_TEST_LED;
				hadK801=1;
				timer3.Enabled=true;
				timer3.Start();
			}
			else
			{
				button2.Text=nacKonst.OTESTOVAT_LED;
				timer3.Stop();
				timer3.Enabled=false;
			}
			spustitK801=!spustitK801;
		
		}

		/// <summary>
		/// Registry DefaultValue goes into the description column and ActualValue into the pin
		/// column.
		/// </summary>
		private void NactiTexty()
		{
			for (int i=0;i<8;i++)
			{
				listView1.Items[i].SubItems[2].Text=episText.GetRegisterKey("Texty\\Jednobitove vstupy radio\\D"+i.ToString()).DefaultValue;
				listView1.Items[i].SubItems[1].Text=episText.GetRegisterKey("Texty\\Jednobitove vstupy radio\\D"+i.ToString()).ActualValue;
			}
			// Rows 8 to 10 of listView1 hold D13 to D15, so bit i is row i-5. Example: D13 is row
			// 8.
			for (int i=13;i<16;i++)
			{
				listView1.Items[i-5].SubItems[2].Text=episText.GetRegisterKey("Texty\\Jednobitove vstupy radio\\D"+i.ToString()).DefaultValue;
				listView1.Items[i-5].SubItems[1].Text=episText.GetRegisterKey("Texty\\Jednobitove vstupy radio\\D"+i.ToString()).ActualValue;
			}

			listView3.Items[0].SubItems[2].Text=episText.GetRegisterKey("Texty\\Jednobitove vstupy KORIS\\D0").DefaultValue;
			listView3.Items[0].SubItems[1].Text=episText.GetRegisterKey("Texty\\Jednobitove vstupy KORIS\\D0").ActualValue;
			// listView3 has no D1 row, so D2 to D6 sit at rows 1 to 5 (i-1).
			for (int i=2;i<7;i++)
			{
				listView3.Items[i-1].SubItems[2].Text=episText.GetRegisterKey("Texty\\Jednobitove vstupy KORIS\\D"+i.ToString()).DefaultValue;
				listView3.Items[i-1].SubItems[1].Text=episText.GetRegisterKey("Texty\\Jednobitove vstupy KORIS\\D"+i.ToString()).ActualValue;
			}

			for (int i=0;i<11;i++)
			{
				listView2.Items[i].SubItems[2].Text=episText.GetRegisterKey("Texty\\Jednobitove vystupy 1\\D"+i.ToString()).DefaultValue;
				listView2.Items[i].SubItems[1].Text=episText.GetRegisterKey("Texty\\Jednobitove vystupy 1\\D"+i.ToString()).ActualValue;
			}
			for (int i=0;i<6;i++)
			{
				listView4.Items[i].SubItems[2].Text=episText.GetRegisterKey("Texty\\Jednobitove vystupy 2\\D"+i.ToString()).DefaultValue;
				listView4.Items[i].SubItems[1].Text=episText.GetRegisterKey("Texty\\Jednobitove vystupy 2\\D"+i.ToString()).ActualValue;

			}
		}

		private void button3_Click(object sender, System.EventArgs e)
		{
		    byte pom=0;
		    if (oznacK109)
		    {
				button3.Text=nacKonst.SHOD_VSE;
                // 1023 sets bits 0 to 9 and leaves bit 10 (D10, value 1024) cleared.
                episMediator.IOWrite(FormKonektory.adrK109,1023,true);
			    // pom=1 makes the loop below skip the last row, D10, so its box keeps its state
			    // while the others are set.
			    pom++;
			}
		    else
		    {
    			button3.Text=nacKonst.NAHOD_VSE+" (kromě D10)";
                episMediator.IOWrite(FormKonektory.adrK109,0,true);
		    }
		    // Unhooking stops each Checked change from triggering its own port write, since the
		    // whole word was already written above.
		    listView2.ItemCheck-=new ItemCheckEventHandler(this.listView2_ItemCheck);
		    for (int i=0;i<listView2.Items.Count-pom;i++)
		     {
				  listView2.Items[i].Checked=oznacK109;
		     }
		    listView2.ItemCheck+=new ItemCheckEventHandler(this.listView2_ItemCheck);
		    oznacK109=!oznacK109;

		}

		private void button4_Click(object sender, System.EventArgs e)
		{
		    if (oznacK801)
		    {
				button4.Text=nacKonst.SHOD_VSE;
                // 63 sets bits 0 to 5, which are all six rows of listView4.
                episMediator.IOWrite(FormKonektory.adrK801,63,true);
			}
		    else
		    {
    			button4.Text=nacKonst.NAHOD_VSE;
                episMediator.IOWrite(FormKonektory.adrK801,0,true);
		    }
		    listView4.ItemCheck-=new ItemCheckEventHandler(this.listView4_ItemCheck);
		    for (int i=0;i<listView4.Items.Count;i++)
		    {
				listView4.Items[i].Checked=oznacK801;
		    }
		    listView4.ItemCheck+=new ItemCheckEventHandler(this.listView4_ItemCheck);
		    oznacK801=!oznacK801;
		}
	}
}
