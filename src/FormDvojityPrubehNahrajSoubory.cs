/*
 * Uploads one or more chip files into a chosen part of the unit's flash disk through Ebios memory
 * reads and writes, while driving the base form's two progress bars. Start walks the file list and
 * counts each file on the overall bar. NahrajSouborFlashDisku cuts a file into 496-byte blocks and
 * finds a free slot for each in the menu read from address 0x0001 of each chip. It writes a
 * header, a length word and the data at that slot's address. Blocks of one file are linked forward
 * and backward by their sequence number. The current chip is kept in a field, so each later file
 * begins its search on the chip where the previous one stopped.
 */
using System;
using System.Collections.Generic;
using EPIS;
using System.Windows.Forms;
using System.IO;

namespace EPservis
{
    public class FormDvojityPrubehNahrajSoubory : FormDvojityPrubehAbstract
    {
        private string[] soubory;
        /// <summary>
        /// Chip being searched or written; the constructor sets it to the part's first chip, and
        /// the upload moves it forward, across files too.
        /// </summary>
        private byte chip = 48;
        /// <summary>
        /// Last chip of the part; the free-slot search never moves past it.
        /// </summary>
        private byte endchip = 63;

        public FormDvojityPrubehNahrajSoubory(string[] soubory, Ebios ebios, ParametryEpis parametryEpis, NacteneKonstanty nac, CastiFlashdisku cast)
            : base(ebios, parametryEpis, nac)
        {
            this.soubory = soubory;
            // DiskA starts at chip 1, while other parts start at their ordinal times 16; DiskC,
            // for instance, gives chips 32 to 47.
            if (cast == CastiFlashdisku.DiskA) chip = 1;
            else chip = (byte)((byte)cast * 16);
            
            endchip = (byte)(((byte)cast + 1) * 16 - 1);
        }

        public override bool Start()
        {
            bool ret = true;
            // The overall bar counts files, one step each.
            this.RozsahCelkovy = soubory.Length;

            for(int i = 0; i < soubory.Length; i++)
            {
                ZobrazText = nacKonst.FLASHDISK_NAHRAVANI_SOUBORU + Path.GetFileNameWithoutExtension(soubory[i]);
                // &= does not short-circuit, so a failed file still lets the rest be tried, and
                // Start returns false if any one failed.
                ret &= NahrajSouborFlashDisku(soubory[i]);                
                this.AktualniStavCelkovy++;
                this.AktualniStavPrubezny = 0;
            }

            return ret;
        }

        private bool NahrajSouborFlashDisku(string cesta)
        {
            FileInfo chipinfo = new FileInfo(cesta);
            // The stream is opened outside the try, so a file that cannot be opened throws out of
            // this method rather than showing the error box.
            FileStream fstream = new FileStream(cesta, FileMode.Open);
            // Integer division: a 1000-byte file gives 2 here, though three blocks are written,
            // the last holding 8 bytes.
            this.RozsahPrubezny = (int)(chipinfo.Length / 496);            
            
            try
            {
                BinaryReader br = new BinaryReader(fstream);
                ushort menuAdr = 0;
                ushort index = 0;
                // actchip follows chip during the search so the chip holding the found slot can be
                // restored after chip is set to 64 as a marker.
                byte actchip = chip;
                // 0xffff marks the first block as having no predecessor.
                ushort menuOldAdr = 0xffff;
                byte pom = 0;
                byte[] section = new byte[496];
                ushort offset = 0;
                byte[] menu = new byte[510];
                ushort bytesread = (ushort)br.Read(section, 0, 496);
                // Menu of the starting chip: 255 two-byte slots read from address 0x0001.
                if (!ebios.ReadMem(chip, 0x0001, 510, ref menu)) throw new Exception("");

                while (bytesread > 0)
                {
                    // From the second block on, the previous block gets this block's index at its
                    // menuAdr + 2; chip still names that block's chip here because the search has
                    // not yet run.
                    if (index > 0)
                    {
                        ushort uidAdr = (ushort)(menuAdr + 2);
                        byte[] uidata = new byte[] { (byte)(index >> 8), (byte)index };
                        if (!ebios.WriteMem(chip, uidAdr, 2, uidata)) throw new Exception("");
                    }

                    //tohle je koleno no ale je to sicj jen disk
                    // The last chip of the section is searched too; past it the section is full.
                    while (chip <= endchip)
                    {
                        // This chip's menu is used up: move to the next chip and reread its menu,
                        // unless this is the last chip, in which case the search gives up.
                        if (offset >= menu.Length)
                        {
                            if (chip == endchip) break;
                            chip++;
                            actchip++;
                            offset = 0;
                            if (!ebios.ReadMem(chip, 0x0001, 510, ref menu)) throw new Exception("");
                        }
                        
                        for (; offset < menu.Length; offset += 2)
                        {
                            // A slot is free when the high nibble of its first byte equals
                            // VSB_VOLNY_BLOK.
                            if (((menu[offset] & 0xf0) >> 4) == Konstanty.VSB_VOLNY_BLOK)
                            {
                                // (offset + 2) >> 1 is the slot number counted from the menu start
                                // at 0x0001, and the block address is that number times 256;
                                // offset 4, for example, gives 3 and address 0x0300.
                                menuAdr = (ushort)((((offset + 2) >> 1) << 8) & 0xffff);
                                // The local menu copy is not reread after a slot is taken, so
                                // stepping past it keeps the next block from finding the same
                                // slot.
                                offset += 2;
                                chip = 64; //oddelovac aby se porusil while
                                break;
                            }
                        }
                    }

                    // Without the 64 mark no free slot was found up to the section's last chip.
                    if (chip != 64)
                    {
                        MessageBox.Show("Flashdisk je již zaplněn. Nelze dál nahrávat.");
                        break;
                    }
                    //vratím chip na aktualní blok - zobrazovací
                    chip = actchip;

                    //navigace do dalšího záznamu
                    ushort adbsection = (ushort)(0x8000 | index);
                    // The menu slot itself, at address menuAdr >> 8, gets the block index with its
                    // top bit set.
                    byte[] nextsec = new byte[] { (byte)(adbsection >> 8), (byte)adbsection };
                    if (!ebios.WriteMem(chip, menuAdr >> 8, 2, nextsec)) throw new Exception("");

                    //jména a adresy
                    byte[] nextsection = new byte[4];

                    // The file name without its last four characters must parse as a number, as
                    // 12.chp gives 12; otherwise Convert throws and the catch reports an error.
                    ushort jmeno_noveho_chipu = Convert.ToUInt16(chipinfo.Name.Remove(chipinfo.Name.Length - 4, 4));
                    nextsection[Konstanty.FLASH_JMENO] = (byte)(jmeno_noveho_chipu >> 8);
                    nextsection[Konstanty.FLASH_JMENO + 1] = (byte)jmeno_noveho_chipu;
                    // The previous block's index goes into the header as the backward link.
                    nextsection[Konstanty.FLASH_PREDCHAZEJICI] = (byte)(menuOldAdr >> 8);
                    nextsection[Konstanty.FLASH_PREDCHAZEJICI + 1] = (byte)menuOldAdr;

                    if (!ebios.WriteMem(chip, menuAdr, 4, nextsection)) throw new Exception("");

                    //obsah itself
                    // An odd last byte is padded with 0xff to a whole word, so it is kept.
                    if ((bytesread & 1) == 1) section[bytesread++] = 0xff;
                    nextsection = new byte[bytesread + 2];
                    // The length word counts 16-bit words, not bytes: 496 bytes give 248, and 7
                    // bytes, padded to 8, give 4.
                    nextsection[0] = (byte)((bytesread >> 1) >> 8);
                    nextsection[1] = (byte)(bytesread >> 1);

                    //prehodim usporadani bytu v cteni
                    for (int i = 0; i < bytesread; i += 2)
                    {
                        pom = section[i];
                        section[i] = section[i + 1];
                        section[i + 1] = pom;
                    }

                    Array.Copy(section, 0, nextsection, 2, bytesread);
                    
                    // The header went to menuAdr and the forward link to menuAdr + 2; the length
                    // word and data start at menuAdr + 5.
                    if (!ebios.WriteMem(chip, (ushort)(menuAdr+5), nextsection.Length, nextsection)) throw new Exception("");

                    // The index just written becomes the predecessor for the next block and, after
                    // the increment, the value the loop top writes into this block's forward link.
                    menuOldAdr = index;
                    index++;
                    
                    bytesread = (ushort)br.Read(section, 0, 496);
                    this.AktualniStavPrubezny++;
                }
                // 0xffff in the last block's forward link ends the chain.
                byte[] konecsection = new byte[] { 0xff, 0xff };
                // Only a written block has a link to end; with none, menuAdr names no block.
                if (index > 0 && !ebios.WriteMem(chip, (ushort)(menuAdr + 2), 2, konecsection)) throw new Exception("");
            }
            catch
            {
                // A failed device read or write, or a bad file name, lands here; a full flash disk
                // does not, since that path leaves the loop and returns true.
                MessageBox.Show(nacKonst.CHYBA_PRACE_SOUBOR, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {                
                fstream.Close();
            }
            
            return true;
        }
    }
}
