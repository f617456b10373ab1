/*
 * Assembles the program for one test the way Main does: texts, settings, ParametryEpis, Exbios and
 * EpisMediator. It opens COM1 and gives the test its own temporary working directory. A WinForms
 * timer checks the open forms every 50 ms and closes message boxes, recording each as "title|text"
 * in zpravy so tests can assert on them. Dispose stops the timer, closes the port, returns to the
 * previous directory and deletes the temporary one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EPISdotNET.Registry;

namespace EPservis.Tests
{
	/// <summary>
	/// Program tak, jak ho sklada Main, nad zastupcem jednotky na COM1, s vlastnim pracovnim
	/// adresarem. Zpravy (MessageBox) zavira casovac a uklada jejich titulek a text.
	/// </summary>
	public class Jednotka : IDisposable
	{
		/// <summary>
		/// A field initializer, so this is read relative to the directory current at creation,
		/// before the constructor moves into the temporary folder.
		/// </summary>
		public EPISRegister texty = new EPISRegister("EpText.xml");
		public NacteneKonstanty nac;
		public ParametryEpis par;
		public Exbios exbios;
		public EpisMediator mediator;
		public string adresar;
		public List<string> zpravy = new List<string>();
		private Timer casovac = new Timer();
		/// <summary>
		/// Captured before the constructor changes directory, so Dispose can return here.
		/// </summary>
		private string puvodniAdresar = Directory.GetCurrentDirectory();

		public Jednotka() : this(TypyJednotky.Typ_245)
		{
		}

		public Jednotka(TypyJednotky typ)
		{
			Environment.SetEnvironmentVariable("EPIS_TYP", typ == TypyJednotky.Typ_236 ? "236" : "245");
			nac = Program.NactiTexty(texty);
			par = new ParametryEpis(nac);
			Program.NactiNastaveni(new EPISRegister("EpServis.xml"), par);
			// The type from the argument overrides whatever the settings file says.
			par.TypJednotky = typ;
			exbios = new Exbios(par, nac);
			exbios.TimeOutOccur += delegate { };
			mediator = new EpisMediator(exbios, par, nac);
			adresar = Path.Combine(Path.GetTempPath(), "epservis-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(adresar);
			Directory.SetCurrentDirectory(adresar);
			casovac.Interval = 50;
			casovac.Tick += new EventHandler(ZavriZpravy);
			casovac.Start();
			// The port is opened last, after the working directory and the message timer are in
			// place.
			if (!exbios.OpenCom("COM1")) throw new InvalidOperationException("COM1");
		}

		private void ZavriZpravy(object sender, EventArgs e)
		{
			// The open forms are copied first, because closing a form while looping over
			// Application.OpenForms would change the collection.
			foreach (Form okno in new List<Form>(EnumerujOkna()))
			{
				// Message boxes are recognised by a private msgbox_text field; any form without it
				// is left open.
				FieldInfo text = okno.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				if (text == null) continue;
				zpravy.Add(okno.Text + "|" + text.GetValue(okno));
				okno.Close();
			}
		}

		private static IEnumerable<Form> EnumerujOkna()
		{
			foreach (Form okno in Application.OpenForms) yield return okno;
		}

		/// <summary>
		/// Soubor s nahodnymi daty v pracovnim adresari.
		/// </summary>
		public byte[] Soubor(string jmeno, int delka, int seminko)
		{
			byte[] data = new byte[delka];
			// A seeded Random yields the same bytes for the same seed and length, so tests can
			// regenerate or compare the data.
			new Random(seminko).NextBytes(data);
			File.WriteAllBytes(Path.Combine(adresar, jmeno), data);
			return data;
		}

		public void Dispose()
		{
			casovac.Dispose();
			exbios.CloseCom();
			Directory.SetCurrentDirectory(puvodniAdresar);
			// The recursive delete removes every file the test wrote.
			Directory.Delete(adresar, true);
		}
	}
}
