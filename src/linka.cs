namespace EPservis
{
	using System;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using System.Timers;

	/// <summary>
	/// Serial link to the unit over Win32 calls. Frame: SYN, DLE, command, stuffed data, DLE ETX,
	/// CRC-16 high then low. Reads block the caller while polling but keep UI messages flowing.
	/// </summary>
	public class Linka
	{
		//******************** globalni konstanty a promenne ********************
		private const byte	SYN = 22;	// komunikacni znaky
		private const byte	ACK = 48;
		private const byte	NAK = 84;
		private const byte	DLE = 16;
		private const byte	ETX = 3;

		private const int	MAX_SIZE = 1100;
		private const int	POCET_POKUSU_PRI_KOMUNIKACI = 5;

		public	const byte	PACK = 0xA5,NACK = 0x5A,NOTA = 0x55;
		private const UInt16 dbuf = 8292;

		//------------------------------------------------------------------
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public struct COMMTIMEOUTS
		{
			public UInt32 ReadIntervalTimeout;
			public UInt32 ReadTotalTimeoutMultiplier;
			public UInt32 ReadTotalTimeoutConstant;
			public UInt32 WriteTotalTimeoutMultiplier;
			public UInt32 WriteTotalTimeoutConstant;
		}

		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public struct DCB
		{
			public Int32 DCBlength;			// lenght of structure
			public Int32 BaudRate;			// currrent baud

			//for windows CE and win98 with SP1
			public Int32	Bity;

			public Int16	wReserved;		// not currently used
			public Int16	XonLim;			// transmit XON threshold
			public Int16	XoffLim;		// transmit XOFF threshold
			public Byte		ByteSize;		// number of bits/byte, 4-8
			public Byte		Parity;			// 0-4=no,odd,even,mark,space
			public Byte		StopBits;		//0,1,2 = 1, 1.5, 2
			public Char		XonChar;		// Tx and Rx XON character
			public Char		XoffChar;		// Tx and Rx XOFF character
			public Char		ErrorChar;		// error replacement character
			public Char		EofChar;		// end of input character
			public Char		EvtChar;		// received event character
			public Int16	wReserved1;		// fill for now.
		}
		
		public enum ELines
		{
			SetRts=3,
			ClearRts=4,
			SetDtr=5,
			ClearDtr=6,
			ResetDev=7,
			SetBreak=8,
			ClearBreak=9,
			
		}

		[Flags]
		public enum EModemStatusBits
		{
			ClearToSendOn   = 0x10, 
			DataSetReadyOn  = 0x20, 
			RingIndicatorOn = 0x40,
			CarrierDetect   = 0x80
		}
			
		//=============================================================

		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public struct OVERLAPPED
		{
			public int Internal;
			public int InternalHigh;
			public int Offset;
			public int OffsetHigh;
			
			// Could be an event or a file object
			public int hEvent;
		}
		
		//=============================================================
		
		[DllImport("kernel32.dll")]
		private static extern 
			int SetCommState(int hCommDev, ref DCB lpDCB);

		[DllImport("kernel32.dll")]
		private static extern 
			int GetCommState(int hCommDev, ref DCB lpDCB);

		//=============================================================

		public struct newDCB 
		{                            // dcb
			public int DCBlength;      /* sizeof(DCB)                     */
			public int BaudRate;       /* current baud rate               */
			public int fBinary;        /* binary mode, no EOF check       */
			public int fParity;        /* enable parity checking          */
			public int fOutxCtsFlow;   /* CTS output flow control         */
			public int fOutxDsrFlow;   /* DSR output flow control         */
			public int fDtrControl;    /* DTR flow control type           */
			public int fDsrSensitivity;/* DSR sensitivity                 */
			public int fTXContinueOnXoff;/* XOFF continues Tx               */
			public int fOutX;          /* XON/XOFF out flow control       */
			public int fInX;           /* XON/XOFF in flow control        */
			public int fErrorChar;     /* enable error replacement        */
			public int fNull;          /* enable null stripping           */
			public int fRtsControl;    /* RTS flow control                */
			public int fAbortOnError;  /* abort reads/writes on error     */
			public int fDummy;         /* reserved (17 bits)              */
			public short wReserved;     /* not currently used              */
			public short XonLim;        /* transmit XON threshold          */
			public short XoffLim;       /* transmit XOFF threshold         */
			public byte ByteSize;       /* number of bits/byte, 4-8        */
			public byte Parity;         /* 0-4=no,odd,even,mark,space      */
			public byte StopBits;       /* 0,1,2 = 1, 1.5, 2               */
			public char XonChar;        /* Tx and Rx XON character         */
			public char XoffChar;       /* Tx and Rx XOFF character        */
			public char ErrorChar;      /* error replacement character     */
			public char EofChar;        /* end of input character          */
			public char EvtChar;        /* received event character        */
			public short wReserved1;    /* reserved; do not use            */
		}

		//================================================

		[DllImport("kernel32.dll")]
		private static extern 
			int SetCommState(int hCommDev, ref newDCB lpDCB);

		[DllImport("kernel32.dll")]
		private static extern 
			int GetCommState(int hCommDev, ref newDCB lpDCB);

		//=============================================================
		
		[DllImport("kernel32.dll")]
		private static extern 
			int ReadFile(int hFile, byte[] Buffer, int nNumberOfBytesToRead, ref int lpNumberOfBytesRead, ref OVERLAPPED lpOverlapped);
		//=============================================================

		[DllImport("kernel32.dll")]
		private static extern 
			int WriteFile(int hFile, byte[] Buffer, int nNumberOfBytesToWrite, ref int lpNumberOfBytesWritten, ref OVERLAPPED lpOverlapped);
		//=============================================================

		[DllImport("kernel32.dll")]
		private static extern UInt32 CreateFile(	//- for ComPort -
			[MarshalAs(UnmanagedType.LPStr)] string lpFileName,
			UInt32 dwDesiredAccess,
			UInt32 dwShareMode,
			UInt32 lpSecurityAttributes,
			UInt32 dwCreationDisposition,
			UInt32 dwFlagsAndAttributes,
			UInt32 hTemplateFile);
		//=============================================================

		[DllImport("kernel32.dll")]
		private static extern 
			int CloseHandle(int hObject);
		
		//=============================================================

		[DllImport("kernel32.dll")]
		private static extern 
			bool EscapeCommFunction(	int hFile, uint ifunc);
		//=============================================================

		[DllImport("kernel32.dll")]
		private static extern 
			bool SetCommTimeouts(	int hFile, ref COMMTIMEOUTS lpCommTimeouts	);
		//=============================================================

		[DllImport("kernel32.dll")]
		private static extern 
			bool GetCommModemStatus(	int hFile, ref Int32 lpModemStatus);
		//=============================================================
		[DllImport("kernel32.dll", CharSet=CharSet.Auto)]
		private static extern 
			uint BuildCommDCB(		[MarshalAs(UnmanagedType.LPStr)] string	lpDef, ref DCB lpDCB);

		//=============================================================
		[DllImport("kernel32.dll")]
		private static extern 
			int GetLastError();
		//=============================================================
        public event System.EventHandler TimeOutOccur;
		public Linka(ParametryEpis parametryJednotkyEpis)
		{
			parametryEpis = parametryJednotkyEpis;
			
			buffo = new byte[dbuf];
			buffi = new byte[dbuf];
			fcsTab = InitCRCtable();
			
			timerTimeoutu = new System.Timers.Timer(5000);	//5000 ms is defaul number 
			timerTimeoutu.Elapsed += new ElapsedEventHandler(ObsluhaTimeru);
			// AutoReset off means each arming fires at most once. Each WritePacket and PripojEPIS
			// replaces the 5000 ms interval.
			timerTimeoutu.AutoReset = false;
			timerTimeoutu.Enabled = false;
		}

		//=============================================================
		public bool PrenosDat(int delka, int timeout, bool testPripojeniJednotky, bool cekaniNaOdpoved)
		{
			// Each attempt resends buffo and restarts the timer. A failed write returns at once
			// without retry. Without cekaniNaOdpoved, one successful write counts as success and
			// stops the timer, since no reply will stop it.
			int i = 0;
			while (i < POCET_POKUSU_PRI_KOMUNIKACI)
			{
				if (!WritePacket(buffo,delka,timeout))return false;			//port neexistuje
				if (!cekaniNaOdpoved){timerTimeoutu.Enabled = false; break;}
				if (!ReadPacket())i++;
				else break;
			}

			// i reaches the limit only when every write succeeded but no valid ACK packet came
			// back.
			if(i == POCET_POKUSU_PRI_KOMUNIKACI)
			{
				return false;
			}
			return true;
		}
		//=============================================================
		public bool OpenCom(string	portIn)
		{
			if (!Open(portIn))return false;
			if (!KonfigurujCom(57600))return false;
		
			return true;
		}
		//=============================================================
		private bool Open(string portIn)
		{
			port = portIn;
			// Any earlier handle is released first, which also ends a pending ReadCom. Its result
			// is ignored, since CreateFile overwrites the handle.
			Close(ref handleSerialPort ,port );

			// CreateFile returns a uint. INVALID_HANDLE_VALUE (0xFFFFFFFF) casts to -1, which is
			// also the value the class treats as closed, so a failed open leaves the port closed.
			handleSerialPort = 	(int)CreateFile (port,
				(uint)(0x40000000 | 0x80000000),	//  read/write
				0,									//  not shared
				0,
				3,									//  open existing
				0,
				0
				);
				
			if (handleSerialPort < 1)					//Unable to Open port.
			{
				return false;
			}		
			return true;
		}		

		public bool ReadCom(out byte nacteno)
		{
			int success = -1;
			bCycle = true;
			
			const int NEOBSAZENO = 1;

			int		numberOfBytesToRead = NEOBSAZENO;
			int		numberOfBytesRead = 0;
			nacteno = 0;
			
			if(handleSerialPort == -1)return false;
			
			// Spins until one byte arrives, Close clears bCycle, or the timer sets timeoutEPIS.
			// bCycle is set again on each call, so only a Close made during the wait stops it.
			// timeoutEPIS stays set after it fires, so later reads fail at once until WritePacket
			// or PripojEPIS clears it.
			while (bCycle && !timeoutEPIS)
			{
				byte[] readBuffer = new byte [numberOfBytesToRead];
				OVERLAPPED overlapped = new OVERLAPPED();

				success = ReadFile(	handleSerialPort, 
					readBuffer, 
					numberOfBytesToRead, 
					ref numberOfBytesRead, 
					ref overlapped);
				
				// Keeps the form pumping messages during the poll. This is also what lets a Close
				// from the UI reach bCycle.
				Application.DoEvents();
				// ReadFile returns 0 on failure. A successful call that read nothing just loops.
				if(success < NEOBSAZENO)return false;
				
				if (numberOfBytesRead == NEOBSAZENO)
				{
					nacteno = readBuffer[0];		
					
					return true;
				}
			}
			return false;
		}
				
		//.............................................................
		private bool ReadChar(out byte znak)
		{
			if (ReadCom(out znak))
			{
				// Table-driven CRC-16, high bit first, start 0 (reset per packet), no final XOR.
				// From fcs 0, byte 0x01 gives fcsTab[1] = 0x8005.
				fcs = (ushort)(fcsTab[(fcs>>8 ^ znak) & 0xff] ^ ((fcs << 8)& 0xff00));
				return true;
			}
			return false;
		}
		
		private ushort fcs = 0;
         
		//=============================================================
		private bool ReadPacket()
		{
			byte 	b = 0,t0 = 0,cmd = 0;
			bool	error = false;
			int		index = 0;

			fcs = 0;

			if (!ReadCom(out b))return false;			//Syn byte ?
			if (b != SYN)return false;
			// The byte after SYN is not checked, but it enters the CRC. The sender puts DLE there.
			if (!ReadChar(out b)) return false;
			if (!ReadChar(out cmd))return false;
				
			do
			{
				if (!ReadChar(out b)) return false;

				// A doubled DLE stands for one data DLE. Any other byte after a DLE ends the data.
				// That byte is not checked against ETX, but it has already gone into the CRC.
				if (b == DLE)
				{
					if (!ReadChar(out b))return false;

					if (b == DLE)						//Stuffed byte to received in buffer
					{
						// Past dbuf bytes the loop also ends and the current byte is dropped. The
						// next two bytes are then compared as the CRC.
						if ((index < dbuf))
						{
							buffi[index] = b;
							index++;
						}
						else error = true;				//overflow
					}
					else error = true;					// Error code DLE
				}
				else
				{
					if ((index < dbuf))
					{
						buffi[index] = b;
						index++;
					}
					else error = true;					//overflow
				}

			}while(!error);
			
			// The CRC comes high byte first and is read with ReadCom, so it is not folded into
			// fcs. Everything from the byte after SYN through the closing DLE and ETX is.
			if (!ReadCom(out b))return false;						//read first byte of CRC
			if (!ReadCom(out t0))return false;						//read second byte of CRC
			if(!(fcs == t0 + (b<<8)))return false; //wrong CRC
			// cmd is checked only after the CRC, so a corrupt packet and a non-ACK reply both
			// return false and cost a retry. The timer keeps running in both cases.
			if(!(cmd == ACK))return false;		//negativni odpoved z EPIS
			timerTimeoutu.Enabled = false;
			return true;
		}
		//=============================================================

		//-------------------------------------------------
		public bool WriteCom(byte znak)
		{
			byte[] theBuffer = new byte [1];		
			theBuffer[0] =  znak;

			int numberOfBytesWritten = 0;
			
			OVERLAPPED overlapped = new OVERLAPPED();
			int success;
			int modemStatus = 0;
			// Every byte needs CTS raised. If the unit holds CTS low, the write fails at once
			// instead of waiting.
			if(!GetCommModemStatus(handleSerialPort, ref modemStatus))return false;
			if((modemStatus & (int)(EModemStatusBits.ClearToSendOn)) != (int)(EModemStatusBits.ClearToSendOn))return false;
			
			success = 
				WriteFile(	handleSerialPort, 
				theBuffer, 
				1, 
				ref numberOfBytesWritten, 
				ref overlapped);		//overlapped nastaveno na strukturu a ne jeji referenci
				
				if (success == 0)return false;
				
				return true;
		}
		//.............................................................

		private bool WriteChar(byte znak)
		{
			if (WriteCom(znak))
			{
				// Same CRC step as ReadChar. fcs is one field shared by sending and receiving, so
				// a packet must be fully written or read before the other starts.
				fcs = (ushort)(fcsTab[(fcs>>8 ^ znak) & 0xff] ^ ((fcs << 8)& 0xff00));
				return true;
			}
			return false;
		}
		
		//.............................................................
		public bool WritePacket(byte[] theBuffer, int delka,  int timeout)		//timeout v ms!
		{
			fcs = 0;

			// timeout is in milliseconds and must be positive, as Timer.Interval rejects zero or
			// less. The timer spans the write and the reply read after it. A good ReadPacket stops
			// it, and PrenosDat stops it when no reply is awaited.
			timerTimeoutu.Interval = timeout;
			timerTimeoutu.Enabled = true;
			timeoutEPIS = false;

			// SYN goes out through WriteCom, so it stays outside the CRC, as on the receiving
			// side.
			if (!WriteCom(SYN))return false;
			if (!WriteChar(DLE))return false;
			if (!WriteChar(0  /*CMD*/))return false;

			int  i=0;
			byte b;

			// delka must not exceed theBuffer.Length. Every data DLE is doubled and both copies
			// enter the CRC. Payload {0x10, 0x41} goes out as 22, 16, 0, 16, 16, 0x41, 16, 3, CRC
			// high, CRC low.
			while (i < delka)
			{
				if ((b = theBuffer[i])==DLE)
				{
					if (!WriteChar(DLE))return false;
				}
				if (!WriteChar(b))return false;
				i++;
			}
			if (!WriteChar(DLE))return false;
			if (!WriteChar(ETX))return false;
			// CRC high byte first, written raw so it is not folded into fcs.
			if (!WriteCom((byte)(fcs >> 8)))return false;
			if (!WriteCom((byte)(fcs )))return false;
			
			return true;
		}
		//=============================================================
        public void ObsluhaTimeru (Object sender, System.Timers.ElapsedEventArgs e)
		{
			// Elapsed runs on a thread-pool thread, since no SynchronizingObject is set.
			// TimeOutOccur is raised without a null check, so a handler has to be attached before
			// any timed call.
			timeoutEPIS = true;
			TimeOutOccur(sender, e);
		}
		//=============================================================

		public bool PripojEPIS( double timeout)
		{
			// Raising RTS is the connect request. The unit answers with one bare ACK byte, not a
			// framed packet.
			if (!Rts(true))return false;
			
			byte b1 = 0;	
			// Disabling first makes the countdown start afresh from this call.
			timerTimeoutu.Enabled = false;
			timerTimeoutu.Interval = timeout;
			timerTimeoutu.Enabled = true;
			timeoutEPIS = false;
			if (!ReadCom(out b1))return false;
			if(b1 == ACK)
			{
				timerTimeoutu.Enabled = false;
				return true;
			}
			return false;
		}		
		//=============================================================
		public bool CloseCom()
		{
			return (Close(ref handleSerialPort, port));
		}
		//.............................................................
		private bool Close(ref	int hComm, string strPort)
		{
				// Clearing bCycle ends any ReadCom poll in progress, even when no handle is open.
				bCycle = false;
		
			if (hComm != -1)
			{			
				int result = CloseHandle(hComm);		//close comm
				// If CloseHandle fails, the handle value is kept, so the port still counts as
				// open.
				if (result < 1)
				{
					return false;
				}
				hComm = -1;
				
				return true;
			}
			return true;
		}
		
		//=============================================================
		public bool KonfigurujCom(int rychlost)
		{
			
			if (handleSerialPort == -1)return false;
			
			DCB dcb = new DCB();
			
			// The current state is read first so fields not set below keep the driver's values.
			// The result is not checked.
			GetCommState(handleSerialPort, ref dcb);
		
			dcb.BaudRate = rychlost;	//57600;
			dcb.ByteSize = 8;
			dcb.Parity = 0;		//0-none, 1-odd, 2-even, 3-mark, 4-space
			dcb.StopBits=0;			//0-1, 1-1.5, 2-2
			dcb.XoffLim = 128;
			dcb.XonLim = 128;
			// Win32 DCB bit field, 0x1085 in all: 1 is fBinary, 4 fOutxCtsFlow, 128
			// fTXContinueOnXoff, and 4096 sets fRtsControl to RTS_CONTROL_ENABLE.
			dcb.Bity = 4096 + 128 + 4 + 1;	//wceMode = fBinary		wce&win98SE


			int success = SetCommState(handleSerialPort, ref dcb);			//result of function
			if (success == 0)	//Incorrect port parameters
			{
				return false;
			}
			COMMTIMEOUTS cto = new COMMTIMEOUTS();
			// A MAXDWORD interval with both read totals at zero makes ReadFile return at once with
			// whatever is buffered, even nothing. ReadCom therefore polls, and the timer gives the
			// real timeout. Zero write values turn write timeouts off.
			cto.ReadIntervalTimeout =0xFFFFFFFF;
			cto.ReadTotalTimeoutMultiplier =0;
			cto.ReadTotalTimeoutConstant =0;
			cto.WriteTotalTimeoutMultiplier =0;
			cto.WriteTotalTimeoutConstant =0;
			
			if (!SetCommTimeouts(handleSerialPort,ref cto))return false;
			return true;
		}
		
		//=============================================================
		// CRC-16 lookup table implementation of fcs function
		public static ushort[] InitCRCtable()	
		{
			ushort	i;
			ushort	j = 0;
			ushort	tmp = 0;
			ushort[]table = new ushort[256];

			// Entry i is byte i run through eight steps of polynomial 0x8005, high bit first. For
			// i = 1: 0x0100 reaches 0x8000 after seven shifts, and the eighth gives 0x8005.
			for (i = 0; i < 256; i++)
			{
				tmp = (ushort)(i << 8);		//u16		

				for (j = 8; j > 0; j--)
				{
					if ((tmp & 0x8000) != 0)tmp = (ushort) ((tmp << 1) ^ 0x8005);
					else tmp <<= 1;
				}

				table[i] = tmp;
			}
			return table;
		}
		
		//=============================================================
		public bool Rts(bool stav)	//1-set signal RTS, 0-clear signal RTS !!! Only RTS works for sControlBus
		{
			bool nastav = false;
			try                                                      
			{
				if(stav)
					nastav = EscapeCommFunction(handleSerialPort, (uint)ELines.SetRts);

				else
					nastav = EscapeCommFunction(handleSerialPort,(uint)ELines.ClearRts);
			}
            catch (Exception)
			{
				
				return nastav;
				
			}
			return nastav; 
			 
		}
		//=============================================================		
		public bool ClearCommError()
		{
			return true;
		}
		//=============================================================		
		 
		public bool PurgeComm()
		{
			return true;
		}
		public ushort[] FcsTab
		{
			get
			{
				return fcsTab;
			}
			// A replacement table needs 256 entries, since the CRC step indexes it with a byte
			// value.
			set
			{
				fcsTab = value;
			}
		}			
		//==========================================================================
		#region Variables for communication purpose
		//globalni promenne
		private ushort[]fcsTab;

		/// <summary>
		/// Both buffers hold dbuf bytes. buffi keeps the unstuffed payload of the last reply. Its
		/// length is not kept, and bytes past it remain from earlier packets.
		/// </summary>
		public byte[]			buffo;
		public byte[]			buffi;
		#endregion
		//==========================================================================
		#region Objects for communication purpose
		private ParametryEpis parametryEpis = null;
		private string port = "";
		/// <summary>
		/// -1 means no port is open.
		/// </summary>
		private int		handleSerialPort = -1;			//pointer to RS port
		private bool	bCycle = false;
		private bool timeoutEPIS = false;
		System.Timers.Timer timerTimeoutu = null;
		#endregion
		//==========================================================================
	}
}
