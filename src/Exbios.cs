/*
 * Wraps one unit driver object in calls that add progress windows, message boxes and a shared bit
 * state for the unit's audio output registers. Most public methods forward to the single Ebios
 * instance built in the constructor. Long jobs (erasing, programming, comparing or reading chips)
 * either run inside a modal progress form that is handed that same instance, or loop here over
 * chip numbers while updating a FormPrubeh. Chip files are looked up as "<chip number>.chp" in the
 * current directory. The routing methods PropojDA, VuzRepro, VuzVneRepro, RidicRepro and RadioOut
 * share the fields vepAn, vepSp and vepAmp, so each call changes some bits and rewrites whole
 * registers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using EPISdotNET;
using System.Collections;
using System.Timers;

namespace EPservis
{
    /// <summary>
    /// Třída zajišťující všechny požadavky týkající se jednotky EPIS 
    /// včetně jejích veškerých metod a parametrů
    /// </summary>
    public class Exbios
    {

        #region odchytavani vypadku cas.cinnosti
        /// <summary>
        /// Raised from OnTimeOut when the driver reports a timeout; subscribers receive the
        /// driver's sender, not this object.
        /// </summary>
        public event EventHandler TimeOutOccur;
        #endregion

        /// <summary>
        /// The single driver instance created in the constructor; the progress forms opened here
        /// receive this same object rather than their own.
        /// </summary>
        private Ebios ebios = null;

        /// <summary>
        /// Unit settings shared with the driver and the forms. Here they are read for VerzeHW,
        /// TypJednotky, Chipy and RychlostIbisu, and written back for chip CRC flags and UART
        /// speeds.
        /// </summary>
        ParametryEpis parametryEpis = null;
        /// <summary>
        /// Holds the last programming form so OnChipEvent can advance its running counter. It is
        /// replaced on each ProgramujChipy call and is not cleared when the dialog closes.
        /// </summary>
        FormDvojityPrubehChipy formDvojityPrubeh = null;
        /// <summary>
        /// Message texts; the instance created here is replaced by the one passed to the
        /// constructor.
        /// </summary>
        NacteneKonstanty nacKonst = new NacteneKonstanty();

        /// <summary>
        /// Software copies of the output registers EPIS_ANALOG (vepAn), EPIS_SPEAKER (vepSp) and
        /// EP_AMLIF (vepAmp). The routing methods keep these between calls, change only their own
        /// bits and write the full value back. They start at 0 and are never filled from a read, so
        /// they reflect only what this object has written.
        /// </summary>
        int vepAn = 0, vepSp = 0, vepAmp = 0;

        /// <summary>
        /// konstruktor, v kterém se vytvoří instance nadřazené a podřazené třídy pro komunikaci
        /// </summary>
        /// <param name="parametryJednotkyEpis"></param>
        /// <param name="nac"></param>
        public Exbios(ParametryEpis parametryJednotkyEpis, NacteneKonstanty nac)
        {
            // The driver is built from the same settings and texts, and both of its events are
            // wired before any other call. A timeout or chip event during the first operation
            // therefore already reaches this object.
            nacKonst = nac;
            parametryEpis = parametryJednotkyEpis;

            ebios = new Ebios(parametryEpis, nacKonst);

            ebios.TimeOutOccur += new EventHandler(OnTimeOut);
            ebios.ChipEvent += new EventHandler(OnChipEvent);
        }

        /// <summary>
        /// Otevírá Com jednotky EPIS
        /// </summary>
        /// <param name="portIn"></param>
        /// <returns></returns>
        public bool OpenCom(String portIn)
        {
            // The driver's result decides. On failure the error box is shown here, so callers need
            // not report it again.
            if (!ebios.OpenCom(portIn))
            {
                MessageBox.Show(nacKonst.CHYBA_OTEVRENI_COM, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;

            }
            return true;
        }

        /// <summary>
        /// Testuje funkčnost jednotiky EPIS
        /// </summary>
        /// <returns></returns>
        public bool Alive()
        {
            // Passes the driver's liveness probe through unchanged, with no message.
            return ebios.Alive();
        }

        /// <summary>
        /// Maže Flashdisk v jednotce EPIS
        /// </summary>
        /// <param name="chipy">Seznam chipů, které mají být smazány</param>
        /// <returns></returns>
        public bool SmazChipy(byte[] chipy)
        {
            // An empty list counts as success and opens no window. Otherwise the erase runs inside
            // FormPrubehChipy with the shared driver, and the result is true only when that modal
            // dialog ends with OK.
            if (chipy.Length == 0) return true;
            FormPrubehChipy formPrubehChipy = new FormPrubehChipy(chipy, ebios, nacKonst);
            formPrubehChipy.ShowDialog();

            if (formPrubehChipy.DialogResult == DialogResult.OK)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Programuje daný chip/y jednotky EPIS
        /// </summary>
        /// <param name="chipy">číslo chipu/ů, které mají být naprogramovány</param>
        /// <returns></returns>
        public bool ProgramujChipy(byte[] chipy)
        {
            // Same pattern as SmazChipy, but the form is kept in formDvojityPrubeh. Chip events
            // raised by the driver while the dialog runs then advance its running counter through
            // OnChipEvent.
            if (chipy.Length == 0) return true;

            formDvojityPrubeh = new FormDvojityPrubehChipy(chipy, ebios, parametryEpis, nacKonst);
            formDvojityPrubeh.ShowDialog();

            if (formDvojityPrubeh.DialogResult == DialogResult.OK)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Programuje daný chip/y jednotky EPIS soubory z příslušných cest
        /// </summary>
        /// <param name="chipy">číslo chipu/ů, které mají být naprogramovány</param>
        /// <param name="cesty">cesty odpovídající pořadí v poli chipy, ze kterých se vezmou informace pro nahrání programů</param>
        /// <returns></returns>
        public bool ProgramujChipy(byte[] chipy, String[] cesty)
        {
            // Like the other overload, except that each chip uses the path at the same index in
            // cesty, so cesty is expected to be at least as long as chipy.
            if (chipy.Length == 0) return true;

            formDvojityPrubeh = new FormDvojityPrubehChipy(chipy, cesty, ebios, parametryEpis, nacKonst);
            formDvojityPrubeh.ShowDialog();

            if (formDvojityPrubeh.DialogResult == DialogResult.OK)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Překódovává data flashdisku a vkládá do informačních chipů
        /// </summary>
        /// <param name="chipy">číslo chipu/ů, které mají být zakódovány</param>
        /// <returns></returns>
        public bool ZapisOnlyInfoChip(byte[] chipy)
        {
            // The loop runs on this thread with a non-modal progress window.
            if (chipy.Length == 0) return true;


            FormPrubeh formPrubeh = new FormPrubeh();
            formPrubeh.Show();
            // The step per chip is 100 divided by the chip count. For example, 3 chips give 33 per
            // chip and the bar ends at 99; more than 100 chips give a step of 0.
            byte kolikZvysit = (byte)(100 / (chipy.Length));

            try
            {
                for (int i = 0; i < chipy.Length; i++)
                {
                    // A failure on one chip (missing file or refused write) is shown and the loop
                    // moves on. The return value therefore reports only a cancel or an error
                    // outside this inner block.
                    formPrubeh.ZobrazText = nacKonst.AKTUALIZACE_CHIPU + chipy[i].ToString() + nacKonst.CHIP_END;
                    Stream dataChipStream = null;
                    try
                    {
                        try
                        {
                            // The data file is "<chip>.chp" relative to the current directory; any
                            // open error becomes one message naming the file.
                            dataChipStream = File.OpenRead(chipy[i].ToString() + ".chp");
                        }
                        catch
                        {
                            throw new Exception(nacKonst.CHYBA_OTEVRENI_SOUBOR + chipy[i].ToString() + ".chp" + nacKonst.CHYBA_OTEVRENI_SOUBOR_END);
                        }

                        // The stream goes to the driver's ZapisInfoChip. A false result is turned
                        // into an exception so the catch below reports it with the chip number.
                        if (!ebios.ZapisInfoChip(chipy[i], true, dataChipStream))
                        {
                            throw new Exception(nacKonst.CHYBA_ZAPISU_INFORMACI_O_CHIPU + chipy[i].ToString());
                        }
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    }
                    finally
                    {
                        // Closes the file whether the write succeeded or not, before the next chip
                        // opens its own.
                        if (dataChipStream != null) dataChipStream.Close();
                    }


                    formPrubeh.AktualniStav += kolikZvysit;

                    // Cancel is checked only after a chip finishes, so a pressed cancel takes
                    // effect between chips and returns false after a notice.
                    if (formPrubeh.Konec)
                    {
                        MessageBox.Show(nacKonst.ZRUSENO_UZIVATELEM, nacKonst.INFORMACE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                // Disposes the progress form on every exit path, including the cancel and error
                // returns.
                formPrubeh.Dispose();
            }
        }

        /// <summary>
        /// porovnává naprogramované chipy v jednotce EPIS s daty v 
        /// odpovídajícím .chp souboru
        /// </summary>
        /// <param name="chipy">Chipy, které mají být zkontrolovány (číslo chipu je zároveň jeho index)</param>
        /// <param name="pole">Pole obsahující 'true' nebo 'false' na odpovídajícím indexu chipu, pokud 
        /// chip je ve shodě s .chp souborem, pak je na svém indexu 'true', 'false' v opačném případě
        /// pořadí dle pole chipy</param>
        /// <returns>'False' pokud je celková kontrola programování neúspěšná
        /// 'true' pokud kontrola proběhla v pořádku.</returns>
        public bool KontrolaChipVsSoubor(byte[] chipy, out bool[] pole)
        {
            // pole is allocated before the empty check, so callers get an array of chipy.Length
            // even for an empty list. pole[i] follows the order of chipy, not the chip numbers,
            // and entries stay false for chips not reached.
            pole = new bool[chipy.Length];

            if (chipy.Length == 0) return true;


            FormPrubeh formPrubeh = new FormPrubeh();
            formPrubeh.Show();
            bool crcOK = false;
            try
            {
                if (chipy.Length == 0) throw new Exception("0");


                // Same step rule as ZapisOnlyInfoChip; for example, 4 chips move the bar by 25
                // each.
                byte kolikZvysit = (byte)(100 / chipy.Length);
                // Counts compare failures across all chips in this call. It is passed by ref so
                // the helper can raise it.
                int pocetChyb = 0;
                for (byte i = 0; i < chipy.Length; i++)
                {
                    Stream dataChipStream = File.Open(chipy[i] + ".chp", FileMode.Open);

                    // The helper throws on the third failure and sets pocetChyb to 10 on cancel,
                    // so this limit is reached only by a cancel. After a first or second failure
                    // the loop still stores that chip's crcOK. Example: failures on chips 2 and 5
                    // of 8 are each reported and the loop continues; a third failure ends the
                    // whole check with false.
                    if (!KontrolaChipSoubor(dataChipStream, chipy[i], formPrubeh, kolikZvysit, ref pocetChyb, out crcOK))
                        if (pocetChyb > 5)
                            return false;

                    // Chipy is indexed by chip number, so each value in chipy must be a key in the
                    // settings' chip table. The driver's CRC verdict is saved on that entry as
                    // well as in pole.
                    Chip chip = (Chip)parametryEpis.Chipy[chipy[i]];
                    chip.CRC = crcOK;
                    pole[i] = crcOK;
                }
                return true;
            }
            catch (Exception e)
            {
                // An exception whose message is exactly "0" is treated as success. Any other
                // exception, including the helper's "Kontrola byla ukončena", is shown and returns
                // false.
                if (e.Message == "0") return true;
                MessageBox.Show(e.Message, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                // Closes the progress form on every exit, including the early return after a
                // cancel.
                formPrubeh.Close();
            }
        }

        /// <summary>
        /// porovnává naprogramované chipy v jednotce EPIS s daty v 
        /// odpovídajícím .chp souboru, který je delší než 2048 bytů
        /// </summary>
        /// <param name="chipy">Chipy, které mají být zkontrolovány (číslo chipu je zároveň jeho index)</param>
        /// <param name="cesta">Cesta k .chp souboru</param>
        /// <returns>'False' pokud je celková kontrola programování neúspěšná
        /// 'true' pokud kontrola proběhla v pořádku.</returns>
        public bool KontrolaChipVsSouborDlouhy(byte[] chipy, String cesta)
        {

            // An empty list returns true without opening a window or a file.
            if (chipy.Length == 0) return true;


            FormPrubeh formPrubeh = new FormPrubeh();
            formPrubeh.Show();
            bool crcOK = false;
            try
            {
                // The step is computed from the full list, but the helper advances the bar only
                // once; for example, 4 chips move it only to 25.
                byte kolikZvysit = (byte)(100 / chipy.Length);
                Stream dataChipStream = File.Open(cesta, FileMode.Open);
                // Only the first chip number is compared against the single file at cesta. That
                // one crcOK result is then copied to every chip in the list.
                bool r = KontrolaChipSouborDlouhy(dataChipStream, chipy[0], formPrubeh, kolikZvysit, out crcOK);
                for (int i = 0; i < chipy.Length; i++)
                {
                    Chip chip = (Chip)parametryEpis.Chipy[chipy[i]];
                    chip.CRC = crcOK;
                }
                // Closes the file after the CRC flags are stored. r is false on a compare failure
                // or on cancel.
                dataChipStream.Close();
                return r;

            }
            catch (Exception e)
            {
                // A message of exactly "0" counts as success, as in KontrolaChipVsSoubor; other
                // exceptions are shown and return false.
                if (e.Message == "0") return true;
                MessageBox.Show(e.Message, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                formPrubeh.Dispose();
            }
        }

        private bool KontrolaChipSoubor(Stream dataChipStream, byte chip, FormPrubeh formPrubeh, int kolikZvysit, ref int pocetChyb, out bool crcOK)
        {

            // The bar is labelled before the driver call so the user sees which chip is being
            // compared.
            formPrubeh.ZobrazText = nacKonst.KONTROLA_CHIP_VS_FILE + chip.ToString() + nacKonst.CHIP_END;
            crcOK = false;
            // A false result is reported as a failed comparison. crcOK is the value callers store
            // as the chip's CRC state.
            if (!ebios.ChipVsFile(chip, dataChipStream, out crcOK))
            {
                pocetChyb += 1;
                MessageBox.Show(nacKonst.CHYBA_CHIP_VS_FILE + chip.ToString() + nacKonst.CHIP_END, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // A third failure in the same call ends the whole check: the exception reaches the
                // caller's catch, which shows its text and returns false.
                if (pocetChyb > 2)
                {
                    throw new Exception("Kontrola byla ukončena");
                }
                return false;
            }

            // Progress advances only on a successful compare, so failed chips leave a gap in the
            // bar.
            formPrubeh.AktualniStav += kolikZvysit;

            if (formPrubeh.Konec)
            {
                MessageBox.Show(nacKonst.ZRUSENO_UZIVATELEM, nacKonst.INFORMACE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Setting the shared counter to 10 is how the caller tells a cancel apart, since
                // both a cancel and a failed compare return false.
                pocetChyb = 10;
                return false;
            }
            return true;
        }

        private bool KontrolaChipSouborDlouhy(Stream dataChipStream, byte chip, FormPrubeh formPrubeh, int kolikZvysit, out bool crcOK)
        {

            // Same steps as KontrolaChipSoubor, but with the driver's long-file compare and no
            // failure counter: one failure is reported and returns false.
            formPrubeh.ZobrazText = nacKonst.KONTROLA_CHIP_VS_FILE + chip.ToString() + nacKonst.CHIP_END;
            crcOK = false;
            if (!ebios.ChipVsFileDlouhySoubor(chip, dataChipStream, out crcOK))
            {
                MessageBox.Show(nacKonst.CHYBA_CHIP_VS_FILE + chip.ToString() + nacKonst.CHIP_END, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            formPrubeh.AktualniStav += kolikZvysit;

            // A cancel after the single long compare still returns false. The caller stores crcOK
            // in either case.
            if (formPrubeh.Konec)
            {
                MessageBox.Show(nacKonst.ZRUSENO_UZIVATELEM, nacKonst.INFORMACE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            return true;
        }

        /// <summary>
        /// zjistí zda jsou chipy zastaralé za pomoci souboru v nichž jsou uloženy
        /// časy jako naposled byl chip naplněn daty (v jakýkoli čas v daný den)
        /// vyhodnotí zda-li je chip uprostřed smazán nebo převeden do stavu seřízen/formátován
        /// nebo neprázdný
        /// </summary>
        /// <param name="chipy"></param>
        /// <param name="casy"></param>
        /// <param name="chybne"></param>
        /// <returns></returns>
        public bool NajdiNeaktualniChipy(byte[] chipy, DateTime[] casy, out List<byte> chybne, out string chybneChipyStr)
        {
            // Both out values are set first so they are valid on every return. A chip is listed as
            // outdated when its contents differ from its .chp file, or when the file's date
            // differs from casy[i]; casy is indexed like chipy.
            chybneChipyStr = "";
            chybne = new List<byte>();
            if (chipy.Length == 0) return true;


            FormPrubeh formPrubeh = new FormPrubeh();
            formPrubeh.Show();
            bool crcOK = false;
            try
            {
                if (chipy.Length == 0) throw new Exception("0");


                // Step per chip as above. Chips without a .chp file, or whose state read fails,
                // are skipped without advancing the bar.
                byte kolikZvysit = (byte)(100 / chipy.Length);
                for (byte i = 0; i < chipy.Length; i++)
                {
                    // Chips with no file in the current directory are neither checked nor listed.
                    if (File.Exists(chipy[i] + ".chp"))
                    {
                        formPrubeh.ZobrazText = nacKonst.KONTROLA_CHIP_VS_FILE + chipy[i].ToString() + nacKonst.CHIP_END;
                        string pom;
                        // StavDataChip returns true for any successful read, whatever state it
                        // finds. This check therefore skips only chips whose first bytes cannot be
                        // read, and with zobrazChybu true that read failure is shown.
                        if (StavDataChip(chipy[i], out pom, true))
                        {
                            Stream dataChipStream=null;
                            try
                            {
                                // A file that exists but cannot be opened ends the whole search
                                // with false and no message.
                                dataChipStream = File.OpenRead(chipy[i] + ".chp");
                            }
                            catch
                            {
                                return false;
                            }

                            // A compare failure also ends the whole search with false after a
                            // message, whereas KontrolaChipVsSoubor lets two failures pass.
                            if (!ebios.ChipVsFile(chipy[i], dataChipStream, out crcOK))
                            {
                                MessageBox.Show(nacKonst.CHYBA_CHIP_VS_FILE + chipy[i].ToString() + nacKonst.CHIP_END, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return false;
                            }

                            // The CRC verdict is stored on the chip entry before the date check,
                            // so it is kept even if the search stops later.
                            Chip chip = (Chip)parametryEpis.Chipy[chipy[i]];
                            chip.CRC = crcOK;


                            // Only the date part of the file's last write time is kept; for
                            // example, 14:35 on a day becomes midnight of that day. CompareTo
                            // needs an exact match, so casy[i] must also be at midnight: a value
                            // with a time of day never equals this, and the chip is listed.
                            DateTime casSouboru = File.GetLastWriteTime(chipy[i] + ".chp");
                            DateTime casSouboruZkracen = new DateTime(casSouboru.Year, casSouboru.Month, casSouboru.Day);
                            int porovnani = casy[i].CompareTo(casSouboruZkracen);

                            // A CRC mismatch takes priority and adds the chip once, followed by ",
                            // ". A date mismatch adds "\n " instead. Example: chip 3 mismatched
                            // and chip 7 outdated give "3, 7\n ".
                            if (!crcOK)
                            {
                                chybne.Add(chipy[i]);
                                chybneChipyStr += chipy[i];
                                chybneChipyStr += ", ";
                            }
                            else if (porovnani != 0)
                            {
                                chybneChipyStr += chipy[i];
                                chybneChipyStr += "\n ";
                                chybne.Add(chipy[i]);
                            }

                            

                            // The bar moves only for chips that were actually compared.
                            formPrubeh.AktualniStav += kolikZvysit;

                            if (formPrubeh.Konec)
                            {
                                MessageBox.Show(nacKonst.ZRUSENO_UZIVATELEM, nacKonst.INFORMACE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // The "0" message is handled the same way as in the other checks.
                if (e.Message == "0") return true;
                MessageBox.Show(e.Message, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                formPrubeh.Dispose();
            }
        }

        #region ForDebugOnly
        /// <summary>
        /// Určena pro ladění.
        /// </summary>
        /// <param name="chipy"></param>
        /// <param name="directory"></param>
        /// <returns></returns>
        public bool ChipToFile(byte[] chipy, String directory)
        {



            // The reading into directory happens inside the dialog. Its result is not checked, so
            // this returns true.
            FormDvojityPrubehNacistChipy formDvojityPrubehNacistChipy = new FormDvojityPrubehNacistChipy(chipy, parametryEpis, ebios, directory, nacKonst);
            formDvojityPrubehNacistChipy.ShowDialog();
            return true;
        }
        #endregion

        /// <summary>
        /// Nahrání monitoru do PAL pole na HW jednotek EPIS serie 245 (není užívána)
        /// </summary>
        /// <param name="fileName">File in .hex format</param>
        /// <returns>True if programming was successfull</returns>
        public bool PalMonitor(String fileName)
        {


            // Title and label are set before the modal dialog starts; the upload itself runs
            // inside the form with the shared driver.
            FormPrubehPalMonitor formProgressPalMonitor = new FormPrubehPalMonitor(fileName, ebios, nacKonst);
            formProgressPalMonitor.Text = nacKonst.NAHRANI_MONITORU;
            formProgressPalMonitor.ZobrazText = nacKonst.NAHRANI_MONITORU;

            if (formProgressPalMonitor.ShowDialog() == DialogResult.OK)
                return true;
            else return false;
        }

        /// <summary>
        /// Kontrola monitoru v PAL poli na HW jednotek EPIS serie 245 v pásmu EEPROM(není užívána)
        /// </summary>
        /// <param name="fileName">File in .hex format</param>
        /// <returns>True if programming was successfull</returns>
        public bool PorovnejMonitor(String fileName, out bool vysledek)
        {


            // Same as PalMonitor but for comparison. The form's Vysledek is copied out on both
            // paths, so vysledek holds the form's value even when the dialog did not end with OK.
            FormPrubehKontrolaMonitoru formProgressPalMonitor = new FormPrubehKontrolaMonitoru(fileName, ebios, nacKonst);
            formProgressPalMonitor.Text = nacKonst.POROVNANI_MONITORU;
            formProgressPalMonitor.ZobrazText = nacKonst.POROVNANI_MONITORU;

            if (formProgressPalMonitor.ShowDialog() == DialogResult.OK)
            {
                vysledek = formProgressPalMonitor.Vysledek;
                return true;
            }
            else
            {
                vysledek = formProgressPalMonitor.Vysledek;
                return false;
            }
        }

        /// <summary>
        /// Zapíše data do eeprom jednotky EPIS
        /// </summary>
        /// <param name="adresa">Adresa v eeprom, na kterou je třeba zapsat</param>
        /// <param name="hodnota">Data k zapsání</param>
        /// <param name="zobrazitChybu">Pokud se má zobrazit messageBox s vzniklou chybou při 
        /// provádění této funkce, pak je true</param>
        /// <param name="testPripojeniJednotky">pokud je nutno otestovat, zda je jednotka
        /// připojena, pak je tento parametr true. probíhá v asynchronních procesech...</param>
        /// <returns>True if successfull</returns>
        public bool WriteEEPROM(int adresa, int hodnota, bool zobrazitChybu, bool testPripojeniJednotky)
        {
            // testPripojeniJednotky goes straight to the driver. The message is optional so that
            // loops such as WriteCRCtoEEPROM can report one error of their own.
            if (!ebios.WriteEEPROM(adresa, hodnota, testPripojeniJednotky))
            {
                if (zobrazitChybu)
                    MessageBox.Show(nacKonst.CHYBA_ZAPIS_EEPROM, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Zapíše data do flashe v jednotce EPIS
        /// </summary>
        /// <param name="stranka">číslo stránky (chipu)</param>
        /// <param name="offs">offset od 0 v celé stránce (chipu)</param>
        /// <param name="pocetBytu">kolik se má zapsat bytů (1.. max. 512)</param>
        /// <param name="data">pole dat, z nichž se má vycházet</param>
        /// <returns></returns>
        public bool WriteMem(int stranka, int offs, int pocetBytu, byte[] data)
        {
            // There is no message on failure; callers get the driver's result directly.
            return ebios.WriteMem(stranka, offs, pocetBytu, data);
        }


        /// <summary>
        /// čte ze zadané adresy EEPROM konkrétní hodnotu
        /// </summary>
        /// <param name="adresa">adresa v rozmezí 0 až 255</param>
        /// <param name="hodnota">načtená hodnota</param>
        /// <param name="zobrazitChybu">Pokud se má zobrazit messageBox s vzniklou chybou při 
        /// provádění této funkce, pak je true</param>
        /// <param name="testPripojeniJednotky">pokud je nutno otestovat, zda je jednotka
        /// připojena, pak je tento parametr true. probíhá v asynchronních procesech...</param>
        /// <returns></returns>
        public bool ReadEEPROM(int adresa, out int hodnota, bool zobrazitChybu, bool testPripojeniJednotky)
        {
            // hodnota is whatever the driver set, including on failure.
            if (!ebios.ReadEEPROM(adresa, out hodnota, testPripojeniJednotky))
            {
                if (zobrazitChybu)
                    MessageBox.Show(nacKonst.CHYBA_CTENI_EEPROM, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        public bool ReadMem(int stranka, int offs, int pocet, ref byte[] nacteno)
        {
            // The read is issued twice with the same arguments. nacteno holds the data of the
            // second read, and only that read's result is returned.
            ebios.ReadMem(stranka, offs, pocet, ref nacteno);
            return ebios.ReadMem(stranka, offs, pocet, ref nacteno);
        }

        /// <summary>
        /// Čtení hodnoty daného digitpotu
        /// </summary>
        /// <param name="digitpot">0-11, hodnoty veličin viz. popis routiny</param>
        /// <param name="hodnota">vrátí načtenou hodnotu digitpotu</param>
        /// <param name="zobrazitChybu">Pokud se má zobrazit messageBox s vzniklou chybou při 
        /// provádění této funkce, pak je true</param>
        /// <returns></returns>
        public bool ReadPot(int digitpot, out int hodnota, bool zobrazitChybu)
        {
            // hodnota is set to 0 first so it has a value for the default case. Each case number
            // selects a fixed pair of driver arguments, labelled by the comments beside each case.
            // Numbers outside 0 to 11 return false without any read.
            hodnota = 0;
            try
            {
                int nacteno;
                switch (digitpot)
                {
                    case 0: return (ebios.ReadPot(85, 176, out hodnota)); //modulace (Levy)
                    case 1: return (ebios.ReadPot(85, 177, out hodnota)); //modulace (Pravy)

                    case 2: return (ebios.ReadPot(85, 180, out hodnota)); //úroveň zpětné vazby
                    case 3: return (ebios.ReadPot(85, 181, out hodnota)); // "*"           "*"

                    case 4: return (ebios.ReadPot(85, 184, out hodnota)); //výkon maj (Levy)
                    case 5: return (ebios.ReadPot(85, 185, out hodnota)); //výkon maj (Pravy)

                    case 6: return (ebios.ReadPot(85, 188, out hodnota)); //neměnit !

                    case 7: return (ebios.ReadPot(90, 176, out hodnota)); //modulace zesilovače
                    case 8: return (ebios.ReadPot(90, 180, out hodnota)); //modulace menice

                    case 9: return (ebios.ReadPot(90, 184, out hodnota)); //výkon zesilovače

                    // Cases 10 and 11 are mirrored around 63, so a raw 13 is returned as 50.
                    // WritePot applies the same 63 minus value, so a read after a write gives back
                    // the written value. A raw value above 63 wraps through the byte cast; for
                    // example, 64 becomes 255.
                    case 10: nacteno = 0;
                        if (!ebios.ReadPot(90, 188, out nacteno))
                            return false;
                        else
                            hodnota = (byte)(63 - nacteno);
                        return true;
                    //výkon menice maj

                    case 11: nacteno = 0;
                        if (!ebios.ReadPot(90, 189, out nacteno))
                            return false;
                        else
                            hodnota = (byte)(63 - nacteno);
                        return true;//výkon maj zesilovače??

                    default: return false;
                }
            }
            catch
            {
                // Only exceptions reach this message; a plain false from the driver returns false
                // silently.
                if (zobrazitChybu)
                    MessageBox.Show(nacKonst.CHYBA_CTENI_POT, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Zapisuje do EEPROM poloze digitalnich potenciometru
        /// </summary>
        /// <param name="digitpot">Cislo potenciometru 0-11, hodnoty veliciny viz. popis routiny</param>
        /// <param name="hodnota">Pozadovane nastaveni digitpotu</param>
        /// <param name="zobrazitChybu">Pokud se má zobrazit messageBox s vzniklou chybou při 
        /// provádění této funkce, pak je true</param>
        /// <param name="test">Pokud má být testováno pouze připojení jednotky</param>
        /// <returns></returns>
        public bool WritePot(byte digitpot, int hodnota, bool zobrazitChybu, bool test)
        {
            // Each case writes the position with WritePot3B and then, unless test is true, sends
            // one or two WritePot2B commands. Cases 0 and 1, 2 and 3, 4 and 5, and 10 and 11 share
            // the same 3-byte write and differ only in that follow-up command. Any false result
            // stops at once and returns false.
            try
            {
                switch (digitpot)
                {
                    case 0: if (!ebios.WritePot3B(85, 160, hodnota)) return false;
                        if (!test) if (!ebios.WritePot2B(85, 224)) return false; return true;	//modulace (Levy)

                    case 1: if (!ebios.WritePot3B(85, 160, hodnota)) return false;
                        if (!test) if (!ebios.WritePot2B(85, 225)) return false; return true;	//modulace (Pravy)

                    case 2: if (!ebios.WritePot3B(85, 164, hodnota)) return false;
                        if (!test) if (!ebios.WritePot2B(85, 228)) return false; return true;	//úroveň zpětné vazby

                    case 3: if (!ebios.WritePot3B(85, 164, hodnota)) return false;
                        if (!test) if (!ebios.WritePot2B(85, 229)) return false; return true;	//"*"

                    case 4: if (!ebios.WritePot3B(85, 168, hodnota)) return false;
                        if (!test) if (!ebios.WritePot2B(85, 232)) return false; return true; 	//výkon maj (Levy)

                    case 5: if (!ebios.WritePot3B(85, 168, hodnota)) return false;
                        if (!test) if (!ebios.WritePot2B(85, 233)) return false; return true;	//výkon maj (Pravy)

                    case 6: if (!ebios.WritePot3B(85, 172, hodnota)) return false;
                        if (!test)
                        {
                            if (!ebios.WritePot2B(85, 236)) return false;
                            if (!ebios.WritePot2B(85, 237)) return false;
                        }
                        return true;

                    case 7: if (!ebios.WritePot3B(90, 160, hodnota)) return false;
                        if (!test)
                        {
                            if (!ebios.WritePot2B(90, 224)) return false;
                            if (!ebios.WritePot2B(90, 225)) return false;
                        }
                        return true;	//modulace zesilovače

                    case 8: if (!ebios.WritePot3B(90, 164, hodnota)) return false;
                        if (!test)
                        {
                            if (!ebios.WritePot2B(90, 228)) return false;
                            if (!ebios.WritePot2B(90, 229)) return false;
                        }
                        return true;	//modulace menice

                    case 9: if (!ebios.WritePot3B(90, 168, hodnota)) return false;
                        if (!test)
                        {
                            if (!ebios.WritePot2B(90, 232)) return false;
                            if (!ebios.WritePot2B(90, 233)) return false;
                        }
                        return true;	//výkon zesilovače

                    // Inverted as in ReadPot; for example, a requested 50 is written as 13. The
                    // byte cast wraps values above 63 in the same way.
                    case 10: if (!ebios.WritePot3B(90, 172, (byte)(63 - hodnota))) return false;
                        if (!test)
                        {
                            if (!ebios.WritePot2B(90, 236)) return false;
                        }
                        return true;	//výkon menice maj

                    case 11: if (!ebios.WritePot3B(90, 172, (byte)(63 - hodnota))) return false;
                        if (!test)
                        {
                            if (!ebios.WritePot2B(90, 237)) return false;
                        }
                        return true;	//výkon maj zesilovače??

                    default: return false;
                }
            }
            catch
            {
                // As in ReadPot, a false from the driver returns false without a message; only
                // exceptions are shown.
                if (zobrazitChybu)
                    MessageBox.Show(nacKonst.CHYBA_ZAPIS_POT, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        public void OnTimeOut(object sender, EventArgs e)
        {
            // Checking for subscribers avoids calling a null delegate. The driver's sender and
            // arguments are passed on unchanged.
            if (this.TimeOutOccur != null)
                this.TimeOutOccur(sender, e);
        }

        public void OnChipEvent(Object sender, EventArgs e)
        {
            // Each driver chip event adds 1 to the running counter of the most recent programming
            // form, if one has been opened.
            if (formDvojityPrubeh != null)
            {
                formDvojityPrubeh.AktualniStavPrubezny += 1;
            }
        }

        /// <summary>
        /// Odpojení a uvolnění komunikačního portu
        /// </summary>
        /// <returns></returns>
        public bool CloseCom()
        {
            // Same pattern as OpenCom, with the close-failure text.
            if (!ebios.CloseCom())
            {
                MessageBox.Show(nacKonst.CHYBA_ZAVRENI_COM, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        ushort Hd(char c)
        {
            // Converts one hex digit: '0' to '9' give 0 to 9, and letters count from 'A', so 'F'
            // gives 15. Only uppercase digits are expected; lowercase letters give values above
            // 15.
            if (c <= '9')
                return (ushort)(c - '0');
            else
                return (ushort)(c - 'A' + 10);
        }

        ushort Adresa(String rad)
        {
            // Reads the first four characters as a hex number, high digit first. For example,
            // "1A2F" gives 4096 + 2560 + 32 + 15 = 6703.
            return (ushort)(4096 * Hd(rad[0]) + 256 * Hd(rad[1]) + 16 * Hd(rad[2]) + Hd(rad[3]));
        }

        byte B1(String rad)
        {
            // B1, B2 and B3 take the hex byte at character offsets 0, 2 and 4; for example,
            // "12AB3C" gives 0x12, 0xAB and 0x3C.
            return (byte)(16 * Hd(rad[0]) + Hd(rad[1]));
        }

        byte B2(String rad)
        {
            return (byte)(16 * Hd(rad[2]) + Hd(rad[3]));
        }

        byte B3(String rad)
        {
            return (byte)(16 * Hd(rad[4]) + Hd(rad[5]));
        }

        /// <summary>
        /// Zavádí monitor do jednotky EPIS. Monitor je nakrýván v souboru monitor.dat
        /// obsahujícím hex formát zapisovaný do RAM.
        /// </summary>
        /// <param name="slozka">Cesta k umístění souboru monitor.dat s monitorem</param>
        /// <returns></returns>
        public bool ZavedMonitor(String slozka)
        {
            // Declared outside the try blocks so the final finally can close it wherever loading
            // stopped.
            StreamReader soubor = null;
            try
            {
                // This is only an existence check; the file is opened again further down.
                File.OpenRead(slozka + "\\monitor.dat").Close();
            }
            catch
            {
                MessageBox.Show(nacKonst.NENI_MONITOR, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // The prompt stays visible while PripojEPIS waits and is closed in the finally whether
            // or not the unit answered. DoEvents lets the prompt paint before the blocking wait.
            FormText formText = new FormText();
            formText.ZobrText = nacKonst.PROVED_RESET;
            formText.Show();
            Application.DoEvents();
            try
            {
                // The user is asked to reset the unit, then the method waits up to 10000 for it to
                // answer. An exception here ends loading as an unanswered connect does.
                if (!ebios.PripojEPIS(10000))
                {
                    MessageBox.Show(nacKonst.JEDNOTKA_NEODPOVIDA, nacKonst.INFORMACE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            catch
            {
                MessageBox.Show(nacKonst.JEDNOTKA_NEODPOVIDA, nacKonst.INFORMACE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                formText.Close();
            }

            // The cancel button is turned off, so loading cannot be stopped partway. The bar moves
            // by 1 for each data line.
            FormPrubeh formPrubeh = new FormPrubeh();

            int krok = 1;
            formPrubeh.Rozsah = 2246;
            formPrubeh.ZobrazText = nacKonst.ZAVADI_SE_MONITOR;
            formPrubeh.AktivniTlacitko = false;

            formPrubeh.Show();

            try
            {
                FileInfo fi = new FileInfo(slozka + "\\monitor.dat");
                soubor = fi.OpenText();

                String rad;
                char cil;
                ushort mem = 0;
                // The file is read as blocks of lines: a line starting with '@' whose second
                // character names the target memory, a four-digit hex start address, data lines,
                // and a line starting with '#'. If the end of file comes before the end marker,
                // ReadLine returns null, indexing it throws, and loading ends in the error message
                // below.
                rad = soubor.ReadLine();
                do
                {
                    while (rad[0] != '@') rad = soubor.ReadLine();
                    // 'P' lines carry three bytes written with PmWrite, and 'D' lines carry two
                    // bytes written with DmWrite1. Any other target character skips its data lines
                    // without writing or advancing the address, though the bar still moves.
                    cil = rad[1];
                    rad = soubor.ReadLine();
                    // Each block restarts at its own address, and mem rises by one per data line,
                    // so consecutive lines go to consecutive addresses.
                    mem = Adresa(rad);

                    rad = soubor.ReadLine();
                    while (rad[0] != '#')
                    {
                        formPrubeh.AktualniStav += krok;
                        switch (cil)
                        {
                            // A refused write throws, which stops loading and shows the
                            // loading-error message. The lines written before it stay in the unit,
                            // and Go is not called.
                            case 'P': if (!ebios.PmWrite(mem, B1(rad), B2(rad), B3(rad))) throw new Exception("");
                                mem++;
                                break;
                            case 'D': if (!ebios.DmWrite1(mem, B1(rad), B2(rad))) throw new Exception("");
                                mem++;
                                break;
                        }

                        rad = soubor.ReadLine();
                    }
                    // The line after '#' is either the end marker that stops the loop, or a line
                    // that the '@' scan at the top of the loop passes over.
                    rad = soubor.ReadLine();
                } while (rad != "\x1B\x1Bo");

                // Starts execution at address 0 after all blocks are written. Its result is not
                // checked, so the method returns true once the file has loaded.
                ebios.Go(0);

                return true;
            }
            catch
            {
                MessageBox.Show(nacKonst.CHYBA_ZAVADENI_MONITOR, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                if (soubor != null)
                    soubor.Close();
                formPrubeh.Close();
            }
        }

        /// <summary>
        /// Konfigurace ComPortu. Upravuje jeho: rychlost, parametry, atd...
        /// </summary>
        /// <param name="rychlost"></param>
        /// <returns></returns>
        public bool KonfigurujCom(Int32 rychlost)
        {
            // rychlost goes straight to the driver; a refusal shows the configuration error text.
            if (!ebios.KonfigurujCom(rychlost))
            {
                MessageBox.Show(nacKonst.CHYBA_KONFIGURACE_COM, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }


        /// <summary>
        /// Nastavení rychlosti komunikace s jednotkou EPIS
        /// výchozí jsou hodnoty 115200 a 1250000
        /// </summary>
        /// <param name="speed"></param>
        /// <returns></returns>
        public bool SetSpeed(Int32 speed)
        {
            // A refused speed change is shown as information, not as an error, with the requested
            // speed in the text.
            if (!ebios.SetSpeed(speed))
            {
                MessageBox.Show(nacKonst.CHYBA_ZMENA_PRENOS_RYCHLOSTI + speed.ToString() + nacKonst.CHYBA_ZMENA_PRENOS_RYCHLOSTI_END, nacKonst.INFORMACE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reset jednotky EPIS. Typ 236 má extra
        /// </summary>
        /// <param name="testPripojeniJednotky">Testuje připojení jednotky EPIS</param>
        /// <param name="zobrazChybu"></param>
        /// <returns></returns>
        public bool ResetEpis(bool testPripojeniJednotky, bool zobrazChybu)
        {
            try
            {
                // Units of type 236 first get a DmWrite236 of 0 to address 15871, then the common
                // WriteSR(0). If the first write fails, the second is not sent. The "jedno"
                // exceptions only route control to the catch.
                if (parametryEpis.TypJednotky == TypyJednotky.Typ_236)
                    if (!ebios.DmWrite236(15871, 0, testPripojeniJednotky)) throw new Exception("jedno");

                if (!ebios.WriteSR(0, testPripojeniJednotky)) throw new Exception("jedno");

                return true;
            }
            catch
            {
                if (zobrazChybu)
                    MessageBox.Show(nacKonst.CHYBA_ODPOJENI, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Vypočítá konstantu a poslední dva byty zapíše na adr. 38 a 39 v EEPROM
        /// </summary>
        /// <param name="testPripojeniJednotky">Testuje připojení jednotky EPIS</param>
        /// <param name="zobrazChybu"></param>
        /// <returns></returns>
        public bool WriteCRCtoEEPROM(bool testPripojeniJednotky, bool zobrazChybu)
        {
            // The sum starts at 1 and adds the 26 EEPROM bytes at addresses 0 to 25, wrapping at
            // 16 bits. Example: 26 bytes of 10 give 261 (0x0105), so address 38 gets 0x05 and
            // address 39 gets 0x01. A failed read or write stops at once, so address 38 can be
            // updated without 39.
            UInt16 soucet = 1;
            int nacteno = 0;
            try
            {
                for (byte i = 0; i < 26; i++)
                {
                    // Reads and writes pass false for the message flag, so at most one message,
                    // the CRC one below, is shown for the whole operation.
                    if (!ReadEEPROM(i, out nacteno, false, testPripojeniJednotky)) throw new Exception("jedno");
                    soucet += (UInt16)nacteno;
                }

                if (!WriteEEPROM(38, (byte)(soucet), false, testPripojeniJednotky)) throw new Exception("jedno");
                if (!WriteEEPROM(39, (byte)(soucet >> 8), false, testPripojeniJednotky)) throw new Exception("jedno");

                return true;
            }
            catch
            {
                if (zobrazChybu)
                    MessageBox.Show(nacKonst.CHYBA_ZAPISU_CRC_DO_EEPROM, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        public bool MemIdent(int chip, out UInt16 typ)
        {
            // Both the result and typ come straight from the driver.
            return ebios.MemIdent(chip, out typ);
        }

        public bool NactiInfoChip(int chip, out DateTime dateTimeSoubor, out int velikost)
        {
            return ebios.NactiInfoChip(chip, out dateTimeSoubor, out velikost);
        }

        /// <summary>
        /// Nastavuje signál RESET v jednotce EPIS (MASTER RESET)
        /// </summary>
        /// <param name="stav">True = stisk</param>
        /// <returns></returns>
        public bool Rts(bool stav)
        {
            // The public name is Rts, but stav goes to the driver's Rst; there is no message on
            // failure.
            return ebios.Rst(stav);
        }

        /// <summary>
        /// Čtení chipu
        /// </summary>
        /// <param name="chip"></param>
        /// <param name="offs"></param>
        /// <param name="pocet"></param>
        /// <param name="nacteno"></param>
        /// <param name="zobrazChybu">Pokud se má zobrazit messageBox s vzniklou chybou při 
        /// provádění této funkce, pak je true</param>
        /// <returns></returns>
        public bool CtiChip(int chip, int offs, int pocet, ref byte[] nacteno, bool zobrazChybu)
        {
            // nacteno is filled by the driver. The chip number is added to the message so the user
            // can tell which chip failed.
            if (!ebios.CtiChip(chip, offs, pocet, ref nacteno))
            {
                if (zobrazChybu)
                {
                    MessageBox.Show(nacKonst.CHYBA_CTENI_CHIPU + chip.ToString(), nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }
            return true;
        }

        public bool IORead(int adresa, out int nacteno, bool zobrazChybu)
        {
            if (!ebios.IORead(adresa, out nacteno))
            {

                if (zobrazChybu)
                {
                    MessageBox.Show(nacKonst.CHYBA_CTENI_IO, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }
            return true;
        }
        public bool IOWrite(int adresa, int hodnota, bool zobrazChybu)
        {
            // These writes bypass the vepAn, vepSp and vepAmp copies. A direct write to one of
            // those registers is overwritten the next time a routing method writes its stored
            // value.
            if (!ebios.IOWrite(adresa, hodnota))
            {
                if (zobrazChybu)
                {
                    MessageBox.Show(nacKonst.CHYBA_ZAPISU_IO, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }
            return true;
        }

        public bool ZrusVsechnaPropojeni()
        {
            // Clears targets 0, 1 and 2 in turn through the PZRUS path of PropojDA, which turns
            // the sine off and disconnects before switching the matching amplifier off. It then
            // sends VuzRepro with PZRUS and VYP. The value 4 for hodnotaKmit is not used on that
            // path. The first failure stops the sequence, and PropojDA shows its own message.
            if (!PropojDA(Konstanty.PZRUS, 0, true, 4)) return false;
            if (!PropojDA(Konstanty.PZRUS, 1, true, 4)) return false;
            if (!PropojDA(Konstanty.PZRUS, 2, true, 4)) return false;
            if (!VuzRepro(Konstanty.PZRUS, Konstanty.VYP, true)) return false;
            return true;
        }

        public bool RadioOut(byte zdroj)
        {
            #region Ochrana před radiem
            // For PZRUS, versions other than 3 set bit 13 of vepAn, and version 2 also sets bit
            // 14; version 3 leaves vepAn as it is. For any other source, the default branch keeps
            // only bits 14 and 15. The result is written to EPIS_ANALOG in every case, including
            // on version 3.
            if (zdroj == Konstanty.PZRUS)
            {
                switch (parametryEpis.VerzeHW)
                {
                    case 3:
                        break;
                    default:
                        vepAn |= 0x2000;

                        if (parametryEpis.VerzeHW == 2)
                        {
                            vepAn |= 0x4000;
                        }
                        break;
                }
            }
            else
            {
                switch (parametryEpis.VerzeHW)
                {
                    case 3:
                        vepAn &= 0x0010;
                        vepAn &= 0x8000;
                        break;
                    default:
                        vepAn &= 0xC000;
                        break;

                }
            }

            if (!ebios.IOWrite(Konstanty.EPIS_ANALOG, vepAn)) return false;
            #endregion
            return true;
        }

        public bool RidicRepro(byte zdroj, byte stav, byte zdrojRadio)
        {
            // vep is local and built from 0 on each call. Only version 3 uses it, writing it to
            // CPAN, so that register carries nothing over between calls.
            int vep = 0;
            if (stav == Konstanty.ZAP)
            {
                switch (parametryEpis.VerzeHW)
                {
                    case 3:
                        vep |= 0x8000;
                        break;
                    default:
                        vepAn |= 0x8001;
                        break;
                }
            }
            else
            {
                switch (parametryEpis.VerzeHW)
                {
                    case 3:
                        vep = 0;
                        break;
                    // Version 48 clears bit 0, and when none of bits 13 to 15 of vepAmp are set it
                    // also clears bit 15. Example: vepAn 0x8001 with vepAmp 0 becomes 0; with
                    // vepAmp 0x8000 it becomes 0x8000.
                    case 48:
                        if ((vepAmp & 0xE000) == 0)
                            vepAn &= 0x7FFE;
                        else
                            vepAn &= 0xFFFE;
                        break;
                    default:
                        vepAn |= 0x8001;
                        break;
                }
            }

            // On version 3, source RADIO adds 0x30 to vep; other versions change nothing for
            // RADIO. Any other source sets 0x800 in vep on version 3, or bit 15 of vepSp on other
            // versions.
            if (zdroj == Konstanty.RADIO)
            {
                switch (parametryEpis.VerzeHW)
                {
                    case 3:
                        vep |= 0x20;
                        vep |= 0x10;
                        break;
                }
            }
            else
            {
                switch (parametryEpis.VerzeHW)
                {
                    case 3:
                        vep |= 0x800;
                        break;
                    default:
                        vepSp |= 0x8000;
                        break;
                }
            }

            // Version 3 writes only CPAN. Other versions write the analog register and then the
            // speaker register; if the first write fails, the second is skipped while the stored
            // copies already hold the new bits.
            switch (parametryEpis.VerzeHW)
            {
                case 3:
                    if (!ebios.IOWrite(Konstanty.CPAN, vep)) return false;
                    break;
                default:
                    if (!ebios.IOWrite(Konstanty.EPIS_ANALOG, vepAn)) return false;
                    if (!ebios.IOWrite(Konstanty.EPIS_SPEAKER, vepSp)) return false;
                    break;
            }


            return true;
        }

        public bool VuzVneRepro(byte zdroj, byte stav)
        {
            // As in RidicRepro, vep starts at 0 on every call and is used only on version 3.
            int vep = 0;
            switch (stav)
            {
                case Konstanty.VYP:
                    switch (parametryEpis.VerzeHW)
                    {
                        case 3:
                            vep &= 0x4000;
                            break;
                        default:
                            // Keeps only bit 15 of vepAmp, clearing bits 13 and 14. In the test
                            // below & binds tighter than |. Bit 15 of vepAn is therefore cleared
                            // when the version is 48 with bit 0 of vepAn clear, or when bit 15 of
                            // vepAmp is clear on any version.
                            vepAmp &= 0x8000;
                            if ((parametryEpis.VerzeHW == 48) &
                               ((vepAn & 0x0001) == 0) |
                               ((vepAmp & 0x8000) == 0))
                            {
                                vepAn &= 0x7FFF;
                            }
                            break;
                    }
                    break;
                case Konstanty.ZAP_P:
                    switch (parametryEpis.VerzeHW)
                    {
                        case 3:
                            vep |= 0x2000;
                            break;
                        default:
                            if (parametryEpis.VerzeHW == 48)
                                vepAn |= 0x4000;
                            // Sets bit 14 and keeps the other vepAmp bits, as stav 1 and 3 do.
                            vepAmp |= 0x4000;
                            break;
                    }

                    // On versions other than 3, ZAP_P writes EP_AMLIF right away. The common
                    // writes at the end then send it again together with the other registers.
                    switch (parametryEpis.VerzeHW)
                    {
                        case 3:
                            break;
                        default:
                            if (!ebios.IOWrite(Konstanty.EP_AMLIF, vepAmp)) return false;
                            break;
                    }
                    break;
                case Konstanty.ZAP_Z:
                    switch (parametryEpis.VerzeHW)
                    {
                        case 3:
                            vep |= 0x1000;
                            break;
                        default:
                            if (parametryEpis.VerzeHW == 48)
                                vepAn |= 0x2000;
                            // Sets bit 13 of vepAmp, and on version 48 also of vepAn, keeping the
                            // other bits.
                            vepAmp |= 0x2000;
                            break;

                    }
                    switch (parametryEpis.VerzeHW)
                    {

                        case 3:
                            break;
                        default:
                            if (!ebios.IOWrite(Konstanty.EP_AMLIF, vepAmp)) return false;
                            break;
                    }
                    break;
                case Konstanty.ZAP:
                    switch (parametryEpis.VerzeHW)
                    {
                        case 3:
                            vep |= 0x1000;
                            vep |= 0x2000;
                            break;
                        default:
                            if (parametryEpis.VerzeHW == 48)
                                vepAn |= 0x6000;
                            // ZAP sets bits 13 and 14 together, the union of ZAP_P and ZAP_Z; for
                            // example, vepAmp 0x8000 becomes 0xE000.
                            vepAmp |= 0x6000;
                            break;
                    }


                    switch (parametryEpis.VerzeHW)
                    {
                        case 3:
                            break;
                        default:
                            if (!ebios.IOWrite(Konstanty.EP_AMLIF, vepAmp)) return false;
                            break;
                    }
                    break;
                // An unknown stav returns false before any register is written, and without a
                // message.
                default: return false;
            }



            // For PZRUS, vepSp keeps only bits 13 and 15 (mask 0xA000), and version 2 also sets
            // bit 14 of vepAn. Any other source sets bit 14 of vepSp; for example, 0x2000 becomes
            // 0x6000.
            if (zdroj == Konstanty.PZRUS)
            {
                switch (parametryEpis.VerzeHW)
                {
                    case 3:
                        vep |= 0x10;
                        break;
                    case 2:
                        vepAn |= 0x4000;
                        vepSp &= 0xA000;
                        break;
                    default:
                        vepSp &= 0xA000;
                        break;

                }
            }
            else
            {
                switch (parametryEpis.VerzeHW)
                {
                    case 3:
                        vep |= 0x400;
                        break;
                    default:
                        vepSp |= 0x4000;
                        break;
                }
            }

            // Versions other than 3 write the analog, amplifier and speaker registers in that
            // order and stop at the first failure. Later registers then keep their previous
            // hardware state.
            switch (parametryEpis.VerzeHW)
            {
                case 3:
                    if (!ebios.IOWrite(Konstanty.CPAN, vep)) return false;
                    break;
                default:

                    if (!ebios.IOWrite(Konstanty.EPIS_ANALOG, vepAn)) return false;
                    if (!ebios.IOWrite(Konstanty.EP_AMLIF, vepAmp)) return false;
                    if (!ebios.IOWrite(Konstanty.EPIS_SPEAKER, vepSp)) return false;
                    break;
            }

            return true;
        }

        public bool VuzRepro(byte zdroj, byte stav, bool zobrazChybu)
        {
            // Same shape as VuzVneRepro, but working on bit 15 of vepAmp: ZAP sets it, and on
            // version 48 also sets bit 15 of vepAn.
            int vep = 0;
            if (stav == Konstanty.ZAP)
            {
                switch (parametryEpis.VerzeHW)
                {
                    case 3:
                        vep |= 0x4000;
                        break;
                    default:
                        if (parametryEpis.VerzeHW == 48)
                            vepAn |= 0x8000;
                        vepAmp |= 0x8000;
                        break;
                }
            }
            else
            {
                switch (parametryEpis.VerzeHW)
                {
                    case 3:
                        vep = 0;
                        break;
                    default:
                        // Clears bit 15 of vepAmp; the test that follows uses the same precedence
                        // as in VuzVneRepro. vepAn is then set to 0, so on this path the analog
                        // register is written as 0 unless the version 2 PZRUS branch sets bit 14
                        // again.
                        vepAmp &= 0x7FFF;
                        if ((parametryEpis.VerzeHW == 48) &
                            ((vepAn & 0x0001) == 0) |
                            ((vepAmp & 0x8000) == 0))
                        {
                            vepAn &= 0x7FFF;
                        }
                        vepAn = 0;
                        break;
                }
            }

            // PZRUS keeps bits 14 and 15 of vepSp (mask 0xC000). Other sources set bit 13 of vepSp
            // on versions other than 3, or 0x200 in vep on version 3.
            if (zdroj == Konstanty.PZRUS)
            {
                switch (parametryEpis.VerzeHW)
                {
                    case 3:
                        vep |= 0x10;
                        break;
                    case 2:
                        vepAn |= 0x4000;
                        vepSp &= 0xC000;
                        break;
                    default:
                        vepSp &= 0xC000;
                        break;

                }
            }
            else
            {
                switch (parametryEpis.VerzeHW)
                {
                    case 3:
                        vep |= 0x200;
                        break;
                    default:
                        vepSp |= 0x2000;
                        break;
                }
            }

            // A false from any write becomes an exception, so a single catch shows one message.
            // The write order is the same as in VuzVneRepro.
            try
            {
                switch (parametryEpis.VerzeHW)
                {
                    case 3:
                        if (!ebios.IOWrite(Konstanty.CPAN, vep)) throw new Exception();
                        break;
                    default:
                        if (!ebios.IOWrite(Konstanty.EPIS_ANALOG, vepAn)) throw new Exception();
                        if (!ebios.IOWrite(Konstanty.EP_AMLIF, vepAmp)) throw new Exception();
                        if (!ebios.IOWrite(Konstanty.EPIS_SPEAKER, vepSp)) throw new Exception();
                        break;
                }


                return true;
            }
            catch
            {
                if (zobrazChybu)
                    MessageBox.Show(nacKonst.CHYBA_NASTAVENI_ZESILOVACU, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        public bool PropojDA(byte zdroj, byte cil, bool zobrazChybu, int hodnotaKmit)
        {
            try
            {
                // kanal selects the multiplexer input for the analog sources, and zdroj is
                // remapped to the value sent to Propoj: 0 for those sources, 1 for PAD2 and 2 for
                // PSINUS. Sources not listed keep their own value and kanal 0.
                int kanal = 0;
                int vep = 0;
                switch (zdroj)
                {
                    case Konstanty.PMIKRO:
                        kanal = 0;
                        zdroj = 0;
                        if (parametryEpis.VerzeHW == 2)
                        {
                            vep |= 0x4000;
                        }
                        break;
                    case Konstanty.PRUCHM: kanal = 4; zdroj = 0; break;
                    case Konstanty.PRUCHMF: kanal = 2; zdroj = 0; break;
                    case Konstanty.PRSH: kanal = 6; zdroj = 0; break;
                    case Konstanty.PRS: kanal = 1; zdroj = 0; break;
                    case Konstanty.PEXT: kanal = 5; zdroj = 0; break;
                    case Konstanty.PMER: kanal = 3; zdroj = 0; break;
                    case Konstanty.PVUZ: kanal = 7; zdroj = 0; break;
                    case Konstanty.PAD2: zdroj = 1; break;
                    // The sine generator is started before routing only for source 9, which is
                    // remapped here to zdroj 2. The check after Propoj tests zdroj == 9 after this
                    // remap, so it never runs.
                    case Konstanty.PSINUS: zdroj = 2; if (!ebios.SinusOn(hodnotaKmit)) throw new Exception(""); break;
                    // PZRUS only tears down: sine off, Rozpoj, then the amplifier path for cil is
                    // switched off with source DA. It returns here without writing the multiplexer
                    // or calling Propoj. A cil other than 0 to 2 switches nothing off.
                    case Konstanty.PZRUS: if (!ebios.SinusOff()) throw new Exception("");
                        if (!ebios.Rozpoj()) throw new Exception("");
                        #region Ochrana před radiem
                        switch (cil)
                        {
                            case 0:
                                if (!VuzRepro(Konstanty.DA, Konstanty.VYP, true))
                                    throw new Exception("");
                                break;
                            case 1: if (!VuzVneRepro(Konstanty.DA, Konstanty.VYP))
                                    throw new Exception("");
                                break;
                            case 2: if (!RidicRepro(Konstanty.DA, Konstanty.VYP, 0))
                                    throw new Exception("");
                                break;
                        }
                        #endregion

                        return true;
                }

                // kanal is moved into bits 13 to 15 of the multiplexer word; for example, kanal 4
                // gives 0x8000 and kanal 7 gives 0xE000.
                if ((kanal <= 8) & (kanal >= 0))
                {
                    kanal = kanal << 13;
                }

                // The order is fixed: the multiplexer is set first, then the amplifier for cil is
                // switched on, and only then are source and target joined with Propoj. cil 3, or
                // any value above it, switches no amplifier.
                if (!ebios.IOWrite(Konstanty.EP_MUX, kanal)) throw new Exception("");
                #region Ochrana před radiem
                switch (cil)
                {
                    case 0:
                        if (!VuzRepro(Konstanty.DA, Konstanty.ZAP, true))
                            throw new Exception("");
                        break;
                    case 1:
                        if (!VuzVneRepro(Konstanty.DA, Konstanty.ZAP))
                            throw new Exception("");
                        break;
                    case 2:
                        if (!RidicRepro(Konstanty.DA, Konstanty.ZAP, 0))
                            throw new Exception("");
                        break;
                    case 3:
                        break;
                }
                #endregion

                if (!ebios.Propoj(zdroj, cil)) throw new Exception("");


                if (zdroj == Konstanty.PSINUS) if (!ebios.SinusOn(hodnotaKmit)) throw new Exception("");

                return true;
            }
            catch
            {
                // Any failed step, including the sine and teardown calls, shows the
                // amplifier-setting error when zobrazChybu is true. Steps already done are not
                // undone.
                if (zobrazChybu)
                    MessageBox.Show(nacKonst.CHYBA_NASTAVENI_ZESILOVACU, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }



        public bool ReadAD(out int nacteno)
        {
            // nacteno is cleared first; the driver then sets it through its own out parameter.
            nacteno = 0;
            if (!ebios.ReadAD(out nacteno))
            {
                return false;
            }
            return true;
        }
        public bool Rozpoj()
        {
            return ebios.Rozpoj();
        }

        public bool Propoj(int zdroj, int cil)
        {
            return ebios.Propoj(zdroj, cil);
        }

        public bool TestujRAM(byte[] chipy, String soubor)
        {
            // The RAM test runs inside the modal form with the shared driver; only OK counts as
            // success.
            FormDvojityPrubehRAM formDvojityPrubehRAM = new FormDvojityPrubehRAM(chipy, soubor, ebios, parametryEpis, nacKonst);
            if (formDvojityPrubehRAM.ShowDialog() == DialogResult.OK)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Test Pameti RAM v jednotce
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TestPametiRAM(object sender, EventArgs e)
        {
            // The test runs on the calling thread and blocks it for about 100 ms per pass, roughly
            // 3.5 s for the 35 passes. The window shows a label, but its bar moves only once,
            // after the loop.
            FormPrubeh formPrubeh = new FormPrubeh();
            formPrubeh.ZobrazText = nacKonst.TEST_PAMETI_RAM;
            byte vzor = 0x11;
            byte inv = 0xEE;
            ArrayList piny = new ArrayList();
            int pom = 0;
            formPrubeh.Show();
            int reset = 0;
            int ram = 0xC0;
            byte pin = 0;
            // Of the 36 iterations, index 18 only resets the pin number, so 35 patterns are
            // tested. Pins are numbered 1 to 18 before that point and 1 to 17 after it, so the
            // same number can be reported once for each half.
            for (byte i = 0; i < 36; i++)
            {
                pin++;
                if (i == 18)
                {
                    ram = 0xC3;
                    pin = 0;
                }
                else
                {
                    // The pattern goes in the low byte and its complement in the high byte; for
                    // example, vzor 0x11 and inv 0xEE give 0xEE11.
                    pom = vzor + (inv << 8);
                    System.Threading.Thread.Sleep(100);
                    // Each pass writes the pattern pom to address 0xC0. The counters ram and
                    // reset are not used in any transfer.
                    if (!ebios.DmWrite245(0xC0, 2, pom, true)) { pom = 1; }
                    pom = 0;
                    if (!ebios.DmRead245(0xC0, 2, out pom, true)) { pom = 1; }
                    // The pin is recorded as faulty unless the low byte equals vzor and the high
                    // byte equals inv. On a read failure pom is set to 1, which normally fails
                    // this test.
                    if (((byte)pom) == vzor && (pom >> 8) == inv)
                    {
                    }
                    else
                    {
                        piny.Add(pin);
                    }
                    // vzor runs 0x11, 0x22, 0x44, 0x88, 0x10, 0x20, 0x40, 0x80, 0x00 and then back
                    // to 0x11. The byte cast drops the carried bit of 0x88.
                    if (vzor == 0)
                    {
                        vzor = 0x11;
                        inv = 0xEE;
                    }
                    else
                    {
                        // The pattern walks one bit left each pass, with inv as its complement.
                        // After the top bit, vzor becomes 0; that 0 pattern is tested once, then
                        // the pattern restarts at 0x11.
                        vzor = (byte)(vzor << 1);
                        inv = (byte)(0xFF ^ vzor);
                    }
                    reset = reset << 1;
                    if (reset == 0) reset = 0x02;
                    if (pin == 16)
                    {
                        reset = 0;
                        ram++;
                    }
                }// end else
            }//endfor
            // Range and position are set after all passes, just before the form is disposed.
            formPrubeh.Rozsah = 36;
            formPrubeh.AktualniStav += 1;
            formPrubeh.Dispose();
            if (piny.Count == 0) MessageBox.Show(nacKonst.PAMET_RAM_JE_OK, nacKonst.TEST_PAMETI_RAM, MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
            {
                // Failed pin numbers follow the error text, separated by spaces, in the order they
                // were found.
                byte[] chybne = new byte[piny.Count];
                piny.CopyTo(chybne);
                String text = "";
                for (int i = 0; i < piny.Count; i++)
                {
                    text += chybne[i] + " ";
                }
                MessageBox.Show(nacKonst.CHYBNE_PINY_PAMETI_RAM + text, nacKonst.TEST_PAMETI_RAM, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }//endelse 		  
        }

        public int TimeoutMaly
        {
            // Both timeouts live only in the driver; this class keeps no copy.
            get { return ebios.TimeoutMaly; }
            set { ebios.TimeoutMaly = value; }
        }
        public int TimeoutVelky
        {
            get { return ebios.TimeoutVelky; }
            set { ebios.TimeoutVelky = value; }
        }


        /// <summary>
        /// Zjištění stavu flashdisku v danem chipu. (je smazán, převeden do stavu seřízen, je naprogramován)
        /// </summary>
        /// <param name="chip">číslo chipu</param>
        /// <param name="stavDat">textová informace o stavu chipu</param>
        /// <param name="zobrazChybu">true pokud se má zobrazit chyba, pokud nastane</param>
        /// <returns></returns>
        public bool StavDataChip(int chip, out String stavDat, bool zobrazChybu)
        {
            // Reads the first 30 bytes of the chip and classifies them in order. All 0xFF gives
            // "smazán", all zero gives "nulován", and the two marker bytes at the start give
            // "formátován" for chip ZAPIS_FORMATOVANO_245 or for any chip on a Typ_Sloup unit.
            // Anything else gives the STAV_CHIPU_DATA text. The result is false only when the read
            // fails, and stavDat then stays "chyba".
            byte[] nacitani = new byte[30];
            stavDat = "chyba";

            if (!CtiChip(chip, 0, 30, ref nacitani, zobrazChybu))
                return false;

            bool uplne = true;

            for (int i = 0; i < 30; i++)
            {
                if (nacitani[i] != 0xFF)
                    uplne = false;
            }

            if (uplne)
            {
                stavDat = "smazán";
                return true;
            }
            bool uplneAvsechnoNula = true;
            for (int i = 0; i < 30; i++)
            {
                if (nacitani[i] != 0)
                    uplneAvsechnoNula = false;
            }
            if (uplneAvsechnoNula)
            {
                stavDat = "nulován";
                return true;
            }
            // If the marker bytes match but neither the chip nor the unit type qualifies, the code
            // falls through, so the chip counts as holding data.
            if (nacitani[0] == Konstanty.VAT_STRANKA_K_ZAPISU && nacitani[1] == Konstanty.VAT_STRANKA_SMAZANA)
            {
                if ((chip == Konstanty.ZAPIS_FORMATOVANO_245) || (parametryEpis.TypJednotky == TypyJednotky.Typ_Sloup))
                {
                    stavDat = "formátován";
                    return true;
                }
            }
            stavDat = nacKonst.STAV_CHIPU_DATA;
            return true;
        }

        public bool NactiTeplotu(out int teplota, bool zobrazitChybu, bool testPripojeniJednotky)
        {
            // Same pattern as ReadEEPROM; teplota is whatever the driver sets.
            if (!ebios.NactiTeplotu(out teplota, testPripojeniJednotky))
            {
                if (zobrazitChybu)
                    MessageBox.Show(nacKonst.CHYBA_CTENI_TEPLOTY, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        public bool NactiDolniMezTeploty(out sbyte dolniMez, bool zobrazitChybu, bool testPripojeniJednotky)
        {
            if (!ebios.NactiDolniMezTeploty(out dolniMez, testPripojeniJednotky))
            {
                if (zobrazitChybu)
                    MessageBox.Show(nacKonst.CHYBA_CTENI_DOLNI_MEZE, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        public bool NastavDolniMezTeploty(sbyte dolniMez, bool zobrazitChybu, bool testPripojeniJednotky)
        {
            // sbyte limits the bound to -128 to 127. The driver call decides success, and the
            // message is optional.
            if (!ebios.NastavDolniMezTeploty(dolniMez, testPripojeniJednotky))
            {
                if (zobrazitChybu)
                    MessageBox.Show(nacKonst.CHYBA_ZAPISU_DOLNI_MEZE, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        public bool OtestujHlasicVysli(byte[] pole)
        {
            // Passes straight to the driver, with no message or retry here.
            return ebios.OtestujHlasicVysli(pole);
        }

        public bool OtestujHlasicPrijmi(out byte[] pole)
        {
            return ebios.OtestujHlasicPrijmi(out pole);
        }

        /// <summary>
        /// Načtení obsahu chipu N512 - Flashdisku bloků
        /// </summary>
        /// <returns></returns>
        public ArrayList NactiBlokFlashdisku()
        {
            // Reads chips 48 to 63, the same range NactiFlashdiskSloupuD reads.
            return NactiChipFlashdisku(48, 63);
        }

        /// <summary>
        /// Načtení obsahu chipu N512 - Flashdisku sloupů z prostoru A
        /// </summary>
        /// <returns></returns>
        public ArrayList NactiFlashdiskSloupuA()
        {
            return NactiChipFlashdisku(1, 15);
        }

        /// <summary>
        /// Načtení obsahu chipu N512 - Flashdisku sloupů z prostoru B
        /// </summary>
        /// <returns></returns>
        public ArrayList NactiFlashdiskSloupuB()
        {
            return NactiChipFlashdisku(16, 31);
        }

        /// <summary>
        /// Načtení obsahu chipu N512 - Flashdisku sloupů z prostoru C
        /// </summary>
        /// <returns></returns>
        public ArrayList NactiFlashdiskSloupuC()
        {
            return NactiChipFlashdisku(32, 47);
        }

        /// <summary>
        /// Načtení obsahu chipu N512 - Flashdisku sloupů z prostoru D
        /// </summary>
        /// <returns></returns>
        public ArrayList NactiFlashdiskSloupuD()
        {
            return NactiChipFlashdisku(48, 63);
        }

        /// <summary>
        /// Načtení obsahu daného chipu N512 - Flashdisku sloupů. Od 
        /// startChip po endChip.
        /// </summary>
        /// <param name="startChip"></param>
        /// <param name="endChip"></param>
        /// <returns></returns>
        public ArrayList NactiChipFlashdisku(byte startChip, byte endChip)
        {
            // Scans chips startChip to endChip inclusive. For each chip the first 512 bytes are a
            // table of 2-byte entries starting at offset 2. Each entry whose top nibble equals
            // VSB_PLATNY_BLOK stands for a block at entry index × 256 in that chip.
            ArrayList soubory = new ArrayList();
            byte[] identChip = new byte[12];
            byte[] startChipNacteno = new byte[510];
            FormPrubeh formPrubeh = new FormPrubeh();
            // Each chip adds 255 steps, one per table entry; for example, chips 1 to 15 reach 3825
            // of the 4096 range.
            formPrubeh.Rozsah = 16 * 256;
            formPrubeh.ZobrazText = nacKonst.FLASHDISK_NACITANI_SOUBORU;
            formPrubeh.Show();
            byte i = startChip;
            try
            {
                for (; i < endChip + 1; i++)
                {
                    ebios.ReadMem(i, 0, 512, ref startChipNacteno);

                    for (int j = 2; j < 512; j = j + 2)
                    {

                        // Example: at j = 4 with bytes 0x1A and 0x2B, and a constant of 1,
                        // LogJmeno is 0xA2B and the block address is 2 × 256 = 512.
                        if (((startChipNacteno[j] & 0xF0) >> 4) == Konstanty.VSB_PLATNY_BLOK)
                        {
                            NactenyBlok blok = new NactenyBlok();

                            blok.LogJmeno = (ushort)(((startChipNacteno[j] & 0x0F) << 8) | ((startChipNacteno[j + 1])));
                            blok.AdresaBloku = (ushort)((j / 2) * (256));

                            // Reads the block's 12-byte header. Each field is two bytes, high byte
                            // first, at the offsets named by the FLASH_ constants. If this read
                            // fails, the block is still added with only LogJmeno and AdresaBloku
                            // set here and CisloChipu not assigned.
                            if (ebios.ReadMem(i, (j / 2) * 256, 12, ref identChip))
                            {
                                blok.JmenoSouboru = (ushort)((0x00FF & identChip[Konstanty.FLASH_JMENO]) << 8 | (0x00FF & identChip[Konstanty.FLASH_JMENO + 1]));
                                blok.Predchazejici = (ushort)(((0x00FF & identChip[Konstanty.FLASH_PREDCHAZEJICI]) << 8) | (0x00FF & identChip[Konstanty.FLASH_PREDCHAZEJICI + 1]));
                                blok.Nasledujici = (ushort)((0x00FF & identChip[Konstanty.FLASH_NASLEDUJICI]) << 8 | 0x00FF & identChip[Konstanty.FLASH_NASLEDUJICI + 1]);
                                blok.Delka = (ushort)((0x00FF & identChip[Konstanty.FLASH_POCET]) << 8 | (0x00FF & identChip[Konstanty.FLASH_POCET + 1]));
                                blok.CisloChipu = i;
                            }
                            soubory.Add(blok);

                        }
                        formPrubeh.AktualniStav += 1;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception stops the scan and shows only the error caption text; the blocks
                // found so far are still returned.
                MessageBox.Show(nacKonst.CHYBA);
            }
            formPrubeh.Close();
            return soubory;
        }


        /// <summary>
        /// Načtení Flashdisku sloupů prostoru A, B, C a D
        /// a uložení do souboru daného flashdisku
        /// </summary>
        /// <param name="soubory"></param>
        /// <param name="cesta"></param>
        /// <returns></returns>
        public bool NactiSouborFlashDisku(ArrayList soubory, String cesta)
        {
            // Saving runs in the modal form with the shared driver; the result is true only when
            // it ends with OK.
            FormDvojityPrubehSoubory formDvPrubehSoubory = new FormDvojityPrubehSoubory(soubory, cesta, ebios, parametryEpis, nacKonst);
            if (DialogResult.OK == formDvPrubehSoubory.ShowDialog())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Funkce nahrává daný flashdisk do jednotky EPIS
        /// </summary>
        /// <param name="soubory"></param>
        /// <param name="cast"></param>
        /// <returns></returns>
        public bool NahrajSouborFlashDisku(String[] soubory, CastiFlashdisku cast)
        {
            // The upload runs in the modal form with the shared driver, and cast is passed to it
            // unchanged; only OK counts as success.
            FormDvojityPrubehNahrajSoubory formDvPrubehSoubory = new FormDvojityPrubehNahrajSoubory(soubory, ebios, parametryEpis, nacKonst, cast);
            if (formDvPrubehSoubory.ShowDialog() == DialogResult.OK)
                return true;
            else return false;
        }

        public bool PripojEpis(double timeout)
        {
            // Waits up to timeout for the unit to answer, the same call ZavedMonitor makes with
            // 10000.
            return ebios.PripojEPIS(timeout);
        }

        #region ForDebugOnly
        /// <summary>
        /// Shared by every PripojEpis245 call; each call replaces its Elapsed handler, so one tick
        /// runs timer_Elapsed once. The 10 s interval here is only a start value, since each call
        /// sets Interval before Start.
        /// </summary>
        System.Timers.Timer timer = new System.Timers.Timer(10000d);
        /// <summary>
        /// Set by timer_Elapsed and cleared by the polling loop below.
        /// </summary>
        bool tick = false;

        public bool PripojEpis245(double interval, int pocetTickuCelkove)
        {
            // Holds the unit in reset through Rst(true), then polls: each timer tick is counted
            // once and triggers an Alive probe. The first answer returns true. After
            // pocetTickuCelkove ticks with no answer, the timer is stopped and false is returned.
            // The longest wait is about interval × count; for example, 500 ms × 20 = 10 s.
            ebios.Rst(true);
            timer.Elapsed -= new ElapsedEventHandler(timer_Elapsed);
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            timer.Interval = interval;
            timer.Start();

            int pocitadlo = 0;
            tick = false;
            while (pocitadlo < pocetTickuCelkove)
            {
                // DoEvents keeps the UI responding while the loop spins. The flag itself is set
                // from Elapsed, which System.Timers.Timer raises on a pool thread when no
                // synchronizing object is set.
                Application.DoEvents();
                if (tick)
                {
                    tick = false;
                    pocitadlo++;

                    if (ebios.Alive()) return true;

                }
            }
            timer.Stop();
            timer.Enabled = false;
            return false;
        }

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Only raises the flag; the counting and the probe happen in the polling loop.
            tick = true;
        }
        #endregion

        public bool NastavRychlostUARTu(byte com, RychlostComuIbis rychlost)
        {
            // Only changes the UART when the speed differs from the stored one. The stored speed
            // is updated only after a successful call, so a failed call can be retried.
            if (rychlost != parametryEpis.RychlostIbisu[com])
            {
                // The enum value is cast to ushort for the driver.
                if (!ebios.NastavRychlostUARTu(com, (ushort)rychlost)) return false;
                parametryEpis.RychlostIbisu[com] = rychlost;
            }
            return true;
        }

        public bool KomunikaceUART(byte com, ushort casovac, byte[] data, out byte[] vysledek)
        {
            // casovac is divided by 10 and cast to byte, so values up to 2559 pass as 0 to 255.
            // For example, 1500 becomes 150, while 3000 would wrap to 44.
            return ebios.KomunikaceUART(com, (byte)(casovac / 10), data, out vysledek);
        }

        public ushort[] FcsTab
        {
            // Read-only pass-through of the driver's table.
            get { return ebios.FcsTab; }
        }
    }
}
