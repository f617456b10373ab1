using System;

namespace EPservis
{   // pomocna trida pro pomoc vykresleni teplot na digitalnich PotJednotkach a B-Led
    /// <summary>
    /// Pairs one unit's index with its bargraph and label objects; the objects are stored and
    /// returned unchanged, so callers must cast them to the control types they passed in.
    /// </summary>
    public class PomocDigitPotJednotka
    {
        private byte index;             // Index PJ. Dolni bajt casti 0xMMNN 
        private object bargraf;         // Ukazatel na bargraf.
        private object label;           // Pomocny label
        /// <summary>
        /// Starts false and is only changed from outside; callers set it when the shown value
        /// changes and clear it after redrawing.
        /// </summary>
        private bool zmena;             // Jestli je zmena.

        // Konstruktor.
        public PomocDigitPotJednotka(byte aindex, object abargraf, object alabel)
        {
            index = aindex;
            bargraf = abargraf;
            label = alabel;
            zmena = false;
        }

        // Pristup k Indexu.
        public byte Index
        {
            get { return index; }
        }

        // Pristup k Labelu.
        public object Label
        {
            get { return label; }
        }

        // Pristup k Bargrafu.
        public object Bargraf
        {
            get { return bargraf; }
        }

        // Pristup k zmene.
        public bool Zmena
        {
            get { return zmena; }
            set { zmena = value; }
        }
    }

}
