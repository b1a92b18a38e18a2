/*
 * Checks an Intel hex file and a second hex file named by Project_def.pro_runHexFile, then sends
 * them line by line over serialPort1 to a head unit while writing a series of 3-byte frames to
 * serialPort2. Two state machines share static fields of Project_def. timer1_Tick runs once a
 * second and, by TimerState, handles the check stage, the start, and the error or finish teardown.
 * serialPort1_DataReceived advances DataReceiveState on each reply line and posts label text and
 * the received ID for the timer to display. ErrorTimer resends Project_def.LastLine when a reply
 * is overdue, and init must open both ports before the timer will start a run.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.IO.Ports;


namespace RDSUpdate
{
	/// <summary>
	/// One form holds both ports, both file readers and the UI. Its handlers run on the UI thread
	/// except DataReceived, which SerialPort raises on a worker thread unless the Mono poll timer
	/// calls it.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Counts timer1 ticks. The check stage starts on its own on the tick where this reads 1,
		/// which is the second tick after the timer is enabled.
		/// </summary>
		private int count;
		/// <summary>
		/// Set once the automatic start has happened, so later ticks never start the check stage
		/// again.
		/// </summary>
		private bool started;

		/// <summary>
		/// The COM port selection form made in the constructor. ComPictureBox shows it, and it
		/// reports a chosen port through the static COM.SetCOMPortNameEvent.
		/// </summary>
		private System.Windows.Forms.Form m_InstanceRefCOM;

		public System.Windows.Forms.Form InstanceRefCOM
		{
			set { m_InstanceRefCOM = value; }
			get { return m_InstanceRefCOM; }
		}


		/// <summary>
		/// Reader over the pro_runHexFile file. It is validated, which closes it, then reopened,
		/// and read one line per reply while DataReceiveState is 2.
		/// </summary>
		private StreamReader BootloaderHexFile;
		/// <summary>
		/// Reader over Project_def.hexFileName. After validation it is reopened, getIDFromHexFile
		/// consumes its first line, and the remaining lines are read one per reply while
		/// DataReceiveState is 5.
		/// </summary>
		private StreamReader HexFile;

		/// <summary>
		/// Ten characters of an ID. For the hex file each is a byte decoded from two hex digits;
		/// for the head unit only the two Hardware fields are filled, and only those two are ever
		/// compared.
		/// </summary>
		public struct SoftTypeStruct
		{
			public char Hardware1;
			public char Hardware2;
			public char Type1;
			public char Type2;
			public char Type3;
			public char Issue1;
			public char Issue2;
			public char Issue3;
			public char Revision1;
			public char Revision2;
		}
		/// <summary>
		/// ID reported by the head unit, filled by HexSoftIDextract. Both structs are static, so
		/// every MainForm instance shares them.
		/// </summary>
		static MainForm.SoftTypeStruct SoftStruct;
		/// <summary>
		/// ID decoded from the first line of the main hex file by getIDFromHexFile.
		/// </summary>
		static MainForm.SoftTypeStruct HexFileStruct;

		private System.Windows.Forms.Timer ErrorTimer;
		private System.Windows.Forms.ProgressBar checkHexFileProgressBar;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ProgressBar sendHexFileProgressBar;
		private System.Windows.Forms.Label InformationLabel;
		private System.Windows.Forms.PictureBox UploadPictureBox;
		private System.Windows.Forms.PictureBox ComPictureBox;
		public System.IO.Ports.SerialPort serialPort1;
		public System.IO.Ports.SerialPort serialPort2;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label ComLabel;
		private System.Windows.Forms.Label HFVersionLabel;
		private System.Windows.Forms.Label HUVersionLabel;
		private System.Windows.Forms.Label CheckHexFileLabel;
		private System.Windows.Forms.Label SendHexFileLabel;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label PercentageLabel;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label StartUploadLabel;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label EndUploadLabel;
		private System.Windows.Forms.PictureBox StopPictureBox;
		private System.Windows.Forms.PictureBox ClosePictureBox;
		private System.Windows.Forms.CheckBox SendAgainCheckBox;

		//ImageList used by the control
		private System.Windows.Forms.ImageList currentImageList;

		/// <summary>
		/// Controls must exist before init touches them. Both timers are enabled before init runs,
		/// but timer1 only starts the check stage if init left UploadPictureBox enabled.
		/// </summary>
		public MainForm()
		{
			InitializeComponent();
			
			COM.SetCOMPortNameEvent += new COM.SetCOMPortNameDelegate(this.SetCOMPortNameReceivedEvent);

			COM comForm = new COM();
			comForm.InstanceRef = this;
			this.InstanceRefCOM = comForm;
			this.timer1.Enabled = true;
			this.ErrorTimer.Enabled = true;
			
			// Default port pair. A port picked in the COM form later replaces only the first port;
			// the second stays COM2.
			init("COM1","COM2");
			ComLabel.Text = "COM1";

			// Mono never raises DataReceived: poll the head unit's port instead
			if (Type.GetType("Mono.Runtime") != null)
			{
				// Added to components so it is disposed with the form. Every 10 ms it calls the
				// handler with null event args, which the handler never reads.
				System.Windows.Forms.Timer pollTimer = new System.Windows.Forms.Timer(this.components);
				pollTimer.Interval = 10;
				pollTimer.Tick += delegate
				{
					if (this.serialPort1.IsOpen)
					{
						this.serialPort1_DataReceived(this.serialPort1, null);
					}
				};
				pollTimer.Enabled = true;
			}
		}

		//
		//void interface initialisation
		//
		private void init(String PortName, String PortName2)
		{
			// Opens both ports at 38400 baud, 8 data bits, no parity, one stop bit and no
			// handshake. An exception from either port lands in the one catch, which shows image 3
			// and disables the upload picture; since timer1 checks that flag, no run starts until
			// a later init succeeds. If only the second port fails, the first stays open.
			CheckHexFileLabel.Text = "";
			
			// initialisation serial connection
			try
			{
				this.serialPort1.PortName = PortName;
				this.serialPort1.BaudRate = 38400;
				this.serialPort1.Parity = Parity.None;
				this.serialPort1.DataBits = 8; 	// nb of data bits
				this.serialPort1.StopBits = StopBits.One; 	// nb of stop bits
				this.serialPort1.Handshake = Handshake.None;
				this.serialPort1.Open();

				this.serialPort2.PortName = PortName2;
				this.serialPort2.BaudRate = 38400;
				this.serialPort2.Parity = Parity.None;
				this.serialPort2.DataBits = 8; 	// nb of data bits
				this.serialPort2.StopBits = StopBits.One; 	// nb of stop bits
				this.serialPort2.Handshake = Handshake.None;
				this.serialPort2.Open();

				// Image 2 with Enabled true marks both ports as ready.
				this.UploadPictureBox.Image =  this.currentImageList.Images[2];
				this.UploadPictureBox.Enabled = true;
			}
			catch
			{
				this.UploadPictureBox.Image =  this.currentImageList.Images[3];
				this.UploadPictureBox.Enabled = false;
				CheckHexFileLabel.Text = "Impossible to open the COM Port";
			}
			
		}

		/// <summary>
		/// Manual start. After the user confirms, TimerState 3 makes the next timer1 tick run the
		/// whole check stage.
		/// </summary>
		private void UploadPictureBox_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("Shut down the ProSeries please then press 'Ok'.");
				Project_def.TimerState = 3;
				this.InitializeScreen();
		}

		/// <summary>
		/// Resets progress and status for a new run and disables the controls that could start
		/// another run or close the form. The error, success and stop paths enable them again.
		/// </summary>
		private void InitializeScreen()
		{
			checkHexFileProgressBar.Value = 0;
			sendHexFileProgressBar.Value = 0;
			ComPictureBox.Image = this.currentImageList.Images[1];
			UploadPictureBox.Image = this.currentImageList.Images[3];
			StartUploadLabel.Text = DateTime.Now.ToString("HH:mm:ss");
			EndUploadLabel.Text ="hh/mm/ss";
			
			UploadPictureBox.Enabled = false;
			ComPictureBox.Enabled = false;
			ClosePictureBox.Enabled = false;
			SendAgainCheckBox.Enabled = false;
			
			HFVersionLabel.Text = "";
			HUVersionLabel.Text = "";
			CheckHexFileLabel.Text = "";
			SendHexFileLabel.Text = "";
		}

        /// <summary>
        /// Shows the reason and sets TimerState 4, so the next timer1 tick closes both ports, stops
        /// both timers and closes the form.
        /// </summary>
        private void ErrorCheckHexFileDisplay(string Error)
		{
			CheckHexFileLabel.Text = Error;
			Project_def.TimerState = 4;
		}

		/// <summary>
		/// Runs only when the hex file's ID begins with 'P','S' (digits 50 53 on its first line).
		/// Any other hardware ID returns false with no message, and timer1 then reports a problem
		/// with the hex file. On success BootloaderHexFile is left open at its start for sending.
		/// </summary>
		private bool CheckBootLoaderHexFile()
		{
			bool valid = false;
			
			if (HexFileStruct.Hardware1 == 'P' && HexFileStruct.Hardware2 == 'S')
			{
				Project_def.bootloaderFileName = Project_def.pro_runHexFile;
				Project_def.BootLoaderState = 1;
				try
				{
					BootloaderHexFile = new StreamReader(Project_def.pro_runHexFile);
				}
				catch
				{
					CheckHexFileLabel.Text = "pro_runHexFile is missing.";
					valid = false;
					return valid;
				}

				valid = this.validateIntelHexFile(BootloaderHexFile);
				// validateIntelHexFile closes the reader it is given, so a fresh one is needed to
				// send this file from its first line.
				BootloaderHexFile = new StreamReader(Project_def.pro_runHexFile);
				return valid;
			}
			return valid;
		}

        /// <summary>
		/// validateIntelhexfile()
		/// </summary>
		/// <param name="hexFile"></param>
		/// <returns></returns>
		private bool validateIntelHexFile(StreamReader hexFile)
		{
			// Reads the whole stream and rejects it at the first line that is not ':' plus at
			// least two hex digits, or whose last byte is not the checksum of the bytes before it.
			// The stream is closed on every return, and an empty stream passes.
			String hexString = "";
			Int64 total = 0;

			while (!hexFile.EndOfStream)
			{
				// The bar moves one step per line and wraps to 0 at Maximum, so it shows activity,
				// not how much of the file has been read.
				if (checkHexFileProgressBar.Value < checkHexFileProgressBar.Maximum)
				{
					checkHexFileProgressBar.Value += 1;
				}
				else
				{
					checkHexFileProgressBar.Value = 0;
				}
			
				hexString = hexFile.ReadLine();
				char[] hexChar;
				hexChar = hexString.ToCharArray();
				//first character must be a ":", then hex digits only
				if (!System.Text.RegularExpressions.Regex.IsMatch(hexString, "^:[0-9A-Fa-f]{2,}$"))
				{
					hexFile.Close();
					return false;
				}
			
				// Sums every two-digit byte after the colon and stops before the final pair, which
				// is the checksum.
				for (int index = 1; index < hexString.Length - 2; index += 2)
				{
					//add all value as a byte
					total += System.Int32.Parse("" + hexChar[index] + hexChar[index + 1], System.Globalization.NumberStyles.HexNumber);
				}
				// XOR with 0xff inverts the low byte, and adding 1 then keeping the low byte gives
				// its two's complement; higher bits of a large sum are dropped by the modulo. For
				// ':0300300002337A1E' the bytes sum to 0xE2, 0xE2 ^ 0xff is 0x1D, and adding 1
				// gives 0x1E, which matches the last pair.
				total = total ^ 0xff;
				total++;
				total = total % 0x100;
				//compare to last byte (0x100 checksum)
				if (total.ToString("X02") != System.Int32.Parse("" + hexChar[hexString.Length - 2] + hexChar[hexString.Length - 1], System.Globalization.NumberStyles.HexNumber).ToString("X02"))
				{
					total = 0x00;
					hexFile.Close();
					return false;
				}
				// Reset for each record, so every line is checked against its own sum only.
				total = 0x00;
			}
			hexFile.Close();
			return true;
		}

		/// <summary>
		/// getID()
		/// </summary>
		/// <returns></returns>
		private bool getIDFromHexFile(StreamReader hexFile)
		{
			// Reads only the first line. It must be at least 33 characters long and hold record
			// type '40' in characters 7-8, after the byte count at 1-2 and the address at 3-6. The
			// reader is closed only on failure; on success it stays open just past this line.
			String hexString;		//id string from module

			// Search for the HW and SW version
			hexString = hexFile.ReadLine();
			char[] chars;
			chars = hexString.ToCharArray();
			if (chars.Length < 33)
			{
				hexFile.Close();
				return false;
			}
			//the 7th and 8th character must be the string "40"
			if (chars[7] != '4' || chars[8] != '0')
			{
				hexFile.Close();
				return false;
			}

			//check the content of the hwsw version
			HexFileStruct.Hardware1 = (char)System.Int32.Parse("" + chars[9] + chars[10], System.Globalization.NumberStyles.HexNumber);
			HexFileStruct.Hardware2 = (char)System.Int32.Parse("" + chars[11] + chars[12], System.Globalization.NumberStyles.HexNumber);
			HexFileStruct.Type1 = (char)System.Int32.Parse("" + chars[13] + chars[14], System.Globalization.NumberStyles.HexNumber);
			HexFileStruct.Type2 = (char)System.Int32.Parse("" + chars[15] + chars[16], System.Globalization.NumberStyles.HexNumber);
			HexFileStruct.Type3 = (char)System.Int32.Parse("" + chars[17] + chars[18], System.Globalization.NumberStyles.HexNumber);
			HexFileStruct.Issue1 = (char)System.Int32.Parse("" + chars[21] + chars[22], System.Globalization.NumberStyles.HexNumber);
			HexFileStruct.Issue2 = (char)System.Int32.Parse("" + chars[23] + chars[24], System.Globalization.NumberStyles.HexNumber);
			HexFileStruct.Issue3 = (char)System.Int32.Parse("" + chars[25] + chars[26], System.Globalization.NumberStyles.HexNumber);
			HexFileStruct.Revision1 = (char)System.Int32.Parse("" + chars[29] + chars[30], System.Globalization.NumberStyles.HexNumber);
			HexFileStruct.Revision2 = (char)System.Int32.Parse("" + chars[31] + chars[32], System.Globalization.NumberStyles.HexNumber);

			// show the ID to user
			HFVersionLabel.Text = HexFileStruct.Hardware1.ToString() + HexFileStruct.Hardware2.ToString() + HexFileStruct.Type1.ToString() + HexFileStruct.Type2.ToString() + HexFileStruct.Type3.ToString() + "-" + HexFileStruct.Issue1.ToString() + HexFileStruct.Issue2.ToString() + HexFileStruct.Issue3.ToString() + "rev" + HexFileStruct.Revision1.ToString() + HexFileStruct.Revision2.ToString();

			return true;
		}

		/// <summary>
		/// HexSoftIDextract()
		/// </summary>
		/// <param name="sentence"></param>
		/// <returns></returns>
		private bool HexSoftIDextract(String sentence)
		{
			
			//string which contains the header;
			Project_def.IDvalueFromHU = "";
			// Takes the reply line that contains 'PS'. A line of two characters or fewer fails;
			// otherwise its first two characters become the head unit's hardware ID, and the whole
			// line goes to IDvalueFromHU, which timer1 shows in state 1.
			char[] arraychar;

			// Convert sentence to char array
			arraychar = sentence.ToCharArray();
			
			// Check if the message is correct
			if (arraychar.Length <= 2)
			{
				SendHexFileLabel.Text = "Failed to Extract ID from Head Unit";
				return false;
			}
			
			// Extract HwSw Version
			SoftStruct.Hardware1 = arraychar[0];
			SoftStruct.Hardware2 = arraychar[1];
			
			for (int x = 0; x < arraychar.Length; x++)
			{
				Project_def.IDvalueFromHU += arraychar[x];
			}
			
			return true;
		}

		/// <summary>
		/// IDcompare()
		/// </summary>
		/// <returns></returns>
		private bool IDcompare()
		{
			// Only the two hardware characters are compared, so type, issue and revision may
			// differ. A mismatch stores its message for timer1 to show.
			if ((SoftStruct.Hardware1 != HexFileStruct.Hardware1) || (SoftStruct.Hardware2 != HexFileStruct.Hardware2))
			{
				// error with hardware
				Project_def.LabelSendHexFile = "Failed to Compare ID from Head Unit and PC";
				return false;
			}
			
			// update task is accepted when id is correct
			return true;
		}

		/// <summary>
		/// Nothing is read from the second port; the check stage only writes to it.
		/// </summary>
		private void serialPort2_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
		{
		}

		/// <summary>
		/// Advances the upload one reply line at a time. DataReceiveState goes 0 to 1 on 'KQ'
		/// (sends ID), 1 to 2 on a matching 'PS' ID (sends PD), stays at 2 sending a bootloader
		/// line per 'PD' or '+', then goes to 3 after RU and to 5 on 'RU'. In state 5 it sends a
		/// main hex line per ':' or '+' until '='. Matching is by substring, and the first branch
		/// that matches wins.
		/// </summary>
		private void serialPort1_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
		{
			if (this.serialPort1.BytesToRead != 0)
			{
				// Everything buffered is read at once and split into lines, so one event can step
				// through several states.
				string lines = serialPort1.ReadExisting();
				using (StringReader reader = new StringReader(lines))
				{
					string line;
					
					while ((line = reader.ReadLine()) != null)
					{
						if (line.IndexOf("KQ") != -1 && Project_def.DataReceiveState == 0)
						{
							// ErrorEnable stays false while writing so ErrorTimer cannot resend
							// mid-write. It is set true again once LastLine holds the new request
							// to retry.
							Project_def.ErrorEnable = false;

							Project_def.LabelSendHexFile = "Send ID";
							Project_def.LastLine = "ID\r";
							WriteToSerialPort(Project_def.LastLine);

							Project_def.ErrorEnable = true;
							// check for message received
							Project_def.TimerState = 1;
							Project_def.DataReceiveState = 1;
						}
						else if (line.IndexOf("ID") != -1 && Project_def.DataReceiveState == 1)
						{
							// The echoed ID only updates the label; the state keeps waiting for
							// the 'PS' line.
							Project_def.LabelSendHexFile = "ID received";
						}
						else if (line.IndexOf("PS") != -1 && Project_def.DataReceiveState == 1)
						{
							Project_def.ErrorEnable = false;
							
							bool valid = false;
							
							valid = this.HexSoftIDextract(line);
							valid = this.IDcompare();
							
							if (valid)
							{
								Project_def.LabelSendHexFile = "Send PD";
								Project_def.LastLine = "PD\r";
								WriteToSerialPort(Project_def.LastLine);
								
								Project_def.ErrorEnable = true;
								
								Project_def.DataReceiveState = 2;
							}
							else
							{
								// On a mismatch the state stays at 1 and ID is requested again.
								Project_def.LabelSendHexFile = "ID wrong, send it back again.";
								Project_def.LastLine = "ID\r";
								WriteToSerialPort(Project_def.LastLine);
								
								Project_def.ErrorEnable = true;
							}
						}
						else if ((line.IndexOf("PD") != -1 || line.IndexOf("+") != -1) && Project_def.DataReceiveState == 2)
						{
							Project_def.ErrorEnable = false;
							
							// Bootloader lines go one per acknowledgement. An empty line is not
							// sent and leaves ErrorEnable false, so nothing is retried for it.
							if (this.BootloaderHexFile.EndOfStream == false)
							{
								Project_def.LastLine = this.BootloaderHexFile.ReadLine();
								if (Project_def.LastLine != "")
								{
									Project_def.LabelSendHexFile = "Send " + Project_def.bootloaderFileName;	
									WriteToSerialPort(Project_def.LastLine + "\r\n");
									
									Project_def.ErrorEnable = true;
								}
							}
							else
							{
								// last line
								Project_def.LabelSendHexFile = "Send RU";
								// Once the bootloader file runs out, RU is sent and state 3 waits
								// for its echo.
								Project_def.LastLine = "RU\r";
								WriteToSerialPort(Project_def.LastLine);
								
								Project_def.ErrorEnable = true;
								
								Project_def.DataReceiveState = 3;
							}
						}
						else if (line.IndexOf("RU") != -1 && Project_def.DataReceiveState == 3)
						{
							Project_def.LabelSendHexFile = "RU received";
							// State 5 is also where the 'Send Hex File Again' path begins,
							// skipping the ID check and the bootloader.
							Project_def.DataReceiveState = 5;
						}
						else if (line.IndexOf("?") != -1 && Project_def.DataReceiveState == 2)
						{
							// A '?' repeats LastLine as it is, without advancing the reader.
							Project_def.ErrorEnable = false;
							
							// if checksum error
							Project_def.LabelSendHexFile = "Send " + Project_def.bootloaderFileName + " line again";
							
							// send last line again
							WriteToSerialPort(Project_def.LastLine + "\r\n");
							
							Project_def.ErrorEnable = true;
						}
						else if (line.IndexOf("-") != -1 && Project_def.DataReceiveState == 5)
						{
							// '-' is tested before ':' and '+'. In state 5 a line containing it
							// ends the run through the error path, even if it also holds those
							// characters.
							Project_def.LabelSendHexFile = "FAILED bootloader";
							Project_def.TimerState = 4;
						}
						else if ((line.IndexOf(":") != -1 || line.IndexOf("+") != -1) && Project_def.DataReceiveState == 5)
						{
							Project_def.ErrorEnable = false;
							
							// When the main file runs out nothing is sent, and the unit's '='
							// reply finishes the run.
							if (HexFile.EndOfStream == false)
							{
								Project_def.LastLine = HexFile.ReadLine();
								if(Project_def.LastLine != "")
								{
									Project_def.LabelSendHexFile = "Send " + Project_def.hexFileName;
									WriteToSerialPort(Project_def.LastLine + "\r\n");
									
									Project_def.ErrorEnable = true;
								}
							}
						}
						else if (line.IndexOf("?") != -1 && Project_def.DataReceiveState == 5)
						{
							Project_def.ErrorEnable = false;
							
							// if checksum error
							Project_def.LabelSendHexFile = "Send " + Project_def.hexFileName + " line again";
								
							// send last line again
							WriteToSerialPort(Project_def.LastLine + "\r\n");

							Project_def.ErrorEnable = true;
						}
						else if(line.IndexOf("=") != -1 && Project_def.DataReceiveState == 5)
						{
							// flash OK
							Project_def.LabelSendHexFile = "Send X";
							// X goes through WriteLine, so the port's NewLine follows it.
							// TimerState 2 makes the next timer1 tick run the success path.
							Project_def.LastLine = "X";
							WriteToSerialPort(Project_def.LastLine);
							Project_def.LabelSendHexFile = "Hex File Sent";
							Project_def.TimerState = 2;
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs once a second on the UI thread and acts by TimerState: 3 checks the files and
		/// writes the frames to the second port, 0 sends KQ, 1 shows progress, 4 and 2 tear down.
		/// Any other value, such as -1 after teardown, does nothing. Exceptions are shown in a
		/// message box and end the tick.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			//Do some stuff at initialization
			try
			{
				// count is 1 only on the second tick, so the automatic start comes about two
				// seconds after timer1 starts, and only if init opened the ports.
				if(count == 1 && (started == false) && this.UploadPictureBox.Enabled)
				{
					started = true;
					Project_def.TimerState = 3;
					this.InitializeScreen();
				}

				count++;
			
				switch (Project_def.TimerState)
				{
					// Batch normal processing
					case 3:
					    bool valid = false;
						
						// read hex file
						try
						{
							// A missing or unreadable file is shown as the full exception, and
							// then the error path closes the form.
							HexFile = new StreamReader(Project_def.hexFileName);
						}
						catch(Exception ex)
						{
							MessageBox.Show(ex.ToString());							
							ErrorCheckHexFileDisplay("An hex file is missing.");
							return;
						}
						
						CheckHexFileLabel.Text = "Hex file located.";
						PercentageLabel.Text = checkHexFileProgressBar.Value.ToString() + " %";
						
						valid = validateIntelHexFile(HexFile);
						if (valid == false)
						{
							// hex checksum incorrect
							ErrorCheckHexFileDisplay("Checksum function failed in hex file.");
							return;
						}
						
						
						// ok checksum
						CheckHexFileLabel.Text = "Checksum Verification OK.";
						
						// reset position
						HexFile = new StreamReader(Project_def.hexFileName);
						// Reads a fresh reader because validation closed the last one. HexFile
						// stays open afterwards for the upload.
						valid = getIDFromHexFile(HexFile);
						
						if (valid == false)
						{
							// could not read id
							ErrorCheckHexFileDisplay("Get ID function failed in hex file.");
							return;
						}			
						
						CheckHexFileLabel.Text = "ID Verification OK.";
						
						// The second file is checked only after the main file's ID is decoded,
						// because the check depends on HexFileStruct.
						valid = CheckBootLoaderHexFile();
						if (valid == true)
						{
							CheckHexFileLabel.Text = "Hex File Checked.";
							// On success the check bar is filled to Maximum within this one tick.
							while (checkHexFileProgressBar.Value < checkHexFileProgressBar.Maximum)
							{
								checkHexFileProgressBar.Value += 1;
								PercentageLabel.Text = checkHexFileProgressBar.Value.ToString() + " %";
							}
							
							// When 'Send Hex File Again' is checked, the run skips KQ, ID and the
							// bootloader and waits in state 5 for the unit to ask for main hex
							// lines.
							if (this.SendAgainCheckBox.Checked == true)
							{
								Project_def.TimerState = 1;
								Project_def.DataReceiveState = 5;
							}
							else
							{
								// Otherwise timer1 sends KQ on every tick from the next one on.
								Project_def.TimerState = 0;
								Project_def.DataReceiveState = 0;
							}
							
							System.Threading.Thread.Sleep(5);
							
							//Send empty key reset
							byte[] keyResetBytes = new byte[5];
							// Each step writes only the first three of the five buffer bytes to
							// the second port and then waits one second. The eleven writes hold
							// the UI thread about eleven seconds, with no tick or click handled
							// meanwhile.
							keyResetBytes[0] = 0x3A; keyResetBytes[1] = 0x04; keyResetBytes[2] = 0xFC;
							this.serialPort2.Write(keyResetBytes,0,3);
							System.Threading.Thread.Sleep(1000);
							
							keyResetBytes[0] = 0x3A; keyResetBytes[1] = 0x05; keyResetBytes[2] = 0XFB;
							this.serialPort2.Write(keyResetBytes,0,3);
							System.Threading.Thread.Sleep(1000);
							
							keyResetBytes[0] = 0x3A; keyResetBytes[1] = 0x0A; keyResetBytes[2] = 0XF6;
							this.serialPort2.Write(keyResetBytes,0,3);
							System.Threading.Thread.Sleep(1000);
							
							keyResetBytes[0] = 0x3A; keyResetBytes[1] = 0x0B; keyResetBytes[2] = 0XF5;
							this.serialPort2.Write(keyResetBytes,0,3);
							System.Threading.Thread.Sleep(1000);
							
							keyResetBytes[0] = 0x3A; keyResetBytes[1] = 0x0C; keyResetBytes[2] = 0XF4;
							this.serialPort2.Write(keyResetBytes,0,3);
							System.Threading.Thread.Sleep(1000);

							keyResetBytes[0] = 0x3A; keyResetBytes[1] = 0x0D; keyResetBytes[2] = 0XF3;
							this.serialPort2.Write(keyResetBytes,0,3);
							System.Threading.Thread.Sleep(1000);

							keyResetBytes[0] = 0x3A; keyResetBytes[1] = 0x16; keyResetBytes[2] = 0XEA;
							this.serialPort2.Write(keyResetBytes,0,3);
							System.Threading.Thread.Sleep(1000);

							keyResetBytes[0] = 0x3A; keyResetBytes[1] = 0x13; keyResetBytes[2] = 0XED;
							this.serialPort2.Write(keyResetBytes,0,3);
							System.Threading.Thread.Sleep(1000);

							keyResetBytes[0] = 0x3A; keyResetBytes[1] = 0x0E; keyResetBytes[2] = 0XF2;
							this.serialPort2.Write(keyResetBytes,0,3);
							System.Threading.Thread.Sleep(1000);

							keyResetBytes[0] = 0x3A; keyResetBytes[1] = 0x08; keyResetBytes[2] = 0XF8;
							this.serialPort2.Write(keyResetBytes,0,3);
							System.Threading.Thread.Sleep(1000);

							keyResetBytes[0] = 0x3A; keyResetBytes[1] = 0x16; keyResetBytes[2] = 0XEA;
							this.serialPort2.Write(keyResetBytes,0,3);
							System.Threading.Thread.Sleep(1000);
						}
						else
						{
							// on failure, switch to the error state and display the message
							this.ErrorCheckHexFileDisplay("Problem with hex file.");
							return;
						}
						break;
						
					// KQ goes out every tick until a reply with 'KQ' sets TimerState to 1.
					// ErrorTimer also counts in this state.
					case 0:
						// send code "KQ"
						SendHexFileLabel.Text = "Send KQ";

						Project_def.LastLine = "KQ\r";
						WriteToSerialPort(Project_def.LastLine);
						break;

					case 1:
						// wait for response; then proceed
						if (sendHexFileProgressBar.Value < sendHexFileProgressBar.Maximum)
						{
							sendHexFileProgressBar.Value += 1;
						}
						else
						{
							sendHexFileProgressBar.Value = 0;
						}

						PercentageLabel.Text = sendHexFileProgressBar.Value.ToString() + " %";

						// Fields written by the receive handler reach the labels here, once a
						// second.
						HUVersionLabel.Text = Project_def.IDvalueFromHU;
						SendHexFileLabel.Text = Project_def.LabelSendHexFile;
						break;

					case 4:
						//
						// ERROR
						//
						Project_def.TimerState = -1;
						Project_def.DataReceiveState = 0;

						// Unsent output is dropped before the port is closed.
						serialPort1.DiscardOutBuffer();

						while (sendHexFileProgressBar.Value < sendHexFileProgressBar.Maximum)
						{
							sendHexFileProgressBar.Value += 1;
						}

						PercentageLabel.Text = "0 %";

						Project_def.ErrorEnable = false;

						UploadPictureBox.Enabled = true ;
						ComPictureBox.Enabled = true ;
						StopPictureBox.Enabled = true ;
						ClosePictureBox.Enabled = true ;
						SendAgainCheckBox.Enabled = true;
						
						ComPictureBox.Image = this.currentImageList.Images[0];
						UploadPictureBox.Image = this.currentImageList.Images[2];

						serialPort1.Close();
						serialPort2.Close();
						timer1.Enabled = false;
						ErrorTimer.Enabled = false;
						Close();
						break;

					case 2:
						//
						// PROGRAM COMPLETES: STOP
						//
						Project_def.TimerState = -1 ;
						Project_def.DataReceiveState = 0 ;
						Project_def.ErrorEnable = false ;
						
						serialPort1.DiscardOutBuffer();
						//
						// programming succeeded
						//
						while (sendHexFileProgressBar.Value < sendHexFileProgressBar.Maximum)
						{
							sendHexFileProgressBar.Value += 1;
						}
								
						//hhmmss
						EndUploadLabel.Text = DateTime.Now.ToString("HH:mm:ss");
						
						SendHexFileLabel.Text = Project_def.LabelSendHexFile;
						
						UploadPictureBox.Enabled = true ;
						ComPictureBox.Enabled = true ;
						StopPictureBox.Enabled = true ;
						ClosePictureBox.Enabled = true ;
						SendAgainCheckBox.Enabled = true;
						
						ComPictureBox.Image = this.currentImageList.Images[0];
						UploadPictureBox.Image = this.currentImageList.Images[2];
						
						serialPort1.Close();
						serialPort2.Close();
						timer1.Enabled = false;
						ErrorTimer.Enabled = false;
						Close();
						break;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		/// <summary>
		/// Every write to the unit goes through here. WriteLine adds the port's NewLine after the
		/// message, and a 5 ms pause comes before and after each write. A failed write is only
		/// shown in a message box, and the caller continues.
		/// </summary>
		private void WriteToSerialPort(String Message)
		{
			try
			{
				System.Threading.Thread.Sleep(5);
				serialPort1.WriteLine(Message);
				System.Threading.Thread.Sleep(5);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		/// <summary>
		/// Counts only in TimerState 0 or 1. After ten counted ticks with ErrorEnable set, LastLine
		/// is sent again and counting restarts, so an unanswered request repeats about every ten
		/// seconds. While ErrorEnable is false the count is cleared on each tick.
		/// </summary>
		private void ErrorTimer_Tick(object sender, System.EventArgs e)
		{
			if (Project_def.TimerState == 0 || Project_def.TimerState == 1)
			{
				Project_def.ErrorCounter ++;

				if ((Project_def.ErrorCounter >= 10)  && Project_def.ErrorEnable)
				{
					WriteToSerialPort(Project_def.LastLine);
					Project_def.ErrorCounter = 0;
				}

				if (!Project_def.ErrorEnable)
				{
					Project_def.ErrorCounter = 0;
				}
			}
		}

		/// <summary>
		/// Shows the single COM form made in the constructor.
		/// </summary>
		private void ComPictureBox_Click(object sender, System.EventArgs e)
		{
			try
			{
				InstanceRefCOM.Show();
			}
			catch (Exception exp)
			{
				MessageBox.Show(exp.ToString());
			}
		}

		/// <summary>
		/// Called through COM.SetCOMPortNameEvent. Both ports are closed first because
		/// SerialPort.Open throws on a port that is already open, and the second port is always
		/// reopened as COM2.
		/// </summary>
		private void SetCOMPortNameReceivedEvent(string PortName)
		{

			try
			{
				this.serialPort1.Close();
				this.serialPort2.Close();
			
				this.init(PortName,"COM2");
				ComLabel.Text = PortName;
			}
			catch (Exception exp)
			{
				MessageBox.Show(exp.ToString());
			}
		}

		/// <summary>
		/// Aborts a run. TimerState -1 and DataReceiveState 0 stop both state machines, and then
		/// both ports, both timers and the form are closed.
		/// </summary>
		private void StopPictureBox_Click(object sender, System.EventArgs e)
		{
			Project_def.TimerState = -1 ;
			Project_def.DataReceiveState = 0 ;
			Project_def.ErrorEnable = false ;

			serialPort1.DiscardOutBuffer();
			
			//hhmmss
			EndUploadLabel.Text = DateTime.Now.ToString("HH:mm:ss");

			ComPictureBox.Image = this.currentImageList.Images[0];
			UploadPictureBox.Image = this.currentImageList.Images[2];

			checkHexFileProgressBar.Value = 0;
			sendHexFileProgressBar.Value = 0;
			CheckHexFileLabel.Text = "";
			SendHexFileLabel.Text = "";
			PercentageLabel.Text = "0 %";

			UploadPictureBox.Enabled = true;
			ComPictureBox.Enabled = true;
			StopPictureBox.Enabled = true;
			ClosePictureBox.Enabled = true;
			SendAgainCheckBox.Enabled = true;

			serialPort1.Close();
			serialPort2.Close();
			
			timer1.Enabled = false;
			ErrorTimer.Enabled = false;
			this.Close();
		}

		/// <summary>
		/// Closes the ports, timers and form without resetting the state fields in Project_def.
		/// </summary>
		private void ClosePictureBox_Click(object sender, System.EventArgs e)
		{
			serialPort1.Close();
			serialPort2.Close();
			
			timer1.Enabled = false;
			ErrorTimer.Enabled = false;
			this.Close();
		}
		
		/// <summary>
		/// components holds serialPort1 and, under Mono, the poll timer, so both are disposed here.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Layout setup. serialPort2 is created under the name 'PortME', which init replaces before
		/// opening, and all four picture boxes start hidden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
			this.serialPort2 = new System.IO.Ports.SerialPort("PortME");
			this.ErrorTimer = new System.Windows.Forms.Timer();
			this.checkHexFileProgressBar = new System.Windows.Forms.ProgressBar();
			this.label2 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.sendHexFileProgressBar = new System.Windows.Forms.ProgressBar();
			this.InformationLabel = new System.Windows.Forms.Label();
			this.UploadPictureBox = new System.Windows.Forms.PictureBox();
			this.ComPictureBox = new System.Windows.Forms.PictureBox();
			this.label10 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.ComLabel = new System.Windows.Forms.Label();
			this.HFVersionLabel = new System.Windows.Forms.Label();
			this.HUVersionLabel = new System.Windows.Forms.Label();
			this.CheckHexFileLabel = new System.Windows.Forms.Label();
			this.SendHexFileLabel = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.PercentageLabel = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer();
			this.label7 = new System.Windows.Forms.Label();
			this.StartUploadLabel = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.EndUploadLabel = new System.Windows.Forms.Label();
			this.StopPictureBox = new System.Windows.Forms.PictureBox();
			this.ClosePictureBox = new System.Windows.Forms.PictureBox();
			this.SendAgainCheckBox = new System.Windows.Forms.CheckBox();
			this.currentImageList = new System.Windows.Forms.ImageList();
			this.SuspendLayout();
			// 
			// serialPort1
			// 
			this.serialPort1.BaudRate = 38400;
			this.serialPort1.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this.serialPort1_DataReceived);
			// 
			// serialPort2
			// 
			this.serialPort2.BaudRate = 38400;
			this.serialPort2.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this.serialPort2_DataReceived);
			// 
			// ErrorTimer
			// 
			this.ErrorTimer.Interval = 1000;
			this.ErrorTimer.Tick += new System.EventHandler(this.ErrorTimer_Tick);
			// 
			// checkHexFileProgressBar
			// 
			this.checkHexFileProgressBar.Location = new System.Drawing.Point(3, 209);
			this.checkHexFileProgressBar.Name = "checkHexFileProgressBar";
			this.checkHexFileProgressBar.Size = new System.Drawing.Size(281, 35);
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.label2.Location = new System.Drawing.Point(3, 178);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(171, 28);
			this.label2.Text = "Check hex file";
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.label6.Location = new System.Drawing.Point(3, 290);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(171, 28);
			this.label6.Text = "Send hex file";
			// 
			// sendHexFileProgressBar
			// 
			this.sendHexFileProgressBar.Location = new System.Drawing.Point(3, 321);
			this.sendHexFileProgressBar.Name = "sendHexFileProgressBar";
			this.sendHexFileProgressBar.Size = new System.Drawing.Size(281, 35);
			// 
			// InformationLabel
			// 
			this.InformationLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
			this.InformationLabel.Location = new System.Drawing.Point(302, 140);
			this.InformationLabel.Name = "InformationLabel";
			this.InformationLabel.Size = new System.Drawing.Size(171, 28);
			this.InformationLabel.Text = "Information:";
			// 
			// UploadPictureBox
			// 
			this.UploadPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("UploadPictureBox.Image")));
			this.UploadPictureBox.Location = new System.Drawing.Point(23, 23);
			this.UploadPictureBox.Name = "UploadPictureBox";
			this.UploadPictureBox.Size = new System.Drawing.Size(200, 40);
			this.UploadPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.UploadPictureBox.Visible = false;
			this.UploadPictureBox.Click += new System.EventHandler(this.UploadPictureBox_Click);
			// 
			// ComPictureBox
			// 
			this.ComPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("ComPictureBox.Image")));
			this.ComPictureBox.Location = new System.Drawing.Point(421, 23);
			this.ComPictureBox.Name = "ComPictureBox";
			this.ComPictureBox.Size = new System.Drawing.Size(200, 40);
			this.ComPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.ComPictureBox.Visible = false;
			this.ComPictureBox.Click += new System.EventHandler(this.ComPictureBox_Click);
			// 
			// label10
			// 
			this.label10.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.label10.Location = new System.Drawing.Point(302, 178);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(62, 28);
			this.label10.Text = "COM:";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.label1.Location = new System.Drawing.Point(302, 217);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(150, 28);
			this.label1.Text = "Hex File Version:";
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.label4.Location = new System.Drawing.Point(302, 261);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(184, 28);
			this.label4.Text = "Head Unit Version:";
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
			this.label3.Location = new System.Drawing.Point(3, 140);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(171, 28);
			this.label3.Text = "Progress:";
			// 
			// ComLabel
			// 
			this.ComLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.ComLabel.Location = new System.Drawing.Point(469, 178);
			this.ComLabel.Name = "ComLabel";
			this.ComLabel.Size = new System.Drawing.Size(176, 28);
			this.ComLabel.Text = "COM1";
			// 
			// HFVersionLabel
			// 
			this.HFVersionLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.HFVersionLabel.Location = new System.Drawing.Point(469, 217);
			this.HFVersionLabel.Name = "HFVersionLabel";
			this.HFVersionLabel.Size = new System.Drawing.Size(176, 28);
			// 
			// HUVersionLabel
			// 
			this.HUVersionLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.HUVersionLabel.Location = new System.Drawing.Point(469, 261);
			this.HUVersionLabel.Name = "HUVersionLabel";
			this.HUVersionLabel.Size = new System.Drawing.Size(176, 28);
			// 
			// CheckHexFileLabel
			// 
			this.CheckHexFileLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Italic);
			this.CheckHexFileLabel.Location = new System.Drawing.Point(3, 247);
			this.CheckHexFileLabel.Name = "CheckHexFileLabel";
			this.CheckHexFileLabel.Size = new System.Drawing.Size(281, 28);
			// 
			// SendHexFileLabel
			// 
			this.SendHexFileLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Italic);
			this.SendHexFileLabel.Location = new System.Drawing.Point(3, 359);
			this.SendHexFileLabel.Name = "SendHexFileLabel";
			this.SendHexFileLabel.Size = new System.Drawing.Size(281, 28);
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.label5.Location = new System.Drawing.Point(302, 306);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(150, 28);
			this.label5.Text = "% Completed:";
			// 
			// PercentageLabel
			// 
			this.PercentageLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.PercentageLabel.Location = new System.Drawing.Point(469, 306);
			this.PercentageLabel.Name = "PercentageLabel";
			this.PercentageLabel.Size = new System.Drawing.Size(176, 28);
			this.PercentageLabel.Text = "0 %";
			// 
			// timer1
			// 
			this.timer1.Interval = 1000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.label7.Location = new System.Drawing.Point(302, 346);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(150, 28);
			this.label7.Text = "Start Upload:";
			// 
			// StartUploadLabel
			// 
			this.StartUploadLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.StartUploadLabel.Location = new System.Drawing.Point(469, 346);
			this.StartUploadLabel.Name = "StartUploadLabel";
			this.StartUploadLabel.Size = new System.Drawing.Size(176, 28);
			this.StartUploadLabel.Text = "hh/mm/ss";
			// 
			// label9
			// 
			this.label9.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.label9.Location = new System.Drawing.Point(302, 385);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(150, 28);
			this.label9.Text = "End Upload:";
			// 
			// EndUploadLabel
			// 
			this.EndUploadLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.EndUploadLabel.Location = new System.Drawing.Point(469, 385);
			this.EndUploadLabel.Name = "EndUploadLabel";
			this.EndUploadLabel.Size = new System.Drawing.Size(176, 28);
			this.EndUploadLabel.Text = "hh/mm/ss";
			// 
			// StopPictureBox
			// 
			this.StopPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("StopPictureBox.Image")));
			this.StopPictureBox.Location = new System.Drawing.Point(23, 427);
			this.StopPictureBox.Name = "StopPictureBox";
			this.StopPictureBox.Size = new System.Drawing.Size(200, 40);
			this.StopPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.StopPictureBox.Visible = false;
			this.StopPictureBox.Click += new System.EventHandler(this.StopPictureBox_Click);
			// 
			// ClosePictureBox
			// 
			this.ClosePictureBox.Image = ((System.Drawing.Image)(resources.GetObject("ClosePictureBox.Image")));
			this.ClosePictureBox.Location = new System.Drawing.Point(421, 427);
			this.ClosePictureBox.Name = "ClosePictureBox";
			this.ClosePictureBox.Size = new System.Drawing.Size(200, 40);
			this.ClosePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.ClosePictureBox.Visible = false;
			this.ClosePictureBox.Click += new System.EventHandler(this.ClosePictureBox_Click);
			// 
			// SendAgainCheckBox
			// 
			this.SendAgainCheckBox.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.SendAgainCheckBox.Location = new System.Drawing.Point(23, 88);
			this.SendAgainCheckBox.Name = "SendAgainCheckBox";
			this.SendAgainCheckBox.Size = new System.Drawing.Size(200, 20);
			this.SendAgainCheckBox.TabIndex = 49;
			this.SendAgainCheckBox.Text = "Send Hex File Again";
			// 
			// currentImageList
			// 
			this.currentImageList.ImageSize = new System.Drawing.Size(200, 40);
			this.currentImageList.Images.Clear();
			this.currentImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.currentImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			this.currentImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
			this.currentImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(650, 492);
			this.ControlBox = false;
			this.Controls.Add(this.SendAgainCheckBox);
			this.Controls.Add(this.ClosePictureBox);
			this.Controls.Add(this.StopPictureBox);
			this.Controls.Add(this.EndUploadLabel);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.StartUploadLabel);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.PercentageLabel);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.SendHexFileLabel);
			this.Controls.Add(this.CheckHexFileLabel);
			this.Controls.Add(this.HUVersionLabel);
			this.Controls.Add(this.HFVersionLabel);
			this.Controls.Add(this.ComLabel);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.ComPictureBox);
			this.Controls.Add(this.UploadPictureBox);
			this.Controls.Add(this.InformationLabel);
			this.Controls.Add(this.sendHexFileProgressBar);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.checkHexFileProgressBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "MainForm";
			this.Text = "RDS Update";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
