using System;
using System.IO.Ports;
using System.IO;

using System.Windows.Forms;

namespace EPservis
{
    /// <summary>
    /// Posila a precte z EPISu.
    /// </summary>
    public class Ebios
    {
        private EventHandler chipEvent;
        private EventHandler timeOutEvent;

        public event System.EventHandler TimeOutOccur
        {
            add
            {
                timeOutEvent += value;
            }
            remove
            {
                timeOutEvent -= value;
            }
        }
        public event System.EventHandler ChipEvent
        {
            add
            {
                chipEvent += value;
            }
            remove
            {
                chipEvent -= value;
            }
        }

        //objekt props - rozhrani k EPISu
        private Linka linka = null;

        ParametryEpis parametryEpis = null;

        #region --- timeouty ---------------
        /// <summary>
        /// Maly timeout odpovedi v ms.
        /// </summary>
        private int timeoutMaly = 1000;
        /// <summary>
        /// Velky timeout odpovedi v ms.
        /// </summary>
        private int timeoutVelky = 5000;
        #endregion

        NacteneKonstanty nacKonst;

        /// <summary>
        /// Metody pro cteni a zapis do EPISu.
        /// </summary>
        /// <param name="parametryJednotkyEpis">Parametry jednodky EPIS</param>
        /// <param name="nac">Nactene konstanty</param>
        public Ebios(ParametryEpis parametryJednotkyEpis, NacteneKonstanty nac)
        {
            nacKonst = nac;
            parametryEpis = parametryJednotkyEpis;
            // Linka is built from the same unit parameters, and its timeout is forwarded through
            // OnTimeOut to TimeOutOccur.
            linka = new Linka(parametryEpis);
            linka.TimeOutOccur += OnTimeOut;
        }

        /// <summary>
        /// Otevre seriovy port se zadanym jmenem.
        /// </summary>
        /// <param name="portIn">Jmeno portu</param>
        /// <returns></returns>
        public bool OpenCom(string portIn)
        {
            return linka.OpenCom(portIn);
        }

        /// <summary>
        /// Overi, ze je EPIS pripojen a je nan nahran soft.
        /// </summary>
        /// <returns></returns>
        public bool Alive()
        {
            // Command 0 with no payload, sent with the short timeout. It returns true only when
            // the unit answers.
            linka.buffo[0] = 0;
            return linka.PrenosDat(1, timeoutMaly, true, true);
        }

        /// <summary>
        /// Smaze cip v EPISu.
        /// </summary>
        /// <param name="chip">Cislo cipu</param>
        /// <returns>False - neni EPIS pripojen - true ok.</returns>
        public bool SmazChip(byte chip)
        {
            ushort typChipu = 0;

            // MemIdent runs twice and only the second result is used. Its return value is ignored,
            // so on a link failure typChipu stays 0 and the method returns false through default.
            MemIdent(chip, out typChipu);
            MemIdent(chip, out typChipu);

            switch (typChipu)
            {
                // The four 0x89aa, 0xb0f0, 0xb0f4 and 0x89a9 types are erased as four sub-chips.
                // 0x8917 is erased with a single command.
                case 0x89aa: //35242 - 24LC64
                    return SmazChip_2_4_MB(chip);

                case 0xb0f0: //45264 - 24LC256
                    return SmazChip_2_4_MB(chip);

                case 0xb0f4: //45268 - 24LC256  -> totožné s 24LC512
                    return SmazChip_2_4_MB(chip);

                case 0x89a9: //35209
                    return SmazChip_2_4_MB(chip);

                case 0x8917: //35095 - AT24CM02
                    return SmazChip8MB(chip);

                default:
                    return false;
            }
        }

        /// <summary>
        /// Smaze 2 nebo 4 MB chip.
        /// Smaze se celej.
        /// </summary>
        /// <param name="chip">Cislo cipu.</param>
        /// <returns>False - kdyz neni epis pripojen - true ok.</returns>
        private bool SmazChip_2_4_MB(byte chip)
        {
            // Each logical chip maps to four unit chips: chip 1 erases 4, 5, 6 and 7. The
            // product is cast to byte, so chip 64 and above wraps around.
            byte vnitrniChip = (byte)(4 * chip);

            for (int i = 0; i < 4; i++)
            {
                linka.buffo[0] = 3;
                linka.buffo[1] = (byte)(vnitrniChip + i);
                // Each erase uses the long timeout, and the first failure stops the remaining
                // sub-chips.
                if (!linka.PrenosDat(2, timeoutVelky, true, true)) return false;
            }
            return true;
        }

        /// <summary>
        /// Smaze cip s velikosti >= 4MB.
        /// Smaze se celej.
        /// </summary>
        /// <param name="chip">Cislo chipu.</param>
        /// <returns>False - kdyz neni epis pripojen - true ok</returns>
        private bool SmazChip8MB(byte chip)
        {
            linka.buffo[0] = 3;
            linka.buffo[1] = chip;
            if (!linka.PrenosDat(2, timeoutVelky, true, true)) return false;

            return true;
        }

        //programovani chipu s episu
        /// <summary>
        /// Nahraje soubor do EPISu do zadaneho cipu.
        /// </summary>
        /// <param name="chip">Cislo cipu.</param>
        /// <param name="dataChipStream">Soubor na nahrani.</param>
        /// <returns>False - kdyz neni epis pripojen - true ok</returns>
        public bool ProgramujChip(byte chip, Stream dataChipStream)
        {
            // Every unit type other than 236 takes the 245 path.
            if (parametryEpis.TypJednotky != TypyJednotky.Typ_236) return ProgChip245(chip, dataChipStream);
            else return ProgChip236(chip, dataChipStream);
        }

        /// <summary>
        /// Pro 245 epis
        /// </summary>
        /// <param name="chip">Cislo cipu.</param>
        /// <param name="dataChipStream">Soubor na nahrani.</param>
        /// <returns>False - kdyz neni epis pripojen - true ok</returns>
        private bool ProgChip245(byte chip, Stream dataChipStream)
        {
            byte c = chip;
            int offs = 0;
            int pocet = 1;
            // The buffer is larger than the 1024 bytes read at a time, so ProgVelkySoubor can
            // append its 0xff byte after a full block.
            byte[] data = new byte[1024 + 76];

            // Each 1024-byte block moves the offset by 512, so the offset counts 2-byte units.
            // After 128 blocks (131072 bytes) it reaches 65536, and writing continues at offset 0
            // of the next chip.
            while (pocet > 0)
            {
                pocet = dataChipStream.Read(data, 0, 1024);
                if (pocet > 0)
                {
                    if (!WriteMem(c, offs, pocet, data)) return false;
                    // chipEvent is invoked directly, once per written block. ChipEvent needs a
                    // subscriber before programming starts.
                    chipEvent(null, null);
                    offs += 512;
                    if (offs == 65536)
                    {
                        offs = 0;
                        c++;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Pro zapis vetsich souboru jak 64k
        /// </summary>
        /// <param name="chip"></param>
        /// <param name="dataChipStream"></param>
        /// <returns></returns>
        public bool ProgVelkySoubor(byte chip, Stream dataChipStream)
        {

            byte c = chip;
            int offs = 0;
            int pocet = 1;
            byte[] data = new byte[1024 + 76];

            int jint = 0;
            int velikostIntervalu = 0;
            // Files are split into 131072-byte intervals, one chip each. The last interval is
            // whatever remains, so files up to 128 KB fit in a single interval.
            if (dataChipStream.Length > Konstanty.MAX_VEL_SOUBORU_245)
            {
                velikostIntervalu = Konstanty.MAX_VEL_SOUBORU_245;
            }
            else velikostIntervalu = (int)dataChipStream.Length;



            while (pocet > 0)
            {

                if (jint < Konstanty.MAX_VEL_SOUBORU_245)
                {
                    pocet = dataChipStream.Read(data, 0, 1024);

                }
                if (pocet > 0)
                {
                    // An extra 0xff byte is stored after the data read, and pocet is incremented,
                    // so the unit receives one byte more than was read.
                    data[pocet++] = 0xff;
                    if (!WriteMem(c, offs, pocet, data)) return false;
                    chipEvent(null, null);
                    offs += 512;
                    // This compares against 65535, while the interval check below also moves to
                    // the next chip with offset 0.
                    if (offs == 65535)
                    {
                        offs = 0;
                        c++;
                    }
                    // The interval counts the bytes read from the file, without the added 0xff.
                    jint += pocet - 1;
                }
                else pocet = 0;

                // When the interval is used up, the next chip starts at offset 0 and the next
                // interval size is computed from the stream length.
                if (!(jint < velikostIntervalu))
                {
                    jint = 0;
                    c++;
                    offs = 0;
                    if (dataChipStream.Length - jint > Konstanty.MAX_VEL_SOUBORU_245)
                    {
                        velikostIntervalu = Konstanty.MAX_VEL_SOUBORU_245;
                    }
                    else velikostIntervalu = (int)(dataChipStream.Length - jint);
                }
            }
            // This method closes the caller's stream on success. Early returns leave it open.
            dataChipStream.Close();
            return true;
        }


        /// <summary>
        /// Pro 236 epis
        /// </summary>
        /// <param name="chip">Cislo cipu.</param>
        /// <param name="dataChipStream">Soubor na nahrani.</param>
        /// <returns>False - kdyz neni epis pripojen - true ok</returns>
        private bool ProgChip236(byte chip, Stream dataChipStream)
        {
            int pocet = 0;
            int stranka = 0;
            int offset = 0;
            bool konec = false;
            int jint = 0;
            byte[] data = new byte[8192];

            do
            {
                pocet = dataChipStream.Read(data, 0, 8192);
                // A short read marks the last block. The loop below pads that block with 0xff, so
                // every write sends exactly 8192 bytes.
                if (pocet < 8192)
                {
                    konec = true;
                }
                while (pocet < 8192)
                {
                    data[pocet] = 0xff;
                    pocet++;
                }
                // A 236 page is built from the chip in bits 12 and up, plus the block index
                // shifted by 7, keeping only the high byte. Because of the mask, bit 0 of the
                // block index is dropped, so two consecutive 8 KB blocks share one page. Example:
                // chip 1, block 3 gives (4096 | 384) & 0xff00 = 0x1100.
                stranka = (chip << 12 | jint << 7) & 0xff00;
                offset = 0;
                // Odd blocks go to the upper 8 KB half of the page, and even blocks to offset 0.
                if ((jint & 1) == 1) offset = 8192;
                if (!WriteMem(stranka, offset, pocet, data)) return false;
                chipEvent(null, null);
                jint++;
            } while (!konec);
            return true;
        }

        /// <summary>
        /// Zapise data do monitoru EPISu od zadane adresy - pocet zapsanych dat
        /// Adresy jsou dodrzeny do velikosti flash.
        /// </summary>
        /// <param name="adresa">Startovaci absolutni adresa v monitoru.</param>
        /// <param name="pocet">Pocet prenasenych bytu.</param>
        /// <param name="data">Data na odeslani.</param>
        /// <returns>False - neni EPIS pripojenej - true ok</returns>
        public bool PalMonitor(int adresa, byte pocet, byte[] data)
        {
            linka.buffo[0] = 50;
            // The 16-bit address is split, with the high byte in byte 1 and the low byte in byte
            // 3. The zero bytes between them are part of the frame.
            linka.buffo[1] = (byte)(adresa >> 8);
            linka.buffo[2] = 0;

            linka.buffo[3] = (byte)adresa;
            linka.buffo[4] = 0;
            linka.buffo[5] = pocet;
            linka.buffo[6] = 0;


            // Because pocet is a byte, at most 255 data bytes go in one call. data must hold at
            // least pocet bytes.
            System.Array.Copy(data, 0, linka.buffo, 7, pocet);

            if (!linka.PrenosDat(7 + pocet, timeoutVelky, true, true)) return false;

            // The block is read back with command 51 and compared byte by byte, so true means the
            // unit holds exactly what was sent.
            linka.buffo[0] = 51;
            linka.buffo[1] = (byte)(adresa >> 8);
            linka.buffo[2] = 0;
            linka.buffo[3] = (byte)adresa;
            linka.buffo[4] = 0;
            linka.buffo[5] = pocet;
            linka.buffo[6] = 0;
            if (!linka.PrenosDat(7, timeoutVelky, true, true)) return false;

            for (int i = 0; i < pocet; i++)
            {
                // The read-back data starts at buffi[1]. buffi[0] belongs to the reply header.
                if (data[i] != linka.buffi[i + 1]) return false;
            }

            return true;
        }

        /// <summary>
        /// Precte data z monitoru EPISu od zadane adresy - pocet cte.
        /// </summary>
        /// <param name="adresa">Startovaci absolutni adresa v monitoru.</param>
        /// <param name="pocet">Pocet prenasenych bytu.</param>
        /// <param name="data">Precteny byty.</param>
        /// <returns>False - neni EPIS pripojen - true ok</returns>
        public bool CtiMonitor(int adresa, byte pocet, out byte[] data)
        {
            data = new byte[pocet];

            linka.buffo[0] = 51;
            linka.buffo[1] = (byte)(adresa >> 8);
            linka.buffo[2] = 0;

            linka.buffo[3] = (byte)adresa;
            linka.buffo[4] = 0;
            linka.buffo[5] = pocet;
            linka.buffo[6] = 0;

            if (!linka.PrenosDat(7, timeoutVelky, true, true)) return false;
            // The payload starts at buffi[1]. The caller gets a new array of exactly pocet bytes.
            System.Array.Copy(linka.buffi, 1, data, 0, pocet);
            return true;
        }

        /// <summary>
        /// Precte data z cipu do pole bytu.
        /// </summary>
        /// <param name="chip">Cip z ktereho si rozumime.</param>
        /// <param name="offs">Pozice od ktere se ctou data v chipu.</param>
        /// <param name="pocet">Kolik se ma precist.</param>
        /// <param name="nacteno">Do jakeho pole se to ma precist. Precte se do 0.</param>
        /// <returns>False - neni epis pripojen.</returns>
        public bool CtiChip(int chip, int offs, int pocet, ref byte[] nacteno)
        {
            // Every unit type other than 236 takes the 245 path.
            if (parametryEpis.TypJednotky != TypyJednotky.Typ_236) return CtiChip245(chip, offs, pocet, ref nacteno);
            else return CtiChip236(chip, offs, pocet, ref nacteno);
        }

        /// <summary>
        /// Pro 245
        /// </summary>
        /// <param name="chip">Cislo chipu - aby se pal v EPIS prenesla...</param>
        /// <param name="offs">Offset?</param>
        /// <param name="pocet">Pocet normalne jako do CtiMem</param>
        /// <param name="nacteno">setB pole pro navrat!</param>
        /// <returns></returns>
        private bool CtiChip245(int chip, int offs, int pocet, ref byte[] nacteno)
        {
            if (!ReadMem(chip, offs, pocet, ref nacteno)) return false;
            return true;
        }

        /// <summary>
        /// Pro 236
        /// </summary>
        /// <param name="chip"></param>
        /// <param name="offs"></param>
        /// <param name="pocet"></param>
        /// <param name="nacteno"></param>
        /// <returns></returns>
        private bool CtiChip236(int chip, int offs, int pocet, ref byte[] nacteno)
        {
            int stranka = 0;
            // The page for a 236 read is chosen by the 8 KB block that offs falls in, with the
            // same layout as ProgChip236. offs itself is still sent in full.
            int mezioffs = offs / 8192;
            stranka = (chip << 12 | mezioffs << 7) & 0xff00;
            if (!ReadMem(stranka, offs, pocet, ref nacteno)) return false;
            return true;
        }

        /// <summary>
        /// Nacte casove informace o chipu.
        /// </summary>
        /// <param name="chip">Cislo chipu.</param>
        /// <param name="dateTimeSoubor">Precte casovou informaci o souboru.</param>
        /// <param name="velikost">Precte velikost souboru.</param>
        /// <returns>False - pokud neni EPIS pripojen - true ok.</returns>
        public bool NactiInfoChip(int chip, out DateTime dateTimeSoubor, out int velikost)
        {
            dateTimeSoubor = DateTime.Now;
            velikost = 0;
            // Each chip owns 7 EEPROM bytes, counting down from 511: chip 0 uses 511 to 505 and
            // chip 1 uses 504 to 498. The order is day, month, year low, year high, then size low,
            // middle and high.
            int adresa = 511 - chip * 7;
            int den = 0;
            int mesic = 0;
            int rokL = 0;
            int rokH = 0;
            int velL = 0;
            int velM = 0;
            int velH = 0;

            if (!ReadEEPROM(adresa, out den, true)) return false;
            if (!ReadEEPROM(adresa - 1, out mesic, true)) return false;
            if (!ReadEEPROM(adresa - 2, out rokL, true)) return false;
            if (!ReadEEPROM(adresa - 3, out rokH, true)) return false;
            if (!ReadEEPROM(adresa - 4, out velL, true)) return false;
            if (!ReadEEPROM(adresa - 5, out velM, true)) return false;
            if (!ReadEEPROM(adresa - 6, out velH, true)) return false;

            try
            {
                // A record cleared by SmazInfoChip (all zero) has day and month 0. The DateTime
                // constructor throws on it, so a cleared or corrupt record returns false.
                dateTimeSoubor = new DateTime(rokL + (rokH << 8), mesic, den);
                // The size is 24-bit, so at most 16777215 bytes are recorded.
                velikost = velL + (velM << 8) + (velH << 16);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Smaze info o chipu.
        /// </summary>
        /// <param name="chip">Cislo chipu.</param>
        /// <returns>False - pokud neni EPIS pripojen - true ok.</returns>
        public bool SmazInfoChip(int chip)
        {
            // Zeroing all 7 bytes makes a later NactiInfoChip return false for this chip.
            int adresa = 511 - chip * 7;

            if (!WriteEEPROM(adresa, 0, true)) return false;
            if (!WriteEEPROM(adresa - 1, 0, true)) return false;
            if (!WriteEEPROM(adresa - 2, 0, true)) return false;
            if (!WriteEEPROM(adresa - 3, 0, true)) return false;
            if (!WriteEEPROM(adresa - 4, 0, true)) return false;
            if (!WriteEEPROM(adresa - 5, 0, true)) return false;
            if (!WriteEEPROM(adresa - 6, 0, true)) return false;
            return true;
        }

        /// <summary>
        /// Zapise info o chipu do epis eeprom.
        /// </summary>
        /// <param name="chip">Chip</param>
        /// <param name="zobrazChybuOtevreni">Zobrazeni chyby, kdyz se ctu data neco stane.</param>
        /// <param name="dataChipStream">Soubor pro ktery je info.</param>
        /// <returns>False - pokud neni EPIS pripojen - true ok.</returns>
        public bool ZapisInfoChip(int chip, bool zobrazChybuOtevreni, Stream dataChipStream)
        {
            DateTime casSouboru;
            int velSou = (int)dataChipStream.Length;

            try
            {
                // The date and the size both come from the programmed file (the stream).
                casSouboru = File.GetLastWriteTime(((FileStream)dataChipStream).Name);
            }
            catch
            {
                if (zobrazChybuOtevreni)
                {
                    MessageBox.Show(nacKonst.CHYBA_OTEVRENI_SOUBOR + chip.ToString() + ".chp" + nacKonst.CHYBA_OTEVRENI_SOUBOR_END, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }

            int adresa = 511 - chip * 7;

            if (!WriteEEPROM(adresa, (byte)casSouboru.Day, true)) return false;
            if (!WriteEEPROM(adresa - 1, (byte)casSouboru.Month, true)) return false;
            // The year is split into low and high bytes, for example 2024 is stored as 0xE8 and
            // 0x07.
            if (!WriteEEPROM(adresa - 2, (byte)casSouboru.Year, true)) return false;
            if (!WriteEEPROM(adresa - 3, (byte)(casSouboru.Year >> 8), true)) return false;
            if (!WriteEEPROM(adresa - 4, (byte)velSou, true)) return false;
            if (!WriteEEPROM(adresa - 5, (byte)(velSou >> 8), true)) return false;
            // Only the low 24 bits of the size survive.
            if (!WriteEEPROM(adresa - 6, (byte)(velSou >> 16), true)) return false;

            return true;
        }

        /// <summary>
        /// Prozkousi cipy vuci souboru.
        /// </summary>
        /// <param name="chip">Cip ke kontrole.</param>
        /// <param name="dataChipStream">Soubor obraz z kterej se kontroluje.</param>
        /// <param name="vysledek">Vysledek prozkouseni.</param>
        /// <returns>False - neni pripojena jednotka - true ok.</returns>
        public bool ChipVsFile(byte chip, Stream dataChipStream, out bool vysledek)
        {
            vysledek = true;

            // Any exception, including a stream read failure, turns into false. The finally block
            // closes the caller's stream in every case.
            try
            {
                if (parametryEpis.TypJednotky != TypyJednotky.Typ_236)
                {
                    if (!ChipVsFile245(chip, dataChipStream, out vysledek)) return false;
                }
                else
                {
                    if (!ChipVsFile236(chip, dataChipStream, out vysledek)) return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                dataChipStream.Close();
            }
        }

        /// <summary>
        /// Pro porovnání vetsich souboru jak 64k
        /// </summary>
        /// <param name="chip"></param>
        /// <param name="dataChipStream"></param>
        /// <param name="vysledek"></param>
        /// <returns></returns>
        public bool ChipVsFileDlouhySoubor(byte chip, Stream dataChipStream, out bool vysledek)
        {
            vysledek = true;

            try
            {
                if (parametryEpis.TypJednotky != TypyJednotky.Typ_236)
                {
                    if (!ChipVsFile245DlouhySoubor(chip, dataChipStream, out vysledek)) return false;
                }
                else
                {
                    // The 236 path uses the same checker for long and short files. Its page layout
                    // is derived only from the block index.
                    if (!ChipVsFile236(chip, dataChipStream, out vysledek)) return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                dataChipStream.Close();
            }
        }

        /// <summary>
        /// Provede kontrolu dat v 245.
        /// </summary>
        /// <param name="chip">Cip ke kontrole.</param>
        /// <param name="dataChipStream">Soubor obraz z kterej se kontroluje.</param>
        /// <param name="vysledek">Vysledek prozkouseni.</param>
        /// <returns>False - neni pripojena jednotka - true ok.</returns>
        private bool ChipVsFile245(byte chip, Stream dataChipStream, out bool vysledek)
        {
            byte[] slovo;
            int pocet = 0;
            int pocetSlov = 0;
            ushort soucet = 0;
            bool konec = false;
            byte vnChip = chip;
            int vnOffset = 0;

            vysledek = true;
            slovo = new byte[2];

            while (!konec)
            {
                pocetSlov = 0;
                soucet = 0;

                // One pass covers up to 8192 words, which is 16384 bytes of the file. The unit is
                // told the word count in bytes 5 and 6.
                for (int j = 0; j < 8192; j++)
                {
                    slovo[0] = 0;
                    slovo[1] = 0;
                    pocet = dataChipStream.Read(slovo, 0, 2);
                    if (pocet == 0)
                    {
                        konec = true;
                        break;
                    }
                    if (pocet == 1)
                    {
                        slovo[1] = 0xff;
                    }
                    pocetSlov++;
                    // The checksum is a 16-bit sum of big-endian words and wraps on overflow. A
                    // trailing odd byte is paired with 0xff as the low byte.
                    soucet += (ushort)(slovo[1] + (slovo[0] << 8));
                }

                if (pocetSlov > 0)
                {
                    // Command 39 asks the unit for a checksum over a range. For 245 the chip goes
                    // in bytes 1 and 2 and the offset in bytes 3 and 4. The reply is little-endian
                    // in buffi[1] and buffi[2].
                    linka.buffo[0] = 39;
                    linka.buffo[1] = vnChip;
                    linka.buffo[2] = (byte)(vnChip >> 8);
                    linka.buffo[3] = (byte)vnOffset;
                    linka.buffo[4] = (byte)(vnOffset >> 8);
                    linka.buffo[5] = (byte)pocetSlov;
                    linka.buffo[6] = (byte)(pocetSlov >> 8);

                    if (!linka.PrenosDat(7, timeoutMaly, false, true)) return false;

                    // A mismatch only clears vysledek. Checking continues, and the method still
                    // returns true if the link works.
                    if (soucet != linka.buffi[1] + 256 * linka.buffi[2])
                        vysledek = false;
                    vnOffset += 8192;
                    // The offset grows by 8192 per pass. The ninth pass reaches 73728 and makes
                    // the method return false, so vysledek is then not final.
                    if (vnOffset > 65536)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Provede kontrolu dat v 245 u souboru delsich jak 64k.
        /// </summary>
        /// <param name="chip">Cip ke kontrole.</param>
        /// <param name="dataChipStream">Soubor obraz z kterej se kontroluje.</param>
        /// <param name="vysledek">Vysledek prozkouseni.</param>
        /// <returns>False - neni pripojena jednotka - true ok.</returns>
        private bool ChipVsFile245DlouhySoubor(byte chip, Stream dataChipStream, out bool vysledek)
        {
            byte[] slovo;
            int pocet = 0;
            int pocetSlov = 0;
            ushort soucet = 0;
            bool konec = false;
            byte vnChip = chip;
            int vnOffset = 0;

            vysledek = true;
            slovo = new byte[2];

            int velikostIntervalu = 0;
            int najeto = 0;
            int aktzpoc = 0;
            if (dataChipStream.Length > Konstanty.MAX_VEL_SOUBORU_245)
            {
                velikostIntervalu = Konstanty.MAX_VEL_SOUBORU_245;
            }
            else velikostIntervalu = (int)dataChipStream.Length;


            while (!konec)
            {
                pocetSlov = 0;
                soucet = 0;

                for (int j = 0; j < 8192; j++)
                {
                    slovo[0] = 0;
                    slovo[1] = 0;
                    pocet = dataChipStream.Read(slovo, 0, 2);
                    // aktzpoc advances by 2 per read attempt even when only 1 or 0 bytes came
                    // back. Interval switching is based on this count.
                    aktzpoc += 2;
                    if (pocet == 0)
                    {
                        konec = true;
                        break;
                    }
                    if (pocet == 1)
                    {
                        slovo[1] = 0xff;
                    }
                    pocetSlov++;
                    soucet += (ushort)(slovo[1] + (slovo[0] << 8));
                }

                if (pocetSlov > 0)
                {
                    linka.buffo[0] = 39;
                    linka.buffo[1] = vnChip;
                    linka.buffo[2] = (byte)(vnChip >> 8);
                    linka.buffo[3] = (byte)vnOffset;
                    linka.buffo[4] = (byte)(vnOffset >> 8);
                    linka.buffo[5] = (byte)pocetSlov;
                    linka.buffo[6] = (byte)(pocetSlov >> 8);

                    if (!linka.PrenosDat(7, timeoutMaly, false, true)) return false;

                    if (soucet != linka.buffi[1] + 256 * linka.buffi[2])
                        vysledek = false;
                    vnOffset += 8192;
                    if (vnOffset > 65536)
                    {
                        return false;
                    }
                }

                // After each 131072-byte interval, the next chip is checked from offset 0,
                // matching the layout written by ProgVelkySoubor.
                if (!(aktzpoc < velikostIntervalu))
                {
                    najeto += aktzpoc;
                    aktzpoc = 0;
                    vnChip++;
                    vnOffset = 0;
                    if (!((dataChipStream.Length - najeto) < Konstanty.MAX_VEL_SOUBORU_245))
                    {
                        velikostIntervalu = Konstanty.MAX_VEL_SOUBORU_245;
                    }
                    else
                    {
                        velikostIntervalu = (int)(dataChipStream.Length - najeto);
                    }
                }

            }
            return true;
        }

        /// <summary>
        ///  Provede kontrolu dat v 236.
        /// </summary>
        /// <param name="chip">Cip ke kontrole.</param>
        /// <param name="dataChipStream">Soubor obraz z kterej se kontroluje.</param>
        /// <param name="vysledek">Vysledek prozkouseni.</param>
        /// <returns>False - neni pripojena jednotka -true ok.</returns>
        private bool ChipVsFile236(byte chip, Stream dataChipStream, out bool vysledek)
        {
            vysledek = true;
            bool konec = false;
            byte[] buffer = new byte[1];
            int pocet = 0;
            int read1 = 0;
            int stranka = 0;
            int offset = 0;
            int cisloBloku = 0;


            while (true)
            {
                ushort ctSOUBOR = 0;
                ushort ctEPISPAMET = 0;
                konec = false;
                pocet = 0;
                while (!konec)
                {
                    read1 = dataChipStream.Read(buffer, 0, 1);
                    if (read1 == 0)
                    {
                        konec = true;
                    }
                    else
                    {
                        // The 236 checksum is a plain byte sum held in a ushort, so it wraps at
                        // 65536.
                        ctSOUBOR += buffer[0];
                        pocet++;
                        if (pocet == 8192) konec = true;
                    }
                }
                // An empty stream, or the end of the file exactly at a block boundary, ends the
                // loop with no further request.
                if (pocet == 0)
                {
                    break;
                }
                // This uses the same page and half-page layout as ProgChip236, so block n is
                // compared where block n was written.
                stranka = (chip << 12 | cisloBloku << 7) & 0xff00;
                offset = 0;
                if ((cisloBloku & 1) == 1) offset = 8192;

                linka.buffo[0] = 39;
                linka.buffo[1] = (byte)stranka;
                linka.buffo[2] = (byte)(stranka >> 8);
                linka.buffo[3] = (byte)offset;
                linka.buffo[4] = (byte)(offset >> 8);
                // The last block's real length is sent here. ProgChip236 writes it padded with
                // 0xff, and this count covers only the file bytes.
                linka.buffo[5] = (byte)pocet;
                linka.buffo[6] = (byte)(pocet >> 8);
                if (!linka.PrenosDat(7, timeoutMaly, false, true)) return false;

                ctEPISPAMET = (ushort)(linka.buffi[1] + 256 * linka.buffi[2]);
                if (ctEPISPAMET != ctSOUBOR) vysledek = false;

                cisloBloku++;
            }
            return true;
        }

        /// <summary>
        /// Zapise byt do eepromu EPISu.
        /// </summary>
        /// <param name="adresa">Adresa.</param>
        /// <param name="hodnota">Hodnota.</param>
        /// <param name="testPripojeniJednotky">True - testuje se asynchronni prenos.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool WriteEEPROM(int adresa, int hodnota, bool testPripojeniJednotky)
        {
            linka.buffo[0] = 28;
            linka.buffo[1] = (byte)adresa;
            linka.buffo[2] = (byte)(adresa >> 8);
            linka.buffo[3] = (byte)hodnota;
            if (!linka.PrenosDat(4, timeoutMaly, testPripojeniJednotky, true)) return false;
            return true;
        }

        /// <summary>
        /// Precte data z monitoru eepromu z EPISu.
        /// </summary>
        /// <param name="adresa">Absolutni adresa.</param>
        /// <param name="hodnota">Hodnota.</param>
        /// <param name="testPripojeniJednotky">True - testuje se asynchronni prenos.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool ReadEEPROM(int adresa, out int hodnota, bool testPripojeniJednotky)
        {
            hodnota = 0;
            linka.buffo[0] = 29;
            linka.buffo[1] = (byte)adresa;
            linka.buffo[2] = (byte)(adresa >> 8);
            if (!linka.PrenosDat(3, timeoutMaly, testPripojeniJednotky, true)) return false;
            hodnota = linka.buffi[1];
            return true;
        }

        /// <summary>
        /// Zapis potenciometru do dvou bytu.
        /// </summary>
        /// <param name="adresa">Adresa.</param>
        /// <param name="instr">Instrukce.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool WritePot2B(int adresa, int instr)
        {
            linka.buffo[0] = 14;
            linka.buffo[1] = (byte)adresa;
            linka.buffo[2] = (byte)instr;
            if (!linka.PrenosDat(3, timeoutMaly, true, true)) return false;
            return true;
        }

        /// <summary>
        /// Zapis potenciometru do tri bytu.
        /// </summary>
        /// <param name="adresa">Adresa.</param>
        /// <param name="instr">Instrukce.</param>
        /// <param name="data">Data.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool WritePot3B(int adresa, int instr, int data)
        {
            linka.buffo[0] = 15;
            linka.buffo[1] = (byte)adresa;
            linka.buffo[2] = (byte)instr;
            linka.buffo[3] = (byte)data;
            if (!linka.PrenosDat(4, timeoutMaly, true, true)) return false;
            return true;
        }

        /// <summary>
        /// Cteni potenciometru dvou byty.
        /// </summary>
        /// <param name="adresa">Adresa.</param>
        /// <param name="instr">Instrukce.</param>
        /// <param name="hodnota">Navracena hodnota je 0..255 a ne 0..1024.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool ReadPot(byte adresa, byte instr, out int hodnota)
        {
            hodnota = 0;
            linka.buffo[0] = 16;
            linka.buffo[1] = adresa;
            linka.buffo[2] = instr;
            if (!linka.PrenosDat(3, timeoutMaly, false, true)) return false;
            hodnota = linka.buffi[1];
            return true;
        }
        
        /// <summary>
        /// Timeout pri otevreni komu. Vyvola se vzdy synchronni komunikace.
        /// </summary>
        /// <param name="sender">Kam se ma poslat.</param>
        /// <param name="e"></param>
        public void OnTimeOut(object sender, System.EventArgs e)
        {
            // timeOutEvent is invoked directly, so TimeOutOccur needs a subscriber before the link
            // can time out.
            timeOutEvent(sender, e);
        }

        //akce se seriovym portem

        /// <summary>
        /// Zavre seriovej port.
        /// </summary>
        /// <returns>Navrhodna hodnota pri probehlem zavreni.</returns>
        public bool CloseCom()
        {
            return linka.CloseCom();
        }

        /// <summary>
        /// Zisti typ chipu.
        /// PRI 2 nebo 4 MB VEMPRV CTE NA CIP 0.
        /// </summary>
        /// <param name="chip">Cislo chipu.</param>
        /// <param name="typ">Vysledek cteni typu chipu.</param>
        /// <returns>False - neni epis prirpojen - true ok.</returns>
        public bool MemIdent(int chip, out ushort typ)
        {
            typ = 0;
            linka.buffo[0] = 34;
            linka.buffo[1] = (byte)chip;
            if (!linka.PrenosDat(2, timeoutMaly, true, true)) return false;
            // The chip type is big-endian: buffi[1] is the high byte and buffi[2] the low byte.
            typ = (ushort)(linka.buffi[2] + (linka.buffi[1] << 8));
            return true;
        }

        /// <summary>
        /// Zapise na display.
        /// </summary>
        /// <param name="data">Hodnota na display.</param>
        /// <param name="b1">B1</param>
        /// <param name="b2">B2</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool DmWrite1(ushort data, byte b1, byte b2)
        {
            //1bodova matice
            linka.buffo[0] = 2;
            // The display value is big-endian here, unlike the little-endian memory commands.
            linka.buffo[1] = (byte)(data >> 8);
            linka.buffo[2] = (byte)data;
            linka.buffo[3] = b1;
            linka.buffo[4] = b2;
            return linka.PrenosDat(5, timeoutMaly, false, true);
        }

        /// <summary>
        /// Zapise na 3Bodovej.
        /// </summary>
        /// <param name="data">Hodnota na display.</param>
        /// <param name="b1">B1</param>
        /// <param name="b2">B2</param>
        /// <param name="b3">B3</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool PmWrite(ushort data, byte b1, byte b2, byte b3)
        {
            linka.buffo[0] = 1;
            // The display value is big-endian here, unlike the little-endian memory commands.
            linka.buffo[1] = (byte)(data >> 8);
            linka.buffo[2] = (byte)data;
            linka.buffo[3] = b1;
            linka.buffo[4] = b2;
            linka.buffo[5] = b3;
            return linka.PrenosDat(6, timeoutMaly, false, true);
        }

        /// <summary>
        /// Spusti program od adresy.
        /// </summary>
        /// <param name="adresa">Adresa.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool Go(ushort adresa)
        {
            linka.buffo[0] = 4;
            linka.buffo[1] = (byte)adresa;
            linka.buffo[2] = (byte)(adresa >> 8);
            return linka.PrenosDat(3, timeoutMaly, false, false);
        }

        /// <summary>
        /// Zapise na displej 236.
        /// </summary>
        /// <param name="adresa">Adresa.</param>
        /// <param name="data">Data.</param>
        /// <param name="testPripojeniJednotky">True - se ocekava odpoved, False - se neocekava odpoved.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool DmWrite236(int adresa, int data, bool testPripojeniJednotky)
        {
            linka.buffo[0] = 31;
            linka.buffo[1] = (byte)adresa;
            linka.buffo[2] = (byte)(adresa >> 8);
            linka.buffo[3] = (byte)data;
            linka.buffo[4] = (byte)(data >> 8);
            return linka.PrenosDat(5, timeoutMaly, testPripojeniJednotky, true);
        }

        /// <summary>
        /// Zapise na displej pro 245.
        /// </summary>
        /// <param name="stranka">Prvni  byt - stranka.</param>
        /// <param name="adresa">Byt2 a byt3 - adresa.</param>
        /// <param name="data">data.</param>
        /// <param name="testPripojeniJednotky">True - se ocekava odpoved, False - se neocekava odpoved.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool DmWrite245(int stranka, int adresa, int data, bool testPripojeniJednotky)
        {
            linka.buffo[0] = 31;
            linka.buffo[1] = (byte)stranka;
            linka.buffo[2] = (byte)adresa;
            linka.buffo[3] = (byte)(adresa >> 8);
            linka.buffo[4] = (byte)data;
            linka.buffo[5] = (byte)(data >> 8);
            return linka.PrenosDat(6, timeoutMaly, testPripojeniJednotky, true);
        }

        /// <summary>
        /// Precte z displaye pro 236.
        /// </summary>
        /// <param name="adresa">Adresa.</param>
        /// <param name="data">Data.</param>
        /// <param name="testPripojeniJednotky">True - se ocekava odpoved, False - se neocekava odpoved.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool DmRead236(int adresa, out int data, bool testPripojeniJednotky)
        {
            data = 0;
            linka.buffo[0] = 30;
            linka.buffo[1] = (byte)adresa;
            linka.buffo[2] = (byte)(adresa >> 8);
            if (!linka.PrenosDat(3, timeoutMaly, testPripojeniJednotky, true)) return false;
            // The display word is little-endian in the reply.
            data = linka.buffi[1] + (linka.buffi[2] << 8);
            return true;
        }

        /// <summary>
        /// Cte z displayae pro 245.
        /// </summary>
        /// <param name="stranka">Prvni  byt - stranka.</param>
        /// <param name="adresa">Byt2 a byt3 - adresa.</param>
        /// <param name="data">Data.</param>
        /// <param name="testPripojeniJednotky">True - se ocekava odpoved, False - se neocekava odpoved.</param>
        /// <returns></returns>
        public bool DmRead245(int stranka, int adresa, out int data, bool testPripojeniJednotky)
        {
            data = 0;
            linka.buffo[0] = 30;
            linka.buffo[1] = (byte)stranka;
            linka.buffo[2] = (byte)adresa;
            linka.buffo[3] = (byte)(adresa >> 8);
            if (!linka.PrenosDat(4, timeoutMaly, testPripojeniJednotky, true)) return false;
            data = linka.buffi[1] + (linka.buffi[2] << 8);
            return true;
        }

        /// <summary>
        /// Zapise na shift registry.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="testPripojeniJednotky">True - se ocekava odpoved, False - se neocekava odpoved.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool WriteSR(byte data, bool testPripojeniJednotky)
        {
            linka.buffo[0] = 26;
            linka.buffo[1] = data;
            return linka.PrenosDat(2, timeoutMaly, testPripojeniJednotky, false);
        }

        /// <summary>
        /// Ceka na pripojeni EPISu.
        /// </summary>
        /// <param name="timeout">Timeout cekani v ms.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool PripojEPIS(double timeout)
        {
            return linka.PripojEPIS(timeout);
        }

        //akce s EPIS
        /// <summary>
        /// Vola se pri nalezeni EPISu - nasledny pak jen test ("vi","epis.konfigurujCom(57600)").
        /// </summary>
        /// <param name="rychlost">Jmeno serioveho portu.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool KonfigurujCom(int rychlost)
        {
            return linka.KonfigurujCom(rychlost);
        }

        /// <summary>
        /// Nastavi rychlost episu na danou hodnotu.
        /// </summary>
        /// <param name="speed">Rychlost v bodech/sec</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool SetSpeed(int speed)
        {
            // The unit takes a divisor rather than a baud rate. At 57600 it uses the 3686400 Hz
            // base, so 3686400 / (57600 * 16) = 4. Other rates use 1843200 Hz: 9600 gives 12,
            // 38400 gives 3 and 115200 gives 1.
            if (speed == 57600) speed = (int)(3686400.0 / (speed * 16)); else speed = (int)(1843200.0 / (speed * 16));
            // The divisors 1, 3 and 12 from the 1843200 branch are scaled by eight before sending:
            // 1 becomes 8, 3 becomes 24 and 12 becomes 96. Any other divisor is sent unchanged.
            if (speed == 1) speed = 8;
            if (speed == 3) speed = 24;
            if (speed == 12) speed = 96;

            // Command 35, subcommand 2. The divisor goes little-endian in bytes 2 and 3.
            linka.buffo[0] = 35;
            linka.buffo[1] = 2;
            linka.buffo[2] = (byte)speed;
            linka.buffo[3] = (byte)(speed >> 8);
            return linka.PrenosDat(4, timeoutMaly, true, true);
        }

        /// <summary>
        /// Precte bit porty v rezimu 236.
        /// </summary>
        /// <param name="adresa">Adresa.</param>
        /// <param name="nacteno">Vysledek cteni.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool IORead(int adresa, out int nacteno)
        {
            // The reply bytes are cleared first, so a short reply reads as 0 rather than as data
            // left from an earlier call.
            linka.buffi[0] = 0;
            linka.buffi[1] = 0;
            linka.buffi[2] = 0;

            nacteno = 0;
            linka.buffo[0] = 1;
            linka.buffo[1] = (byte)adresa;
            linka.buffo[2] = (byte)(adresa >> 8);
            if (!linka.PrenosDat(3, timeoutMaly, true, true)) return false;
            // The port value is little-endian in buffi[1] and buffi[2].
            nacteno = linka.buffi[1] + 256 * linka.buffi[2];
            return true;
        }

        /// <summary>
        /// Zapise do bit portu v rezimu 236.
        /// </summary>
        /// <param name="adresa">Adresa.</param>
        /// <param name="hodnota">Hodnota.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool IOWrite(int adresa, int hodnota)
        {
            linka.buffo[0] = 0;
            linka.buffo[1] = 0;
            linka.buffo[2] = 0;

            linka.buffo[0] = 2;
            linka.buffo[1] = (byte)adresa;
            linka.buffo[2] = (byte)(adresa >> 8);
            linka.buffo[3] = (byte)hodnota;
            linka.buffo[4] = (byte)(hodnota >> 8);
            if (!linka.PrenosDat(5, timeoutMaly, true, true)) return false;
            return true;
        }

        /// <summary>
        /// Nastavi stav RST linky.
        /// </summary>
        /// <param name="stav">True - set - false - reset.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool Rst(bool stav)
        {
            // This toggles the serial RTS line through linka, not a unit command.
            return linka.Rts(stav);
        }

        /// <summary>
        /// Spusti DosShow.
        /// </summary>
        /// <param name="kmitInd">Index kmitu: 250kmit/s na 4000kmit/s.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool SinusOn(int kmitInd)
        {
            linka.buffo[0] = 8;
            linka.buffo[1] = (byte)kmitInd;
            if (!linka.PrenosDat(2, timeoutMaly, true, true)) return false;
            return true;
        }

        /// <summary>
        /// Zastavi DosShow.
        /// </summary>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool SinusOff()
        {
            linka.buffo[0] = 9;
            if (!linka.PrenosDat(1, timeoutMaly, true, true)) return false;
            return true;
        }

        /// <summary>
        /// Propoji vodice.
        /// </summary>
        /// <param name="zdroj">Zdroj.</param>
        /// <param name="cil">Cil.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool Propoj(int zdroj, int cil)
        {
            linka.buffo[0] = 6;
            linka.buffo[1] = (byte)zdroj;
            linka.buffo[2] = (byte)cil;
            if (!linka.PrenosDat(3, timeoutMaly, true, true)) return false;
            return true;
        }

        /// <summary>
        /// Rozpoji vodice.
        /// </summary>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool Rozpoj()
        {
            linka.buffo[0] = 7;
            if (!linka.PrenosDat(1, timeoutMaly, true, true)) return false;
            return true;
        }

        /// <summary>
        /// Cte A/D prevodnik.
        /// </summary>
        /// <param name="nacteno">Navratova hodnota je 0.. 1F00h.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool ReadAD(out int nacteno)
        {
            nacteno = 0;
            linka.buffo[0] = 43;
            if (!linka.PrenosDat(1, timeoutMaly, true, true)) return false;
            // The A/D result is little-endian, 0 to 1F00h per the summary.
            nacteno = linka.buffi[1] + 256 * linka.buffi[2];
            return true;
        }

        /// <summary>
        /// Zapise do pameti.
        /// </summary>
        /// <param name="stran">Strana.</param>
        /// <param name="offs">Absolutni adresa.</param>
        /// <param name="pocetByte">Pocet bytu vojde i 0.</param>
        /// <param name="data">Zapisovany data.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool WriteMem(int stran, int offs, int pocetByte, byte[] data)
        {
            linka.buffo[0] = 4;
            linka.buffo[1] = (byte)stran;
            linka.buffo[2] = (byte)(stran >> 8);
            linka.buffo[3] = (byte)offs;
            linka.buffo[4] = (byte)(offs >> 8);
            linka.buffo[5] = (byte)pocetByte;
            linka.buffo[6] = (byte)(pocetByte >> 8);
            // pocetByte may be 0. Its low and high bytes go in bytes 5 and 6, and the frame is 7 +
            // pocetByte long, so the link buffer must fit it.
            System.Array.Copy(data, 0, linka.buffo, 7, pocetByte);

            if (!linka.PrenosDat(7 + pocetByte, timeoutMaly, true, true)) return false;
            return true;
        }

        /// <summary>
        /// Cteni z pameti.
        /// </summary>
        /// <param name="stranka">Stranka.</param>
        /// <param name="offs">Absolutni adresa.</param>
        /// <param name="pocet">Pocet.</param>
        /// <param name="nacteno">Vracena data. Vytvori se nove pole o velikosti pocet.</param>
        /// <returns></returns>
        public bool ReadMem(int stranka, int offs, int pocet, ref byte[] nacteno)
        {
            linka.buffo[0] = 5;
            linka.buffo[1] = (byte)stranka;
            linka.buffo[2] = (byte)(stranka >> 8);
            linka.buffo[3] = (byte)offs;
            linka.buffo[4] = (byte)(offs >> 8);
            linka.buffo[5] = (byte)pocet;
            linka.buffo[6] = (byte)(pocet >> 8);
            if (!linka.PrenosDat(7, timeoutMaly, true, true)) return false;
            // A new array is made only after a successful transfer. On failure the caller's array
            // is left as it was.
            nacteno = new byte[pocet];
            for (int i = 0; i < pocet; i++)
            {
                nacteno[i] = linka.buffi[i + 1];
            }
            return true;
        }

        /// <summary>
        /// Timeout malou komunikaci, zapis a cteni epromu.
        /// </summary>
        public int TimeoutMaly
        {
            get { return timeoutMaly; }
            set { timeoutMaly = value; }
        }

        /// <summary>
        /// Timeout velikou komunikaci, vymazat, cteni monitoru a atd.
        /// </summary>
        public int TimeoutVelky
        {
            get { return timeoutVelky; }
            set { timeoutVelky = value; }
        }

        /// <summary>
        /// Nacte teplotu na TC.
        /// </summary>
        /// <param name="teplota">Teplota.</param>
        /// <param name="testPripojeniJednotky">True - se ocekava odpoved, False - se neocekava odpoved.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool NactiTeplotu(out int teplota, bool testPripojeniJednotky)
        {
            teplota = 0;
            linka.buffo[0] = 25;
            if (!linka.PrenosDat(1, timeoutMaly, testPripojeniJednotky, true)) return false;

            // The read command is sent twice, and only the second reply is kept.
            linka.buffo[0] = 19;
            if (!linka.PrenosDat(1, timeoutMaly, testPripojeniJednotky, true)) return false;
            teplota = linka.buffi[1];

            linka.buffo[0] = 19;
            if (!linka.PrenosDat(1, timeoutMaly, testPripojeniJednotky, true)) return false;
            teplota = linka.buffi[1];

            linka.buffo[0] = 24;
            if (!linka.PrenosDat(1, timeoutMaly, testPripojeniJednotky, true)) return false;

            return true;
        }
        /// <summary>
        /// Nacte dolni mez nastaveni teploty na TC.
        /// </summary>
        /// <param name="dolniMez">Dolni mez teploty.</param>
        /// <param name="testPripojeniJednotky">True - se ocekava odpoved, False - se neocekava odpoved.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool NactiDolniMezTeploty(out sbyte dolniMez, bool testPripojeniJednotky)
        {
            dolniMez = 0;
            linka.buffo[0] = 25;
            if (!linka.PrenosDat(1, timeoutMaly, testPripojeniJednotky, true)) return false;

            linka.buffo[0] = 21;
            if (!linka.PrenosDat(1, timeoutMaly, testPripojeniJednotky, true)) return false;
            dolniMez = (sbyte)linka.buffi[1];

            // The second transfer resends whatever is still in buffo, which is command 21. Its
            // reply overwrites the first.
            if (!linka.PrenosDat(1, timeoutMaly, testPripojeniJednotky, true)) return false;
            dolniMez = (sbyte)linka.buffi[1];

            linka.buffo[0] = 24;
            if (!linka.PrenosDat(1, timeoutMaly, testPripojeniJednotky, true)) return false;
            return true;
        }

        /// <summary>
        /// Nastavi uaktualizovani dolni mez teploty na TC.
        /// </summary>
        /// <param name="dolniMez">Hodnota, ktera se da do EEPromu.</param>
        /// <param name="testPripojeniJednotky">True - se ocekava odpoved, False - se neocekava odpoved.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool NastavDolniMezTeploty(sbyte dolniMez, bool testPripojeniJednotky)
        {
            // Limits outside -50 to 125 are rejected before anything is sent.
            if (dolniMez > 125 || dolniMez < -50) return false;
            sbyte nactenadolniMez;

            // The session is bracketed by command 25 at the start and command 24 at the end.
            linka.buffo[0] = 25;
            if (!linka.PrenosDat(1, timeoutMaly, testPripojeniJednotky, true)) return false;

            // The set command is sent twice with the same value.
            linka.buffo[0] = 23;
            linka.buffo[1] = (byte)dolniMez;
            linka.buffo[2] = 0;
            if (!linka.PrenosDat(3, timeoutMaly, testPripojeniJednotky, true)) return false;

            linka.buffo[0] = 23;
            linka.buffo[1] = (byte)dolniMez;
            linka.buffo[2] = 0;
            if (!linka.PrenosDat(3, timeoutMaly, testPripojeniJednotky, true)) return false;

            linka.buffo[0] = 21;
            if (!linka.PrenosDat(1, timeoutMaly, testPripojeniJednotky, true)) return false;

            linka.buffo[0] = 24;
            if (!linka.PrenosDat(1, timeoutMaly, testPripojeniJednotky, true)) return false;

            // The value is checked against the reply to the final command, so true means the unit
            // echoed the requested limit.
            nactenadolniMez = (sbyte)linka.buffi[1];
            if (nactenadolniMez == dolniMez) return true;

            return false;
        }

        /// <summary>
        /// Overeni funkcnosti hlasiciho obvodu vysilani
        /// </summary>
        /// <param name="pole"></param>
        /// <returns></returns>
        public bool OtestujHlasicVysli(byte[] pole)
        {
            OpenCom("COM1");
            // The port name is fixed to COM1, and the open result is ignored. The frame length is
            // fixed at 8, so bytes beyond pole fill the rest of the frame.
            linka.buffo[0] = 0x66;           // povel - 102
            linka.buffo[1] = 3;              // pocet bytu pro prenos
            for (int i = 0; i < pole.Length; i++) linka.buffo[2 + i] = pole[i];
            if (!linka.PrenosDat(8, 1300, true, false)) return false;
            return true;
        }

        /// <summary>
        /// Overeni funkcnosti hlasiciho obvodu prijmu
        /// </summary>
        /// <param name="pole"></param>
        /// <returns></returns>
        public bool OtestujHlasicPrijmi(out byte[] pole)
        {
            // This opens COM1 through linka directly, and the result is ignored.
            linka.OpenCom("COM1");
            linka.buffi[0] = 0;
            pole = new byte[6];
            linka.buffo[0] = 0x65;           // povel - 101
            for (int i = 0; i < 8; i++) linka.buffi[i] = 0;
            if (!linka.PrenosDat(1, timeoutMaly, true, true)) return false;

            // The reply payload starts at buffi[2]. Six bytes are copied whatever the reply
            // length.
            for (int i = 0; i < pole.Length; i++) pole[i] = linka.buffi[2 + i];
            return true;
        }

        /// <summary>
        /// Nastaveni rychlosti pro uart medule.
        /// </summary>
        /// <param name="com">Cislo modulu 0-2.</param>
        /// <param name="rychlost">Rychlost v Baudech.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool NastavRychlostUARTu(byte com, ushort rychlost)
        {
            linka.buffo[0] = 0x2d;           //povel 45
            linka.buffo[1] = com;            //poradi komu 0-2
            linka.buffo[2] = (byte)rychlost;         //rychlost v Baudech
            linka.buffo[3] = (byte)(rychlost >> 8);
            if (!linka.PrenosDat(4, timeoutMaly, true, true)) return false;
            // Only reply byte 400 is cleared after setting the rate.
            linka.buffi[400] = 0;
            return true;
        }

        /// <summary>
        /// Komunikace s uart modulem.
        /// </summary>
        /// <param name="com">Modul 0-2.</param>
        /// <param name="casovac">Cekani na preruseni v 10ms krocich.</param>
        /// <param name="byty">Byty pro zapis do uartu. Výsledek se vrací zpět.</param>
        /// <param name="vysledek">Výsledek komunikace.</param>
        /// <returns>False - neni epis pripojen - true ok.</returns>
        public bool KomunikaceUART(byte com, byte casovac, byte[] byty, out byte[] vysledek)
        {
            vysledek = null;
            linka.buffo[0] = 0x2e;
            linka.buffo[1] = com;
            linka.buffo[2] = casovac;
            // The byte count is sent as a single byte, so byty beyond 255 would not be described
            // correctly.
            linka.buffo[3] = (byte)byty.Length;
            // The first 100 reply bytes are cleared first, so a short reply cannot leave the
            // previous call's 0xa5 in place.
            for (int i = 0; i < 100; i++) linka.buffi[i] = 0;
            System.Array.Copy(byty, 0, linka.buffo, 4, byty.Length);
            if (!linka.PrenosDat(4 + byty.Length, timeoutVelky, true, true))
            {
                return false;
            }
            // 0xa5 in the first reply byte means the unit recognised the instruction. Otherwise
            // vysledek stays null but the method still returns true.
            if (linka.buffi[0] == Linka.PACK) //instrukce byla rozpoznana
            {
                // The reply length is little-endian. When it is 0, vysledek stays null.
                int pocet = linka.buffi[1] | (linka.buffi[2] << 8);
                if (pocet > 0)
                {
                    vysledek = new byte[pocet];
                    System.Array.Copy(linka.buffi, 3, vysledek, 0, pocet);
                }
            }
            return true;
        }

        /// <summary>
        /// This passes through to the link's table, so setting it changes every later transfer
        /// through this link.
        /// </summary>
        public ushort[] FcsTab
        {
            get
            {
                return linka.FcsTab;
            }
            set
            {
                linka.FcsTab = value;
            }
        }
    }
}
