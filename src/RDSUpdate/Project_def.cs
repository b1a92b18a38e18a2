using System;

namespace RDSUpdate
{
	/// <summary>
	/// State shared by MainForm's timers and its serial handler.
	/// </summary>
	public class Project_def
	{
		// -1: idle; 0, 1, 2, 3 and 4 each start work in timer1_Tick
		public static int TimerState = -1;
		public static int DataReceiveState = 0;
		public static int BootLoaderState = 0;
		public static int ErrorCounter = 0;
		public static bool ErrorEnable = false;

		public static String LastLine = "";
		public static String LabelSendHexFile = "";
		public static String IDvalueFromHU = "";
		public static String bootloaderFileName = "";

		// firmware hex file and bootloader file, in the working folder
		public static String hexFileName = "RDSUpdate.hex";
		public static String pro_runHexFile = "pro_runHexFile.hex";
	}
}
