/*
 * Shows a dialog of four checkbox lists, each with 16 pins labelled D0–D15 and a description read
 * from the register, and keeps one bit mask per list. Checking or unchecking a pin sets or clears
 * that bit in the list's mask and shows the mask in hex in the group box caption. For the first
 * two lists, the whole mask is then written through the mediator to a fixed I/O address. The masks
 * start at zero and are never read back from the unit, so they reflect only what was toggled in
 * this dialog.
 */
namespace EPservis
{
	using System;
	using System.Windows.Forms;

	public class FormBitVystupy : Form
	{
		private Button button1;
		private GroupBox groupBox1;
		public ListView listView1;
		private GroupBox groupBox2;
		private ListView listView2;
		private System.ComponentModel.IContainer components;
		private GroupBox groupBox3;
		private GroupBox groupBox4;
		private ListView listView3;
		public ListView listView4;
		/// <summary>
		/// Supplies the window title, captions and column headers, so it must be assigned before
		/// ZobrazData runs.
		/// </summary>
		NacteneKonstanty nacKonst = default(NacteneKonstanty);

		EpisMediator episMediator = null;
		EPISdotNET.Registry.EPISRegister episRegistry = null;
		/// <summary>
		/// Bit masks for listView1 to listView4, in that order; bit k matches row Dk of the list.
		/// </summary>
		int stavRegistru1 = 0x0000;
		int stavRegistru2 = 0x0000;
		int stavRegistru3 = 0x0000;
		int stavRegistru4 = 0x0000;


		/// <summary>
		/// The order matters: nacKonst and episRegistry must be set before ZobrazData, which reads
		/// captions from the first and pin descriptions from the second.
		/// </summary>
		public FormBitVystupy(ParametryEpis parametryJednotkyEpis, EpisMediator aepisMediator, EPISdotNET.Registry.EPISRegister aepisRegistry, NacteneKonstanty nac)
		{
			InitializeComponent();
			nacKonst= nac;

			this.Text = nacKonst.OKNO_JEDNOBITOVE_VYSTUPY;

			this.episMediator = aepisMediator;
			this.episRegistry = aepisRegistry;
			this.ZobrazData();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.button1 = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.listView1 = new System.Windows.Forms.ListView();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.listView2 = new System.Windows.Forms.ListView();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.listView3 = new System.Windows.Forms.ListView();
			this.listView4 = new System.Windows.Forms.ListView();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(816, 368);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(80, 23);
			this.button1.TabIndex = 0;
			this.button1.Text = "OK";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.listView1});
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(216, 344);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "groupBox1";
			// 
			// listView1
			// 
			this.listView1.CheckBoxes = true;
			this.listView1.Location = new System.Drawing.Point(16, 24);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(180, 304);
			this.listView1.TabIndex = 2;
			this.listView1.Tag = "1";
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.ItemCheck += new ItemCheckEventHandler(this.ZmenaStavuRegistr);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.listView2});
			this.groupBox2.Location = new System.Drawing.Point(232, 8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(216, 344);
			this.groupBox2.TabIndex = 3;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "groupBox2";
			// 
			// listView2
			// 
			this.listView2.CheckBoxes = true;
			this.listView2.Location = new System.Drawing.Point(16, 24);
			this.listView2.Name = "listView2";
			this.listView2.Size = new System.Drawing.Size(180, 304);
			this.listView2.TabIndex = 2;
			this.listView2.Tag = "2";
			this.listView2.View = System.Windows.Forms.View.Details;
			this.listView2.ItemCheck += new ItemCheckEventHandler(this.ZmenaStavuRegistr);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.listView3});
			this.groupBox3.Location = new System.Drawing.Point(456, 8);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(216, 344);
			this.groupBox3.TabIndex = 5;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "groupBox3";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.listView4});
			this.groupBox4.Location = new System.Drawing.Point(680, 8);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(216, 344);
			this.groupBox4.TabIndex = 4;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "groupBox4";
			// 
			// listView3
			// 
			this.listView3.CheckBoxes = true;
			this.listView3.Location = new System.Drawing.Point(16, 24);
			this.listView3.Name = "listView3";
			this.listView3.Size = new System.Drawing.Size(180, 304);
			this.listView3.TabIndex = 4;
			this.listView3.Tag = "3";
			this.listView3.View = System.Windows.Forms.View.Details;
			this.listView3.ItemCheck += new ItemCheckEventHandler(this.ZmenaStavuRegistr);
			// 
			// listView4
			// 
			this.listView4.CheckBoxes = true;
			this.listView4.Location = new System.Drawing.Point(18, 20);
			this.listView4.Name = "listView4";
			this.listView4.Size = new System.Drawing.Size(180, 304);
			this.listView4.TabIndex = 4;
			this.listView4.Tag = "4";
			this.listView4.View = System.Windows.Forms.View.Details;
			this.listView4.ItemCheck += new ItemCheckEventHandler(this.ZmenaStavuRegistr);
			// 
			// FormBitVystupy
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(906, 400);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBox3,
																		  this.groupBox4,
																		  this.groupBox2,
																		  this.groupBox1,
																		  this.button1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormBitVystupy";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Form1";
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		/// <summary>
		/// Resets the captions to "0x0" and fills each list with two columns and 16 rows. The row
		/// index i is the bit number that ZmenaStavuRegistr later shifts. Each description comes
		/// from the register key "Texty\Jednobitove vystupy N\Dk", where N is the list number.
		/// Calling this a second time would add duplicate columns and rows.
		/// </summary>
		private void ZobrazData()
		{
			this.groupBox1.Text = nacKonst.RADIO_VYSTUPY +": 0x" + 0.ToString("x");
			this.groupBox2.Text = nacKonst.KORIS_VYSTUPY+": 0x" + 0.ToString("x");
			this.groupBox3.Text = "nedefinováno: 0x" + 0.ToString("x");
			this.groupBox4.Text = "nedefinováno: 0x" + 0.ToString("x");

			this.listView1.Columns.Add(nacKonst.PIN, 50, HorizontalAlignment.Left);
			this.listView1.Columns.Add(nacKonst.POPIS, 125, HorizontalAlignment.Left);
			for(int i=0;i<16;i++)
			{
				this.listView1.Items.Add("D" + i.ToString());
				this.listView1.Items[i].SubItems.Add(episRegistry.GetRegisterKey("Texty\\Jednobitove vystupy 1\\D" + i.ToString()).ActualValue);

			}
			this.listView2.Columns.Add(nacKonst.PIN, 50, HorizontalAlignment.Left);
			this.listView2.Columns.Add(nacKonst.POPIS, 125, HorizontalAlignment.Left);

			for(int i=0;i<16;i++)
			{
				this.listView2.Items.Add("D" + i.ToString());
				this.listView2.Items[i].SubItems.Add(episRegistry.GetRegisterKey("Texty\\Jednobitove vystupy 2\\D" + i.ToString()).ActualValue);
			}
			this.listView3.Columns.Add(nacKonst.PIN, 50, HorizontalAlignment.Left);
			this.listView3.Columns.Add(nacKonst.POPIS, 125, HorizontalAlignment.Left);
			for(int i=0;i<16;i++)
			{
				this.listView3.Items.Add("D" + i.ToString());
				this.listView3.Items[i].SubItems.Add(episRegistry.GetRegisterKey("Texty\\Jednobitove vystupy 3\\D" + i.ToString()).ActualValue);
			}	
			this.listView4.Columns.Add(nacKonst.PIN, 50, HorizontalAlignment.Left);
			this.listView4.Columns.Add(nacKonst.POPIS, 125, HorizontalAlignment.Left);
			for(int i=0;i<16;i++)
			{
				this.listView4.Items.Add("D" + i.ToString());
				this.listView4.Items[i].SubItems.Add(episRegistry.GetRegisterKey("Texty\\Jednobitove vystupy 4\\D" + i.ToString()).ActualValue);
			}
		}
		
		/// <summary>
		/// Uses e.NewValue because ItemCheck is raised before the item's state changes. The list is
		/// identified by its Name, not by its Tag. For example, checking D3 in listView1 while the
		/// mask is 0x1 gives 0x1 | (1 &lt;&lt; 3) = 0x9, the caption ends in "0x9", and
		/// IOWrite(0x83C0, 9, true) follows.
		/// </summary>
		private void ZmenaStavuRegistr(object sender, ItemCheckEventArgs e)
		{
			ListView myListView = (ListView) sender;
			int cisloBitu = e.Index;
			string nazevRegistru = myListView.Name;

			if( e.NewValue == CheckState.Checked )
			{
				if(nazevRegistru == "listView1")
				{
					this.stavRegistru1 = this.stavRegistru1 | (1 << cisloBitu);
					this.groupBox1.Text = nacKonst.RADIO_VYSTUPY+": 0x" + this.stavRegistru1.ToString("x");
					this.episMediator.IOWrite(0x83C0, this.stavRegistru1, true);
				}
				if(nazevRegistru == "listView2")
				{
					this.stavRegistru2 = this.stavRegistru2 | (1 << cisloBitu);
					this.groupBox2.Text = nacKonst.KORIS_VYSTUPY+": 0x" + this.stavRegistru2.ToString("x");
					this.episMediator.IOWrite(0x8080, this.stavRegistru2, true);
				}
				// Lists 3 and 4 update only their mask and caption and write nothing to the unit.
				if(nazevRegistru == "listView3")
				{
					this.stavRegistru3 = this.stavRegistru3 | (1 << cisloBitu);
					this.groupBox3.Text = "nedefinováno: 0x" + this.stavRegistru3.ToString("x");
				}
				if(nazevRegistru == "listView4")
				{
					this.stavRegistru4 = this.stavRegistru4 | (1 << cisloBitu);
					this.groupBox4.Text = "nedefinováno: 0x" + this.stavRegistru4.ToString("x");
				}
			}
			else
			{
				// Clearing ANDs with the inverted bit. For example, 0x9 with D0 unchecked gives
				// 0x9 & ~0x1 = 0x8.
				if(nazevRegistru == "listView1")
				{
					this.stavRegistru1 = this.stavRegistru1 & (~(1 << cisloBitu));
					this.groupBox1.Text = nacKonst.RADIO_VYSTUPY+": 0x" + this.stavRegistru1.ToString("x");
					this.episMediator.IOWrite(0x83C0, this.stavRegistru1, true);
				}
				if(nazevRegistru == "listView2")
				{
					this.stavRegistru2 =this.stavRegistru2 & (~(1 << cisloBitu));
					this.groupBox2.Text = nacKonst.KORIS_VYSTUPY+": 0x" + this.stavRegistru2.ToString("x");
					this.episMediator.IOWrite(0x8080, this.stavRegistru2, true);
				}
				if(nazevRegistru == "listView3")
				{
					this.stavRegistru3 = this.stavRegistru3 & (~(1 << cisloBitu));
					this.groupBox3.Text = "nedefinováno: 0x" + this.stavRegistru3.ToString("x");
				}
				if(nazevRegistru == "listView4")
				{
					this.stavRegistru4 = this.stavRegistru4 & (~(1 << cisloBitu));
					this.groupBox4.Text = "nedefinováno: 0x" + this.stavRegistru4.ToString("x");
				}
			}

		}
	}
}
