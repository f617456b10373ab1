/*
 * Declares shared types for Modbus register lengths and addresses, flash-disk formatting choices,
 * per-part chip lists and the flash-disk part selector.
 */
using EPIS;

namespace EPservis
{
    public enum DelkaRegistruModbus
    {
        IJN = 31,
        /// <summary>
        /// PP and BSV share the value 8, so converting 8 back to this enum cannot tell them apart.
        /// </summary>
        PP = 8,
        BSV = 8
    }

    public enum AdresyModbus
    {
        IJN = 1,
        PP = 2,
        BSV = 7
    }

    public delegate void MetodaUdalostZmenaRychlosti(object sender, IntEventArgs e);
    public struct FormatovatDiskFlashdisku
    {
        public bool DiskA;
        public bool DiskB;
        public bool DiskC;
        public bool DiskD;
    }

    public struct FlashdiskSloupu
    {
            public System.Collections.ArrayList DiskA;
            public System.Collections.ArrayList DiskB;
            public System.Collections.ArrayList DiskC;
            public System.Collections.ArrayList DiskD;
    }

    /// <summary>
    /// The upload form maps DiskA to chips 1 to 15 and each other part to chips ordinal × 16
    /// through ordinal × 16 + 15.
    /// </summary>
    public enum CastiFlashdisku { DiskA, DiskB, DiskC, DiskD, VsechnyDisky }
}
