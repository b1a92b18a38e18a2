using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RDSUpdate;
using Stubs;
using Xunit;

// one MainForm at a time: the working folder and Project_def are the process's
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RDSUpdate.Tests
{
	/// <summary>
	/// Runs the real MainForm, as the program does, against the head unit stand-in,
	/// in a fresh working folder, until the form closes itself.
	/// </summary>
	public class UploadTests
	{
		/// <summary>
		/// The key codes that a full upload sends on COM2.
		/// </summary>
		private static readonly byte[] KeyReset = { 0x04, 0x05, 0x0A, 0x0B, 0x0C, 0x0D, 0x16, 0x13, 0x0E, 0x08, 0x16 };
		/// <summary>
		/// Record(0x01, "") gives exactly this line.
		/// </summary>
		private const string EndOfFile = ":00000001FF";

		// first line: the ID record (type 40) of a PS123-045rev01
		internal static readonly string[] Firmware =
		{
			Record(0x40, "PS123-045r01"), Record(0x00, "firmware line 1"), Record(0x00, "firmware line 2"), Record(0x00, "firmware line 3"), EndOfFile
		};
		internal static readonly string[] Bootloader = { Record(0x00, "bootloader 1"), Record(0x00, "bootloader 2"), EndOfFile };

		[Fact]
		public void UploadFlashesBootloaderThenFirmware()
		{
			HeadUnit unit = new HeadUnit();
			IDictionary<string, string> shown = Run(unit, Firmware, Bootloader, null);

			Assert.Equal(new[] { "KQ", "ID", "PD", "RU", "X" }, unit.Commands);
			Assert.Equal(Bootloader, unit.BootloaderLines);
			Assert.Equal(Firmware.Skip(1), unit.FirmwareLines);
			// The key reset is sent only after the firmware, in a full upload.
			Assert.Equal(KeyReset, unit.Keys);
			Assert.Equal("PS123-045rev01", shown["HFVersionLabel"]);
			Assert.Equal("Hex File Sent", shown["SendHexFileLabel"]);
		}

		[Fact]
		public void SendAgainFlashesOnlyTheFirmware()
		{
			HeadUnit unit = new HeadUnit();
			unit.InBootloader = true;
			IDictionary<string, string> shown = Run(unit, Firmware, Bootloader, delegate(MainForm started)
			{
				((CheckBox)started.Controls["SendAgainCheckBox"]).Checked = true;
			});

			// A unit left in its bootloader gets no KQ, ID, PD or RU.
			Assert.Equal(new[] { "X" }, unit.Commands);
			Assert.Empty(unit.BootloaderLines);
			Assert.Equal(Firmware.Skip(1), unit.FirmwareLines);
			Assert.Equal("Hex File Sent", shown["SendHexFileLabel"]);
		}

		// returns what the form's controls showed when it closed
		internal static IDictionary<string, string> Run(HeadUnit unit, string[] firmware, string[] bootloader, Action<MainForm> before, string unitPortName = "COM1")
		{
			// A new folder per run, so files from one test never reach another.
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			File.WriteAllLines(Path.Combine(folder, Project_def.hexFileName), firmware);
			if (bootloader != null)
			{
				File.WriteAllLines(Path.Combine(folder, Project_def.pro_runHexFile), bootloader);
			}
			// The hex files are written under Project_def's relative names, which resolve against
			// this folder.
			Environment.CurrentDirectory = folder;
			// Started before MainForm, so the port links exist when the form opens them.
			unit.Start(folder, unitPortName);
			try
			{
				// as a fresh process starts
				Project_def.TimerState = -1;
				Project_def.DataReceiveState = 0;
				Project_def.ErrorCounter = 0;
				Project_def.ErrorEnable = false;

				MainForm form = new MainForm();
				Dictionary<string, string> shown = new Dictionary<string, string>();
				// Read on FormClosing, while the controls still hold their text.
				form.FormClosing += delegate
				{
					foreach (Control control in form.Controls)
					{
						shown[control.Name] = control.Text;
					}
				};
				if (before != null)
				{
					before(form);
				}
				Application.Run(form);
				return shown;
			}
			finally
			{
				unit.Stop();
			}
		}

		// an Intel hex record at address 0 with its checksum
		internal static string Record(int type, string data)
		{
			// Holds the byte count, two zero address bytes, the type, then the data as ASCII
			// bytes.
			byte[] bytes = new byte[] { (byte)data.Length, 0, 0, (byte)type }.Concat(data.Select(c => (byte)c)).ToArray();
			// The checksum is the two's complement of the byte sum, so all bytes together sum to 0
			// mod 256. For example, type 01 with no data has a sum of 1 and a checksum of FF,
			// which gives ":00000001FF".
			return ":" + string.Concat(bytes.Select(b => b.ToString("X2"))) + ((-bytes.Sum(b => b)) & 0xFF).ToString("X2");
		}
	}
}
