using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RDSUpdate;
using Stubs;
using Xunit;

namespace RDSUpdate.Tests
{
	/// <summary>
	/// MainForm's branches on a bad file, a bad line or a wrong unit, run as the upload tests are.
	/// </summary>
	public class FaultTests
	{
		private static readonly string[] Firmware = UploadTests.Firmware;
		private static readonly string[] Bootloader = UploadTests.Bootloader;

		public static IEnumerable<object[]> BadHexFiles()
		{
			string[] wrongChecksum = (string[])Firmware.Clone();
			// Overwrites the last byte of the first data record, its checksum, with 00.
			wrongChecksum[1] = wrongChecksum[1].Substring(0, wrongChecksum[1].Length - 2) + "00";
			yield return new object[] { wrongChecksum, Bootloader, "Checksum function failed in hex file." };
			// Without the type 40 record the file starts with a data record, so there is no ID to
			// read.
			yield return new object[] { Firmware.Skip(1).ToArray(), Bootloader, "Get ID function failed in hex file." };
			// An ID record holding only six characters in place of the full twelve.
			yield return new object[] { new[] { UploadTests.Record(0x40, "PS123-") }.Concat(Firmware.Skip(1)).ToArray(), Bootloader, "Get ID function failed in hex file." };
			string[] otherHardware = (string[])Firmware.Clone();
			// Its first two characters, the hardware, are XS where the unit's are PS.
			otherHardware[0] = UploadTests.Record(0x40, "XS123-045r01");
			yield return new object[] { otherHardware, Bootloader, "Problem with hex file." };
			// With a null bootloader Run writes no bootloader file at all.
			yield return new object[] { Firmware, null, "Problem with hex file." };
			// An empty line after the second record.
			yield return new object[] { Firmware.Take(2).Concat(new[] { "" }).Concat(Firmware.Skip(2)).ToArray(), Bootloader, "Checksum function failed in hex file." };
			string[] notHex = (string[])Bootloader.Clone();
			// Every '4' becomes 'G', not a hex digit; the first bootloader record has some, such
			// as the 74 of 't'.
			notHex[0] = notHex[0].Replace('4', 'G');
			yield return new object[] { Firmware, notHex, "Problem with hex file." };
		}

		[Theory]
		[MemberData(nameof(BadHexFiles))]
		public void BadHexFileIsShownAndNothingSent(string[] firmware, string[] bootloader, string message)
		{
			HeadUnit unit = new HeadUnit();
			IDictionary<string, string> shown = UploadTests.Run(unit, firmware, bootloader, null);

			Assert.Equal(message, shown["CheckHexFileLabel"]);
			// No command and no key reached either port, so the form stopped before talking to the
			// unit.
			Assert.Empty(unit.Commands);
			Assert.Empty(unit.Keys);
		}

		[Fact]
		public void GarbledLineIsSentAgain()
		{
			HeadUnit unit = new HeadUnit();
			unit.GarbledLine = 1;
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			UploadTests.Run(unit, Firmware, Bootloader, null);

			// sent again at once: ErrorTimer's resend would come ten seconds later (a clean run takes some 15 s)
			Assert.InRange(watch.Elapsed.TotalSeconds, 0, 20);
			Assert.Equal(Bootloader, unit.BootloaderLines);
			// The kept firmware holds each line once and lacks the ID record, as in a clean
			// upload.
			Assert.Equal(Firmware.Skip(1), unit.FirmwareLines);
			Assert.Equal("X", unit.Commands.Last());
		}

		[Fact]
		public void FailedBootloaderStopsBeforeTheFirmware()
		{
			HeadUnit unit = new HeadUnit();
			unit.BootloaderFails = true;
			UploadTests.Run(unit, Firmware, Bootloader, null);

			Assert.Equal("FAILED bootloader", Project_def.LabelSendHexFile);
			// The sequence ends at RU: no firmware line and no X follow the '-' answer.
			Assert.Equal(new[] { "KQ", "ID", "PD", "RU" }, unit.Commands);
			Assert.Empty(unit.FirmwareLines);
		}

		[Fact]
		public void UnitOfOtherHardwareIsAskedItsIDAgain()
		{
			HeadUnit unit = new HeadUnit();
			// Its first two characters are XP, while the hex file's ID record starts with PS.
			unit.ID = "XPS123-045rev01";
			bool askedAgain = false;
			UploadTests.Run(unit, Firmware, Bootloader, delegate(MainForm form)
			{
				// once the form shows it and has asked again, press Stop
				System.Windows.Forms.Timer watch = new System.Windows.Forms.Timer();
				watch.Interval = 100;
				watch.Tick += delegate
				{
					if (form.IsDisposed)
					{
						watch.Dispose();
						return;
					}
					// two IDs, looked up without enumerating the list that the stand-in fills
					askedAgain = unit.Commands.LastIndexOf("ID") > unit.Commands.IndexOf("ID") && form.Controls["SendHexFileLabel"].Text == "ID wrong, send it back again.";
					if (askedAgain)
					{
						watch.Dispose();
						// OnClick is protected, so reflection raises the click on the Stop picture
						// box.
						typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form.Controls["StopPictureBox"], new object[] { EventArgs.Empty });
					}
				};
				watch.Enabled = true;
			});

			Assert.True(askedAgain);
			// PD was never sent, so no download began.
			Assert.DoesNotContain("PD", unit.Commands);
		}

		[Fact]
		public void UnopenedCOMPortStopsBeforeTheUpload()
		{
			HeadUnit unit = new HeadUnit();
			string shown = null;
			UploadTests.Run(unit, Firmware, Bootloader, delegate(MainForm form)
			{
				// the unit is on COM3 and COM1 can't be opened: once the upload would have started, press Close
				System.Windows.Forms.Timer watch = new System.Windows.Forms.Timer();
				watch.Interval = 3500;
				watch.Tick += delegate
				{
					watch.Dispose();
					shown = form.Controls["CheckHexFileLabel"].Text;
					typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form.Controls["ClosePictureBox"], new object[] { EventArgs.Empty });
				};
				watch.Enabled = true;
			}, "COM3");

			Assert.Equal("Impossible to open the COM Port", shown);
			Assert.Empty(unit.Keys);
			Assert.Empty(unit.Commands);
		}

		[Fact]
		public void ChosenCOMPortIsOpenedAndUsed()
		{
			HeadUnit unit = new HeadUnit();
			string openedFirst = null;
			IDictionary<string, string> shown = UploadTests.Run(unit, Firmware, Bootloader, delegate(MainForm form)
			{
				openedFirst = form.Controls["CheckHexFileLabel"].Text;
				// The form's COM port dialog, shown and filled in as a user would.
				COM choose = (COM)form.InstanceRefCOM;
				choose.Show();
				choose.Controls["PortComboBox"].Text = "COM3";
				((Button)choose.Controls["OKButton"]).PerformClick();
			}, "COM3");

			// Before the port was chosen, the form had shown that COM1 could not be opened.
			Assert.Equal("Impossible to open the COM Port", openedFirst);
			Assert.Equal("COM3", shown["ComLabel"]);
			Assert.Equal(new[] { "KQ", "ID", "PD", "RU", "X" }, unit.Commands);
			Assert.Equal(Firmware.Skip(1), unit.FirmwareLines);
		}
	}
}
