/*
 * Frames a byte array for sending: a leading SYN, the data with each DLE doubled and each END
 * replaced by DLE DNE, a DLE ETX trailer, two table-driven checksum bytes (high then low) and a
 * closing END.
 */
using System;

namespace EPservis
{
	/// <summary>
	/// Summary description for KomunikaceKoris.
	/// </summary>
	internal class KomunikaceKoris
	{
		private const Byte SYN=0x16;
		private const Byte ACK=0x30;
		private const Byte NAK=0x54;
		private const Byte DLE=0x10;
		private const Byte ETX=0x03;
		private const Byte END=0x0D;
		private const Byte DNE=0x0E;

		private ushort[] fcsTab;
		private ushort fcs=0;

		public KomunikaceKoris()
		{
			fcsTab=Linka.InitCRCtable();
		}
		public Byte[] SestavPaket(Byte[] data)
		{
			ushort fcs=0;
			ushort vel=1;
			// At worst every data byte becomes two, plus six framing bytes, so this buffer is
			// large enough; the result is trimmed to data.Length+5+vel. Example: data {DLE} raises
			// vel to 2 and yields an 8-byte packet.
			Byte[] paket=new Byte[data.Length*2+10];
			paket[0]=SYN;

			for(int i=0;i<data.Length;i++)
			{
				if(data[i]!=END)
				{
					paket[i+vel]=data[i];
					// The checksum runs over the bytes as written, so a doubled DLE and the DLE
					// DNE pair are both folded in.
					fcs=(ushort)(fcsTab[((fcs>>8)^data[i]) & 0xff]^((fcs<<8) & 0xff00));
					if(data[i]==DLE)
					{
						vel++;
						paket[i+vel]=data[i];
						fcs=(ushort)(fcsTab[((fcs>>8)^data[i]) & 0xff]^((fcs<<8) & 0xff00));
					}
				}
				else
				{ // data[i]==END
					paket[i+vel]=DLE;
					vel++;
					paket[i+vel]=DNE;
					fcs=(ushort)(fcsTab[((fcs>>8)^DLE) & 0xff]^((fcs<<8) & 0xff00));
					fcs=(ushort)(fcsTab[((fcs>>8)^DNE) & 0xff]^((fcs<<8) & 0xff00));
				}
			}
			paket[data.Length+vel]=DLE;
			paket[data.Length+vel+1]=ETX;

			// Flipping a checksum byte that equals END, together with the data escaping, keeps END
			// out of every position but the last.
			if((Byte)(fcs>>8)==END) 
			{
				paket[data.Length+vel+2]=(Byte)((fcs>>8)^(0xff));
			}
			else
				paket[data.Length+vel+2]=(Byte)(fcs>>8);

			if((Byte)fcs==END)
			{
				paket[data.Length+vel+3]=(Byte)(fcs^(0xff));
			}
			else
				paket[data.Length+vel+3]=(Byte)fcs;

			paket[data.Length+vel+4]=END;

			Byte[] rPaket=new Byte[data.Length+5+vel];
			Array.Copy(paket,rPaket,rPaket.Length);
			return rPaket;
		}
	}
}
