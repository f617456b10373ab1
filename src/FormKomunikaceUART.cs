/*
 * A window that sends single commands to onboard devices through the EpisMediator given to its
 * constructor. The user picks one option and presses Odeslat, and buttonOdeslat_Click calls the
 * matching mediator method, which returns two result strings. Each send is logged as a new top row
 * in the list view with the time, the option's label and the results. Separate buttons switch PJI,
 * Modbus master and heating through the mediator and show the outcome in labels. Another pair
 * picks a save path and asks the mediator to read a file into it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EPservis {
	/// <summary>
	/// Okno pro komunikaci přes RS-232
	/// </summary>
	public class FormKomunikaceUART:Form {
		/// <summary>
		/// Status texts used both as the labels' initial text in InitializeComponent and by the
		/// on/off handlers, so the two places show identical wording.
		/// </summary>
		private const string MODBUS_ON="Modbus Master zapnut";
		private const string MODBUS_OFF="Modbus Master vypnut";
		private const string PJI_ON="PJI zapnuto";
		private const string PJI_OFF="PJI vypnuto";
		private const string TOPENI_ON="Topení zapnuto";
		private const string TOPENI_OFF="Topení vypnuto";
		private GroupBox groupBox1;
		private Button buttonOdeslat;
		private ListView listView1;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader4;
		private ColumnHeader columnHeader5;
		private RadioButton radioButtonTabloVerze;
		private RadioButton radioButtonTabloStav;
		private RadioButton radioButtonTabloCil;
		private RadioButton radioButtonTabloLinka;
		private Panel panel1;
		private RadioButton radioButtonTablo16;
		private RadioButton radioButtonTablo15;
		private RadioButton radioButtonTablo14;
		private RadioButton radioButtonTablo13;
		private RadioButton radioButtonTablo12;
		private RadioButton radioButtonTablo11;
		private RadioButton radioButtonTablo10;
		private RadioButton radioButtonTablo9;
		private RadioButton radioButtonTablo8;
		private RadioButton radioButtonTablo7;
		private RadioButton radioButtonTablo6;
		private RadioButton radioButtonTablo5;
		private RadioButton radioButtonTablo4;
		private RadioButton radioButtonTablo3;
		private RadioButton radioButtonTablo2;
		private RadioButton radioButtonTablo1;
		private Label label1;
		private MaskedTextBox maskedTextBox1;
		private RadioButton radioButtonHsOn;
		private RadioButton radioButtonHsOff;
		private RadioButton radioButtonVyctiRegistrIJN;
		private RadioButton radioButtonVyctiRegistrBSV;
		private RadioButton radioButtonRadioOff;
		private RadioButton radioButtonRadioOn;
		private Button buttonVypnoutModbus;
		private Button buttonZapnoutModbus;
		private Button buttonVypnoutPji;
		private Button buttonZapnoutPji;
		private Label label3;
		private Label label2;
		private RadioButton radioButtonVyctiRegistrPP;
		private RadioButton radioButtonEepromBsv;
		private Label label4;
		private Button button1;
		private Button button2;
		private Button button3;
		private Button button4;
		private Label label5;
		private TextBox textBox1;
		private SaveFileDialog saveFileDialog1;
		/// <summary>
		/// Every device request in this window goes through this object, which is set once in the
		/// constructor.
		/// </summary>
		private EpisMediator episMediator;
		protected override void Dispose(bool disposing) {
			if(disposing&&(components!=null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.button4 = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.button3 = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.radioButtonEepromBsv = new System.Windows.Forms.RadioButton();
			this.radioButtonVyctiRegistrPP = new System.Windows.Forms.RadioButton();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.buttonVypnoutModbus = new System.Windows.Forms.Button();
			this.buttonZapnoutModbus = new System.Windows.Forms.Button();
			this.buttonVypnoutPji = new System.Windows.Forms.Button();
			this.buttonZapnoutPji = new System.Windows.Forms.Button();
			this.radioButtonRadioOff = new System.Windows.Forms.RadioButton();
			this.radioButtonRadioOn = new System.Windows.Forms.RadioButton();
			this.radioButtonVyctiRegistrBSV = new System.Windows.Forms.RadioButton();
			this.radioButtonVyctiRegistrIJN = new System.Windows.Forms.RadioButton();
			this.radioButtonHsOff = new System.Windows.Forms.RadioButton();
			this.radioButtonHsOn = new System.Windows.Forms.RadioButton();
			this.buttonOdeslat = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.maskedTextBox1 = new System.Windows.Forms.MaskedTextBox();
			this.radioButtonTablo16 = new System.Windows.Forms.RadioButton();
			this.radioButtonTablo15 = new System.Windows.Forms.RadioButton();
			this.radioButtonTablo14 = new System.Windows.Forms.RadioButton();
			this.radioButtonTablo13 = new System.Windows.Forms.RadioButton();
			this.radioButtonTablo12 = new System.Windows.Forms.RadioButton();
			this.radioButtonTablo11 = new System.Windows.Forms.RadioButton();
			this.radioButtonTablo10 = new System.Windows.Forms.RadioButton();
			this.radioButtonTablo9 = new System.Windows.Forms.RadioButton();
			this.radioButtonTablo8 = new System.Windows.Forms.RadioButton();
			this.radioButtonTablo7 = new System.Windows.Forms.RadioButton();
			this.radioButtonTablo6 = new System.Windows.Forms.RadioButton();
			this.radioButtonTablo5 = new System.Windows.Forms.RadioButton();
			this.radioButtonTablo4 = new System.Windows.Forms.RadioButton();
			this.radioButtonTablo3 = new System.Windows.Forms.RadioButton();
			this.radioButtonTablo2 = new System.Windows.Forms.RadioButton();
			this.radioButtonTablo1 = new System.Windows.Forms.RadioButton();
			this.radioButtonTabloVerze = new System.Windows.Forms.RadioButton();
			this.radioButtonTabloStav = new System.Windows.Forms.RadioButton();
			this.radioButtonTabloCil = new System.Windows.Forms.RadioButton();
			this.radioButtonTabloLinka = new System.Windows.Forms.RadioButton();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.groupBox1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.button4);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.textBox1);
			this.groupBox1.Controls.Add(this.button3);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.button1);
			this.groupBox1.Controls.Add(this.button2);
			this.groupBox1.Controls.Add(this.radioButtonEepromBsv);
			this.groupBox1.Controls.Add(this.radioButtonVyctiRegistrPP);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.buttonVypnoutModbus);
			this.groupBox1.Controls.Add(this.buttonZapnoutModbus);
			this.groupBox1.Controls.Add(this.buttonVypnoutPji);
			this.groupBox1.Controls.Add(this.buttonZapnoutPji);
			this.groupBox1.Controls.Add(this.radioButtonRadioOff);
			this.groupBox1.Controls.Add(this.radioButtonRadioOn);
			this.groupBox1.Controls.Add(this.radioButtonVyctiRegistrBSV);
			this.groupBox1.Controls.Add(this.radioButtonVyctiRegistrIJN);
			this.groupBox1.Controls.Add(this.radioButtonHsOff);
			this.groupBox1.Controls.Add(this.radioButtonHsOn);
			this.groupBox1.Controls.Add(this.buttonOdeslat);
			this.groupBox1.Controls.Add(this.panel1);
			this.groupBox1.Controls.Add(this.radioButtonTabloVerze);
			this.groupBox1.Controls.Add(this.radioButtonTabloStav);
			this.groupBox1.Controls.Add(this.radioButtonTabloCil);
			this.groupBox1.Controls.Add(this.radioButtonTabloLinka);
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(764, 232);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Designer zpráv";
			// 
			// button4
			// 
			this.button4.Location = new System.Drawing.Point(738, 204);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(26, 23);
			this.button4.TabIndex = 45;
			this.button4.Text = "...";
			this.button4.UseVisualStyleBackColor = true;
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(506, 206);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(87, 13);
			this.label5.TabIndex = 44;
			this.label5.Text = "Cesta k souboru:";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(597, 206);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(141, 20);
			this.textBox1.TabIndex = 43;
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(506, 180);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(206, 23);
			this.button3.TabIndex = 42;
			this.button3.Text = "Načíst soubor s vážením";
			this.button3.UseVisualStyleBackColor = true;
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(647, 122);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(83, 13);
			this.label4.TabIndex = 41;
			this.label4.Text = TOPENI_ON;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(506, 151);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(132, 23);
			this.button1.TabIndex = 40;
			this.button1.Text = "Vypnout topení";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(506, 122);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(132, 23);
			this.button2.TabIndex = 39;
			this.button2.Text = "Zapnout topení";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// radioButtonEepromBsv
			// 
			this.radioButtonEepromBsv.AutoSize = true;
			this.radioButtonEepromBsv.Location = new System.Drawing.Point(152, 88);
			this.radioButtonEepromBsv.Name = "radioButtonEepromBsv";
			this.radioButtonEepromBsv.Size = new System.Drawing.Size(95, 17);
			this.radioButtonEepromBsv.TabIndex = 38;
			this.radioButtonEepromBsv.TabStop = true;
			this.radioButtonEepromBsv.Text = "EEPROM BSV";
			this.radioButtonEepromBsv.UseVisualStyleBackColor = true;
			// 
			// radioButtonVyctiRegistrPP
			// 
			this.radioButtonVyctiRegistrPP.AutoSize = true;
			this.radioButtonVyctiRegistrPP.Location = new System.Drawing.Point(152, 42);
			this.radioButtonVyctiRegistrPP.Name = "radioButtonVyctiRegistrPP";
			this.radioButtonVyctiRegistrPP.Size = new System.Drawing.Size(113, 17);
			this.radioButtonVyctiRegistrPP.TabIndex = 37;
			this.radioButtonVyctiRegistrPP.TabStop = true;
			this.radioButtonVyctiRegistrPP.Text = "Stav pal. počítače";
			this.radioButtonVyctiRegistrPP.UseVisualStyleBackColor = true;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(644, 65);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(115, 13);
			this.label3.TabIndex = 36;
			this.label3.Text = MODBUS_OFF;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(644, 13);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(63, 13);
			this.label2.TabIndex = 35;
			this.label2.Text = PJI_OFF;
			// 
			// buttonVypnoutModbus
			// 
			this.buttonVypnoutModbus.Location = new System.Drawing.Point(506, 94);
			this.buttonVypnoutModbus.Name = "buttonVypnoutModbus";
			this.buttonVypnoutModbus.Size = new System.Drawing.Size(132, 23);
			this.buttonVypnoutModbus.TabIndex = 34;
			this.buttonVypnoutModbus.Text = "Vypnout Modbus Master";
			this.buttonVypnoutModbus.UseVisualStyleBackColor = true;
			this.buttonVypnoutModbus.Click += new System.EventHandler(this.buttonVypnoutModbus_Click);
			// 
			// buttonZapnoutModbus
			// 
			this.buttonZapnoutModbus.Location = new System.Drawing.Point(506, 65);
			this.buttonZapnoutModbus.Name = "buttonZapnoutModbus";
			this.buttonZapnoutModbus.Size = new System.Drawing.Size(132, 23);
			this.buttonZapnoutModbus.TabIndex = 33;
			this.buttonZapnoutModbus.Text = "Zapnout Modbus Master";
			this.buttonZapnoutModbus.UseVisualStyleBackColor = true;
			this.buttonZapnoutModbus.Click += new System.EventHandler(this.buttonZapnoutModbus_Click);
			// 
			// buttonVypnoutPji
			// 
			this.buttonVypnoutPji.Location = new System.Drawing.Point(506, 39);
			this.buttonVypnoutPji.Name = "buttonVypnoutPji";
			this.buttonVypnoutPji.Size = new System.Drawing.Size(132, 23);
			this.buttonVypnoutPji.TabIndex = 32;
			this.buttonVypnoutPji.Text = "Vypnout PJI";
			this.buttonVypnoutPji.UseVisualStyleBackColor = true;
			this.buttonVypnoutPji.Click += new System.EventHandler(this.buttonVypnoutPji_Click);
			// 
			// buttonZapnoutPji
			// 
			this.buttonZapnoutPji.Location = new System.Drawing.Point(506, 13);
			this.buttonZapnoutPji.Name = "buttonZapnoutPji";
			this.buttonZapnoutPji.Size = new System.Drawing.Size(132, 23);
			this.buttonZapnoutPji.TabIndex = 31;
			this.buttonZapnoutPji.Text = "Zapnout PJI";
			this.buttonZapnoutPji.UseVisualStyleBackColor = true;
			this.buttonZapnoutPji.Click += new System.EventHandler(this.buttonZapnoutPji_Click);
			// 
			// radioButtonRadioOff
			// 
			this.radioButtonRadioOff.AutoSize = true;
			this.radioButtonRadioOff.Location = new System.Drawing.Point(6, 180);
			this.radioButtonRadioOff.Name = "radioButtonRadioOff";
			this.radioButtonRadioOff.Size = new System.Drawing.Size(70, 17);
			this.radioButtonRadioOff.TabIndex = 30;
			this.radioButtonRadioOff.TabStop = true;
			this.radioButtonRadioOff.Text = "Radio Off";
			this.radioButtonRadioOff.UseVisualStyleBackColor = true;
			// 
			// radioButtonRadioOn
			// 
			this.radioButtonRadioOn.AutoSize = true;
			this.radioButtonRadioOn.Location = new System.Drawing.Point(6, 157);
			this.radioButtonRadioOn.Name = "radioButtonRadioOn";
			this.radioButtonRadioOn.Size = new System.Drawing.Size(70, 17);
			this.radioButtonRadioOn.TabIndex = 29;
			this.radioButtonRadioOn.TabStop = true;
			this.radioButtonRadioOn.Text = "Radio On";
			this.radioButtonRadioOn.UseVisualStyleBackColor = true;
			// 
			// radioButtonVyctiRegistrBSV
			// 
			this.radioButtonVyctiRegistrBSV.AutoSize = true;
			this.radioButtonVyctiRegistrBSV.Location = new System.Drawing.Point(152, 65);
			this.radioButtonVyctiRegistrBSV.Name = "radioButtonVyctiRegistrBSV";
			this.radioButtonVyctiRegistrBSV.Size = new System.Drawing.Size(71, 17);
			this.radioButtonVyctiRegistrBSV.TabIndex = 26;
			this.radioButtonVyctiRegistrBSV.TabStop = true;
			this.radioButtonVyctiRegistrBSV.Text = "Stav BSV";
			this.radioButtonVyctiRegistrBSV.UseVisualStyleBackColor = true;
			// 
			// radioButtonVyctiRegistrIJN
			// 
			this.radioButtonVyctiRegistrIJN.AutoSize = true;
			this.radioButtonVyctiRegistrIJN.Location = new System.Drawing.Point(152, 19);
			this.radioButtonVyctiRegistrIJN.Name = "radioButtonVyctiRegistrIJN";
			this.radioButtonVyctiRegistrIJN.Size = new System.Drawing.Size(66, 17);
			this.radioButtonVyctiRegistrIJN.TabIndex = 24;
			this.radioButtonVyctiRegistrIJN.TabStop = true;
			this.radioButtonVyctiRegistrIJN.Text = "Stav IJN";
			this.radioButtonVyctiRegistrIJN.UseVisualStyleBackColor = true;
			// 
			// radioButtonHsOff
			// 
			this.radioButtonHsOff.AutoSize = true;
			this.radioButtonHsOff.Location = new System.Drawing.Point(6, 134);
			this.radioButtonHsOff.Name = "radioButtonHsOff";
			this.radioButtonHsOff.Size = new System.Drawing.Size(57, 17);
			this.radioButtonHsOff.TabIndex = 23;
			this.radioButtonHsOff.TabStop = true;
			this.radioButtonHsOff.Text = "HS Off";
			this.radioButtonHsOff.UseVisualStyleBackColor = true;
			// 
			// radioButtonHsOn
			// 
			this.radioButtonHsOn.AutoSize = true;
			this.radioButtonHsOn.Location = new System.Drawing.Point(6, 111);
			this.radioButtonHsOn.Name = "radioButtonHsOn";
			this.radioButtonHsOn.Size = new System.Drawing.Size(57, 17);
			this.radioButtonHsOn.TabIndex = 22;
			this.radioButtonHsOn.TabStop = true;
			this.radioButtonHsOn.Text = "HS On";
			this.radioButtonHsOn.UseVisualStyleBackColor = true;
			this.radioButtonHsOn.CheckedChanged += new System.EventHandler(this.radioButtonHsOn_CheckedChanged);
			// 
			// buttonOdeslat
			// 
			this.buttonOdeslat.Location = new System.Drawing.Point(152, 151);
			this.buttonOdeslat.Name = "buttonOdeslat";
			this.buttonOdeslat.Size = new System.Drawing.Size(75, 46);
			this.buttonOdeslat.TabIndex = 16;
			this.buttonOdeslat.Text = "Odeslat";
			this.buttonOdeslat.UseVisualStyleBackColor = true;
			this.buttonOdeslat.Click += new System.EventHandler(this.buttonOdeslat_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.maskedTextBox1);
			this.panel1.Controls.Add(this.radioButtonTablo16);
			this.panel1.Controls.Add(this.radioButtonTablo15);
			this.panel1.Controls.Add(this.radioButtonTablo14);
			this.panel1.Controls.Add(this.radioButtonTablo13);
			this.panel1.Controls.Add(this.radioButtonTablo12);
			this.panel1.Controls.Add(this.radioButtonTablo11);
			this.panel1.Controls.Add(this.radioButtonTablo10);
			this.panel1.Controls.Add(this.radioButtonTablo9);
			this.panel1.Controls.Add(this.radioButtonTablo8);
			this.panel1.Controls.Add(this.radioButtonTablo7);
			this.panel1.Controls.Add(this.radioButtonTablo6);
			this.panel1.Controls.Add(this.radioButtonTablo5);
			this.panel1.Controls.Add(this.radioButtonTablo4);
			this.panel1.Controls.Add(this.radioButtonTablo3);
			this.panel1.Controls.Add(this.radioButtonTablo2);
			this.panel1.Controls.Add(this.radioButtonTablo1);
			this.panel1.Location = new System.Drawing.Point(271, 10);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(229, 216);
			this.panel1.TabIndex = 18;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(115, 165);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 13);
			this.label1.TabIndex = 33;
			this.label1.Text = "Zadejte číslo:";
			// 
			// maskedTextBox1
			// 
			this.maskedTextBox1.Location = new System.Drawing.Point(114, 184);
			this.maskedTextBox1.Mask = "0000";
			this.maskedTextBox1.Name = "maskedTextBox1";
			this.maskedTextBox1.Size = new System.Drawing.Size(100, 20);
			this.maskedTextBox1.TabIndex = 32;
			this.maskedTextBox1.Text = "0";
			// 
			// radioButtonTablo16
			// 
			this.radioButtonTablo16.AutoSize = true;
			this.radioButtonTablo16.Location = new System.Drawing.Point(114, 141);
			this.radioButtonTablo16.Name = "radioButtonTablo16";
			this.radioButtonTablo16.Size = new System.Drawing.Size(111, 17);
			this.radioButtonTablo16.TabIndex = 31;
			this.radioButtonTablo16.TabStop = true;
			this.radioButtonTablo16.Text = "Verze BUSE č. 15";
			this.radioButtonTablo16.UseVisualStyleBackColor = true;
			// 
			// radioButtonTablo15
			// 
			this.radioButtonTablo15.AutoSize = true;
			this.radioButtonTablo15.Location = new System.Drawing.Point(114, 118);
			this.radioButtonTablo15.Name = "radioButtonTablo15";
			this.radioButtonTablo15.Size = new System.Drawing.Size(111, 17);
			this.radioButtonTablo15.TabIndex = 30;
			this.radioButtonTablo15.TabStop = true;
			this.radioButtonTablo15.Text = "Verze BUSE č. 14";
			this.radioButtonTablo15.UseVisualStyleBackColor = true;
			// 
			// radioButtonTablo14
			// 
			this.radioButtonTablo14.AutoSize = true;
			this.radioButtonTablo14.Location = new System.Drawing.Point(114, 95);
			this.radioButtonTablo14.Name = "radioButtonTablo14";
			this.radioButtonTablo14.Size = new System.Drawing.Size(111, 17);
			this.radioButtonTablo14.TabIndex = 29;
			this.radioButtonTablo14.TabStop = true;
			this.radioButtonTablo14.Text = "Verze BUSE č. 13";
			this.radioButtonTablo14.UseVisualStyleBackColor = true;
			// 
			// radioButtonTablo13
			// 
			this.radioButtonTablo13.AutoSize = true;
			this.radioButtonTablo13.Location = new System.Drawing.Point(114, 72);
			this.radioButtonTablo13.Name = "radioButtonTablo13";
			this.radioButtonTablo13.Size = new System.Drawing.Size(111, 17);
			this.radioButtonTablo13.TabIndex = 28;
			this.radioButtonTablo13.TabStop = true;
			this.radioButtonTablo13.Text = "Verze BUSE č. 12";
			this.radioButtonTablo13.UseVisualStyleBackColor = true;
			// 
			// radioButtonTablo12
			// 
			this.radioButtonTablo12.AutoSize = true;
			this.radioButtonTablo12.Location = new System.Drawing.Point(114, 49);
			this.radioButtonTablo12.Name = "radioButtonTablo12";
			this.radioButtonTablo12.Size = new System.Drawing.Size(111, 17);
			this.radioButtonTablo12.TabIndex = 27;
			this.radioButtonTablo12.TabStop = true;
			this.radioButtonTablo12.Text = "Verze BUSE č. 11";
			this.radioButtonTablo12.UseVisualStyleBackColor = true;
			// 
			// radioButtonTablo11
			// 
			this.radioButtonTablo11.AutoSize = true;
			this.radioButtonTablo11.Location = new System.Drawing.Point(114, 26);
			this.radioButtonTablo11.Name = "radioButtonTablo11";
			this.radioButtonTablo11.Size = new System.Drawing.Size(111, 17);
			this.radioButtonTablo11.TabIndex = 26;
			this.radioButtonTablo11.TabStop = true;
			this.radioButtonTablo11.Text = "Verze BUSE č. 10";
			this.radioButtonTablo11.UseVisualStyleBackColor = true;
			// 
			// radioButtonTablo10
			// 
			this.radioButtonTablo10.AutoSize = true;
			this.radioButtonTablo10.Location = new System.Drawing.Point(114, 3);
			this.radioButtonTablo10.Name = "radioButtonTablo10";
			this.radioButtonTablo10.Size = new System.Drawing.Size(105, 17);
			this.radioButtonTablo10.TabIndex = 25;
			this.radioButtonTablo10.TabStop = true;
			this.radioButtonTablo10.Text = "Verze BUSE č. 9";
			this.radioButtonTablo10.UseVisualStyleBackColor = true;
			// 
			// radioButtonTablo9
			// 
			this.radioButtonTablo9.AutoSize = true;
			this.radioButtonTablo9.Location = new System.Drawing.Point(3, 187);
			this.radioButtonTablo9.Name = "radioButtonTablo9";
			this.radioButtonTablo9.Size = new System.Drawing.Size(105, 17);
			this.radioButtonTablo9.TabIndex = 24;
			this.radioButtonTablo9.TabStop = true;
			this.radioButtonTablo9.Text = "Verze BUSE č. 8";
			this.radioButtonTablo9.UseVisualStyleBackColor = true;
			// 
			// radioButtonTablo8
			// 
			this.radioButtonTablo8.AutoSize = true;
			this.radioButtonTablo8.Location = new System.Drawing.Point(3, 164);
			this.radioButtonTablo8.Name = "radioButtonTablo8";
			this.radioButtonTablo8.Size = new System.Drawing.Size(105, 17);
			this.radioButtonTablo8.TabIndex = 23;
			this.radioButtonTablo8.TabStop = true;
			this.radioButtonTablo8.Text = "Verze BUSE č. 7";
			this.radioButtonTablo8.UseVisualStyleBackColor = true;
			// 
			// radioButtonTablo7
			// 
			this.radioButtonTablo7.AutoSize = true;
			this.radioButtonTablo7.Location = new System.Drawing.Point(3, 141);
			this.radioButtonTablo7.Name = "radioButtonTablo7";
			this.radioButtonTablo7.Size = new System.Drawing.Size(105, 17);
			this.radioButtonTablo7.TabIndex = 22;
			this.radioButtonTablo7.TabStop = true;
			this.radioButtonTablo7.Text = "Verze BUSE č. 6";
			this.radioButtonTablo7.UseVisualStyleBackColor = true;
			// 
			// radioButtonTablo6
			// 
			this.radioButtonTablo6.AutoSize = true;
			this.radioButtonTablo6.Location = new System.Drawing.Point(3, 118);
			this.radioButtonTablo6.Name = "radioButtonTablo6";
			this.radioButtonTablo6.Size = new System.Drawing.Size(105, 17);
			this.radioButtonTablo6.TabIndex = 21;
			this.radioButtonTablo6.TabStop = true;
			this.radioButtonTablo6.Text = "Verze BUSE č. 5";
			this.radioButtonTablo6.UseVisualStyleBackColor = true;
			// 
			// radioButtonTablo5
			// 
			this.radioButtonTablo5.AutoSize = true;
			this.radioButtonTablo5.Location = new System.Drawing.Point(3, 95);
			this.radioButtonTablo5.Name = "radioButtonTablo5";
			this.radioButtonTablo5.Size = new System.Drawing.Size(105, 17);
			this.radioButtonTablo5.TabIndex = 20;
			this.radioButtonTablo5.TabStop = true;
			this.radioButtonTablo5.Text = "Verze BUSE č. 4";
			this.radioButtonTablo5.UseVisualStyleBackColor = true;
			// 
			// radioButtonTablo4
			// 
			this.radioButtonTablo4.AutoSize = true;
			this.radioButtonTablo4.Location = new System.Drawing.Point(3, 72);
			this.radioButtonTablo4.Name = "radioButtonTablo4";
			this.radioButtonTablo4.Size = new System.Drawing.Size(105, 17);
			this.radioButtonTablo4.TabIndex = 19;
			this.radioButtonTablo4.TabStop = true;
			this.radioButtonTablo4.Text = "Verze BUSE č. 3";
			this.radioButtonTablo4.UseVisualStyleBackColor = true;
			// 
			// radioButtonTablo3
			// 
			this.radioButtonTablo3.AutoSize = true;
			this.radioButtonTablo3.Location = new System.Drawing.Point(3, 49);
			this.radioButtonTablo3.Name = "radioButtonTablo3";
			this.radioButtonTablo3.Size = new System.Drawing.Size(105, 17);
			this.radioButtonTablo3.TabIndex = 18;
			this.radioButtonTablo3.TabStop = true;
			this.radioButtonTablo3.Text = "Verze BUSE č. 2";
			this.radioButtonTablo3.UseVisualStyleBackColor = true;
			// 
			// radioButtonTablo2
			// 
			this.radioButtonTablo2.AutoSize = true;
			this.radioButtonTablo2.Location = new System.Drawing.Point(3, 26);
			this.radioButtonTablo2.Name = "radioButtonTablo2";
			this.radioButtonTablo2.Size = new System.Drawing.Size(105, 17);
			this.radioButtonTablo2.TabIndex = 17;
			this.radioButtonTablo2.TabStop = true;
			this.radioButtonTablo2.Text = "Verze BUSE č. 1";
			this.radioButtonTablo2.UseVisualStyleBackColor = true;
			// 
			// radioButtonTablo1
			// 
			this.radioButtonTablo1.AutoSize = true;
			this.radioButtonTablo1.Checked = true;
			this.radioButtonTablo1.Location = new System.Drawing.Point(3, 3);
			this.radioButtonTablo1.Name = "radioButtonTablo1";
			this.radioButtonTablo1.Size = new System.Drawing.Size(105, 17);
			this.radioButtonTablo1.TabIndex = 16;
			this.radioButtonTablo1.TabStop = true;
			this.radioButtonTablo1.Text = "Verze BUSE č. 0";
			this.radioButtonTablo1.UseVisualStyleBackColor = true;
			// 
			// radioButtonTabloVerze
			// 
			this.radioButtonTabloVerze.AutoSize = true;
			this.radioButtonTabloVerze.Location = new System.Drawing.Point(6, 88);
			this.radioButtonTabloVerze.Name = "radioButtonTabloVerze";
			this.radioButtonTabloVerze.Size = new System.Drawing.Size(116, 17);
			this.radioButtonTabloVerze.TabIndex = 17;
			this.radioButtonTabloVerze.TabStop = true;
			this.radioButtonTabloVerze.Text = "Tablo-verze panelu";
			this.radioButtonTabloVerze.UseVisualStyleBackColor = true;
			this.radioButtonTabloVerze.CheckedChanged += new System.EventHandler(this.radioButtonTabloLinka_CheckedChanged);
			// 
			// radioButtonTabloStav
			// 
			this.radioButtonTabloStav.AutoSize = true;
			this.radioButtonTabloStav.Checked = true;
			this.radioButtonTabloStav.Location = new System.Drawing.Point(6, 65);
			this.radioButtonTabloStav.Name = "radioButtonTabloStav";
			this.radioButtonTabloStav.Size = new System.Drawing.Size(131, 17);
			this.radioButtonTabloStav.TabIndex = 17;
			this.radioButtonTabloStav.TabStop = true;
			this.radioButtonTabloStav.Text = "Tablo-stavové hlášení";
			this.radioButtonTabloStav.UseVisualStyleBackColor = true;
			this.radioButtonTabloStav.CheckedChanged += new System.EventHandler(this.radioButtonTabloLinka_CheckedChanged);
			// 
			// radioButtonTabloCil
			// 
			this.radioButtonTabloCil.AutoSize = true;
			this.radioButtonTabloCil.Location = new System.Drawing.Point(6, 42);
			this.radioButtonTabloCil.Name = "radioButtonTabloCil";
			this.radioButtonTabloCil.Size = new System.Drawing.Size(99, 17);
			this.radioButtonTabloCil.TabIndex = 17;
			this.radioButtonTabloCil.TabStop = true;
			this.radioButtonTabloCil.Text = "Tablo-číslo cíle";
			this.radioButtonTabloCil.UseVisualStyleBackColor = true;
			this.radioButtonTabloCil.CheckedChanged += new System.EventHandler(this.radioButtonTabloLinka_CheckedChanged);
			// 
			// radioButtonTabloLinka
			// 
			this.radioButtonTabloLinka.AutoSize = true;
			this.radioButtonTabloLinka.Location = new System.Drawing.Point(6, 19);
			this.radioButtonTabloLinka.Name = "radioButtonTabloLinka";
			this.radioButtonTabloLinka.Size = new System.Drawing.Size(102, 17);
			this.radioButtonTabloLinka.TabIndex = 17;
			this.radioButtonTabloLinka.Text = "Tablo-číslo linky";
			this.radioButtonTabloLinka.UseVisualStyleBackColor = true;
			this.radioButtonTabloLinka.CheckedChanged += new System.EventHandler(this.radioButtonTabloLinka_CheckedChanged);
			// 
			// listView1
			// 
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader4,
            this.columnHeader5});
			this.listView1.Location = new System.Drawing.Point(12, 250);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(764, 304);
			this.listView1.TabIndex = 1;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Čas";
			this.columnHeader1.Width = 103;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Příkaz";
			this.columnHeader4.Width = 248;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Rozbor";
			this.columnHeader5.Width = 409;
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.Filter = "Binární soubory|*.bin|Datové soubory|*.dat|Všechny soubory|*.*";
			// 
			// FormKomunikaceUART
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(788, 566);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.groupBox1);
			this.Name = "FormKomunikaceUART";
			this.Text = "Komunikace po UARTu";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
		private System.ComponentModel.IContainer components=null;
		/// <summary>
		/// Cleared while buttonOdeslat_Click runs and set again at its end. A click that finds it
		/// false skips the whole send and log step.
		/// </summary>
		bool odesilat=true;
		public FormKomunikaceUART(EpisMediator episMediator) {
			this.episMediator=episMediator;
			InitializeComponent();
		}
		private void buttonOdeslat_Click(object sender,EventArgs e) {
			string[] vystup;
			string prikaz;
			// Only one option is handled per click, the first checked in this else-if order. The
			// plain radio buttons sit directly in groupBox1 and share one selection group; the
			// version options inside panel1 form a separate group.
			if(odesilat) {
				odesilat=false;
				vystup=new string[] { "neni","neni" };//Aby neprestal fungovat tisk hlaseni pokud neni vybran zadny radiobutton
				prikaz="";
				if(radioButtonTabloLinka.Checked) {
					try {
						string param=maskedTextBox1.Text;
						prikaz=radioButtonTabloLinka.Text;
						episMediator.IbisTabloLinka(param);
					} catch (Exception ex) {
						MessageBox.Show(ex.Message);
					}
				} else if(radioButtonTabloCil.Checked) {
					try {
						// A leading zero is prepended, so an entry of 42 is passed on as "042".
						string param="0"+maskedTextBox1.Text;
						prikaz=radioButtonTabloCil.Text;
						episMediator.IbisTabloCil(param);
					} catch (Exception ex) {
						MessageBox.Show(ex.Message);
					}
				} else if(radioButtonTabloStav.Checked) {
					try {
						// The control byte comes from the version option checked in panel1, not
						// from the typed number.
						byte ctrlByte=VyberVerziTabla();
						prikaz=radioButtonTabloStav.Text;
						vystup=episMediator.IbisTabloStav(ctrlByte);
					} catch (Exception ex) {
						MessageBox.Show(ex.Message);
					}
				} else if(radioButtonTabloVerze.Checked) {
					try {
						byte ctrlByte=VyberVerziTabla();
						prikaz=radioButtonTabloVerze.Text;
						vystup=episMediator.IbisTabloVerze(ctrlByte);
					} catch (Exception) {
						MessageBox.Show("Je treba zadat cislo tabla");
					}
				} else if(radioButtonHsOn.Checked) {
					prikaz=radioButtonHsOn.Text;
					vystup=episMediator.ModbusHsOn(true);
				} else if(radioButtonHsOff.Checked) {
					prikaz=radioButtonHsOff.Text;
					vystup=episMediator.ModbusHsOn(false);
				} else if(radioButtonRadioOn.Checked) {
					prikaz=radioButtonRadioOn.Text;
					vystup=episMediator.ModbusRadioOn(true);
				} else if(radioButtonRadioOff.Checked) {
					prikaz=radioButtonRadioOff.Text;
					vystup=episMediator.ModbusRadioOn(false);
				} else if(radioButtonVyctiRegistrIJN.Checked) {
					prikaz=radioButtonVyctiRegistrIJN.Text;
					vystup=episMediator.ModbusVyctiRegistrIjn();
					// The second result string is the human-readable read-out, shown in a dialog
					// as well as logged.
					MessageBox.Show(vystup[1],"Stav IJN");
				} else if(radioButtonVyctiRegistrPP.Checked) {
					prikaz=radioButtonVyctiRegistrPP.Text;
					vystup=episMediator.ModbusVyctiRegistrPp();
					MessageBox.Show(vystup[1],"Stav palubního počítače");
				} else if(radioButtonVyctiRegistrBSV.Checked) {
					prikaz=radioButtonVyctiRegistrBSV.Text;
					vystup=episMediator.ModbusVyctiRegistrBsv();
					MessageBox.Show(vystup[1],"Stav BSV");
				} else if(radioButtonEepromBsv.Checked) {
					prikaz=radioButtonEepromBsv.Text;
					vystup=episMediator.ModbusVyctiEepromBsv();
					MessageBox.Show(vystup[1],"EEPROM BSV");
				}
				//Zapis do logu (listView)
				ListViewItem item1=new ListViewItem();
				// Inserting at index 0 keeps the newest send on top. The item's first subitem
				// already exists and receives the timestamp.
				listView1.Items.Insert(0,item1);
				listView1.Items[0].SubItems[0].Text=DateTime.Now.ToString();
				// item1 is the same object as Items[0], so the subitems end up in this order:
				// time, option label, first result, second result.
				item1.SubItems.Add(prikaz);
				listView1.Items[0].SubItems.Add(vystup[0]);
				listView1.Items[0].SubItems.Add(vystup[1]);
				// Each click adds exactly one row, so removing index 40 drops only the oldest row
				// and keeps the list at 40.
				if(listView1.Items.Count>40) listView1.Items.RemoveAt(40);//Vic jak 40 radku nikdy nezobrazime
			}
			odesilat=true;
		}
		/// <summary>
		/// Vyjady číslo panelu pro ciselnikove hlášení ze zaskrtnuteho prepinace
		/// </summary>
		/// <returns></returns>
		private byte VyberVerziTabla() {
			byte indexVybraneVerze=0;
			// Counts the radio buttons that come before the checked one, in Controls order. The
			// label and masked box are skipped. Buttons were added from Tablo16 to Tablo1, so "č.
			// 15" gives index 0 and "č. 0" gives index 15.
			for(int i=0;i<panel1.Controls.Count;i++) {
				if(panel1.Controls[i] is RadioButton) {
					if(((RadioButton)panel1.Controls[i]).Checked) break;
					indexVybraneVerze++;
				}
			}
			// Inverting the low four bits turns the index back into the shown number, offset from
			// '0'. Index 15 ("č. 0") gives 0, which is '0' (0x30). Index 0 ("č. 15") gives 15,
			// which is 0x3F. With nothing checked the index reaches 16 and gives 0x3F.
			return (byte)(((~indexVybraneVerze)&0x0f)+'0');
		}
		private void radioButtonTabloLinka_CheckedChanged(object sender,EventArgs e) {
			// Shared by all four tablo options: the version panel's Enabled follows whichever
			// option just changed.
			RadioButton radset=(RadioButton)sender;
			if(radset.Checked) {
				panel1.Enabled=true;
			} else panel1.Enabled=false;
		}

		private void radioButtonHsOn_CheckedChanged(object sender,EventArgs e) {

		}
		private void buttonZapnoutPji_Click(object sender,EventArgs e) {
			// The mediator returns false on failure, and the label then shows "Chyba" in place of
			// a status text.
			if(episMediator.UartPjiOn(true)) {
				label2.Text=PJI_ON;
			} else label2.Text="Chyba";
		}

		private void buttonVypnoutPji_Click(object sender,EventArgs e) {
			if(episMediator.UartPjiOn(false)) {
				label2.Text=PJI_OFF;
			} else label2.Text="Chyba";
		}

		private void buttonZapnoutModbus_Click(object sender,EventArgs e) {
			if(episMediator.UartModbusOn(true)) {
				label3.Text=MODBUS_ON;
			} else label3.Text="Chyba";
		}

		private void buttonVypnoutModbus_Click(object sender,EventArgs e) {
			if(episMediator.UartModbusOn(false)) {
				label3.Text=MODBUS_OFF;
			} else {
				label3.Text="Chyba";
			}
		}
		/// <summary>
		/// button2 switches heating on and button1 switches it off, both reporting in label4.
		/// </summary>
		private void button2_Click(object sender,EventArgs e) {
			if(episMediator.UartTopeniOn(true)) {
				label4.Text=TOPENI_ON;
			} else {
				label4.Text="Chyba";
			}
		}

		private void button1_Click(object sender,EventArgs e) {
			if(episMediator.UartTopeniOn(false)) {
				label4.Text=TOPENI_OFF;
			} else {
				label4.Text="Chyba";
			}
		}

		/// <summary>
		/// An empty path is rejected before any request is sent. A failure that throws shows its
		/// message.
		/// </summary>
		private void button3_Click(object sender,EventArgs e) {

			try {
				if(textBox1.Text!="") {
					//odesila zadost o soubor do pruchodu casti 1, uklada soubor s vazenim
					if(episMediator.ModbusVyctiSouborPP(1,textBox1.Text)) {
						MessageBox.Show("Načteno do souboru "+textBox1.Text);
					} else MessageBox.Show("Nepovedlo se soubor načíst. Máte zapnutý Modbus master?","",MessageBoxButtons.OK,MessageBoxIcon.Error);
				} else MessageBox.Show("Zadejte prosím název souboru.");

			} catch (Exception ex) {
				MessageBox.Show(ex.Message);
			}



		}

		private void button4_Click(object sender,EventArgs e) {
			// The path is copied only on OK; cancelling keeps the previously typed path.
			if(saveFileDialog1.ShowDialog()==DialogResult.OK) {
				textBox1.Text=saveFileDialog1.FileName.ToString();
			}
		}

	}
}
