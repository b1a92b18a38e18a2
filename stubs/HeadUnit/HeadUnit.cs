// Head unit stand-in: not the device, a plain replacement for the ProSeries head unit
// on COM1 and its key pad on COM2, as RDS Update talks to them. It makes two
// pseudo-terminals, links them as COM1 and COM2 in a folder (Mono opens a port name
// as a path), answers the upload protocol and records what it received.
// Run: mono HeadUnit.exe FOLDER [HEAD_UNIT_PORT]
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Stubs
{
	public class HeadUnit
	{
		// the unit's ID line: its first two characters are the hardware
		public string ID = "PS123-045rev01";
		// left in its bootloader: no KQ/ID/PD; the key reset makes it ask for the firmware
		public bool InBootloader = false;
		// a bootloader that does not start: answers '-' after RU
		public bool BootloaderFails = false;
		// answers '?' once to this line (0: the first) of the bootloader and of the firmware
		public int GarbledLine = -1;
		public System.IO.TextWriter Log = null;

		// what it received: commands (KQ, ID, PD, RU, X), kept hex lines, key codes
		public readonly List<string> Commands = new List<string>();
		public readonly List<string> BootloaderLines = new List<string>();
		public readonly List<string> FirmwareLines = new List<string>();
		public readonly List<byte> Keys = new List<byte>();

		private const string EndOfFile = ":00000001FF";
		private enum Mode { Running, Download, Waiting, Flash }
		private Mode mode;
		private int unitMaster, unitSlave, keyPadMaster, keyPadSlave;
		private string unitLink, keyPadLink;
		private StringBuilder unitInput = new StringBuilder();
		private List<byte> keyPadInput = new List<byte>();
		private List<List<string>> garbled = new List<List<string>>();
		private Thread thread;
		private volatile bool running;

		public static void Main(string[] args)
		{
			HeadUnit unit = new HeadUnit();
			unit.Log = Console.Out;
			unit.Start(args[0], args.Length > 1 ? args[1] : "COM1");
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start(string folder, string unitPortName = "COM1")
		{
			this.mode = this.InBootloader ? Mode.Waiting : Mode.Running;
			this.unitLink = Path.Combine(folder, unitPortName);
			this.keyPadLink = Path.Combine(folder, "COM2");
			OpenPseudoTerminal(this.unitLink, out this.unitMaster, out this.unitSlave);
			OpenPseudoTerminal(this.keyPadLink, out this.keyPadMaster, out this.keyPadSlave);
			this.running = true;
			this.thread = new Thread(this.Serve);
			this.thread.IsBackground = true;
			this.thread.Start();
		}

		public void Stop()
		{
			this.running = false;
			this.thread.Join();
			foreach (int fd in new int[] { this.unitMaster, this.unitSlave, this.keyPadMaster, this.keyPadSlave })
			{
				close(fd);
			}
			File.Delete(this.unitLink);
			File.Delete(this.keyPadLink);
		}

		private void Serve()
		{
			PollFd[] fds = new PollFd[2];
			fds[0].fd = this.unitMaster;
			fds[1].fd = this.keyPadMaster;
			byte[] buffer = new byte[4096];
			while (this.running)
			{
				fds[0].events = fds[1].events = 1; // POLLIN
				if (poll(fds, 2, 100) <= 0)
				{
					continue;
				}
				if ((fds[0].revents & 1) != 0)
				{
					int count = (int)read(this.unitMaster, buffer, (IntPtr)buffer.Length);
					this.unitInput.Append(Encoding.ASCII.GetString(buffer, 0, Math.Max(count, 0)));
					this.UnitLines();
				}
				if ((fds[1].revents & 1) != 0)
				{
					int count = (int)read(this.keyPadMaster, buffer, (IntPtr)buffer.Length);
					for (int index = 0; index < count; index++)
					{
						this.keyPadInput.Add(buffer[index]);
					}
					this.KeyFrames();
				}
			}
		}

		// COM1: lines end in "\n" (RDS Update's WriteLine), most of them in "\r\n" before it
		private void UnitLines()
		{
			string text = this.unitInput.ToString();
			int end;
			while ((end = text.IndexOf('\n')) != -1)
			{
				string line = text.Substring(0, end).Trim('\r');
				text = text.Substring(end + 1);
				if (line != "")
				{
					this.WriteLog("COM1 > " + line);
					this.Answer(line);
				}
			}
			this.unitInput = new StringBuilder(text);
		}

		private void Answer(string line)
		{
			if (!line.StartsWith(":"))
			{
				this.Commands.Add(line);
			}
			if (this.mode == Mode.Running && line == "KQ")
			{
				this.Send("KQ");
			}
			else if (this.mode == Mode.Running && line == "ID")
			{
				this.Send("ID", this.ID);
			}
			else if (this.mode == Mode.Running && line == "PD")
			{
				this.mode = Mode.Download;
				this.Send("PD");
			}
			else if (this.mode == Mode.Download && line.StartsWith(":"))
			{
				this.Send(this.Keep(this.BootloaderLines, line) ? "+" : "?");
			}
			else if (this.mode == Mode.Download && line == "RU")
			{
				bool started = !this.BootloaderFails && this.BootloaderLines.Count > 0 && this.BootloaderLines[this.BootloaderLines.Count - 1] == EndOfFile;
				this.mode = started ? Mode.Flash : Mode.Running;
				this.Send("RU", started ? "+" : "-");
			}
			else if (this.mode == Mode.Flash && line.StartsWith(":"))
			{
				this.Send(!this.Keep(this.FirmwareLines, line) ? "?" : line == EndOfFile ? "=" : "+");
			}
			else if (this.mode == Mode.Flash && line == "X")
			{
				// restarts with the new firmware
				this.mode = Mode.Running;
			}
		}

		// keeps a line whose Intel hex checksum is right and that is not garbled
		private bool Keep(List<string> lines, string line)
		{
			int total = 0;
			try
			{
				for (int index = 1; index < line.Length; index += 2)
				{
					total += Convert.ToInt32(line.Substring(index, 2), 16);
				}
			}
			catch (Exception)
			{
				return false;
			}
			if (line.Length % 2 == 0 || (total & 0xFF) != 0)
			{
				return false;
			}
			if (lines.Count == this.GarbledLine && !this.garbled.Contains(lines))
			{
				this.garbled.Add(lines);
				return false;
			}
			lines.Add(line);
			return true;
		}

		// COM2: key frames 0x3A, code, check with code + check = 0x100
		private void KeyFrames()
		{
			while (this.keyPadInput.Count >= 3)
			{
				if (this.keyPadInput[0] != 0x3A)
				{
					this.WriteLog("COM2 > stray byte " + this.keyPadInput[0].ToString("X2"));
					this.keyPadInput.RemoveAt(0);
					continue;
				}
				byte code = this.keyPadInput[1];
				byte check = this.keyPadInput[2];
				this.keyPadInput.RemoveRange(0, 3);
				this.Keys.Add(code);
				this.WriteLog("COM2 > key " + code.ToString("X2") + ((code + check) == 0x100 ? "" : ", wrong check " + check.ToString("X2")));
				if (this.mode == Mode.Waiting)
				{
					// key reset: the bootloader asks for the firmware
					this.mode = Mode.Flash;
					this.Send("+");
				}
			}
		}

		private void Send(params string[] lines)
		{
			foreach (string line in lines)
			{
				this.WriteLog("COM1 < " + line);
			}
			byte[] bytes = Encoding.ASCII.GetBytes(string.Join("\r\n", lines) + "\r\n");
			write(this.unitMaster, bytes, (IntPtr)bytes.Length);
		}

		private void WriteLog(string text)
		{
			if (this.Log != null)
			{
				this.Log.WriteLine(text);
				this.Log.Flush();
			}
		}

		private static void OpenPseudoTerminal(string link, out int master, out int slave)
		{
			master = posix_openpt(0x102); // O_RDWR | O_NOCTTY
			if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
			{
				throw new IOException("no pseudo-terminal for " + link);
			}
			string slaveName = Marshal.PtrToStringAnsi(ptsname(master));
			// kept open so that the master stays readable while RDS Update reopens its port
			slave = open(slaveName, 0x102);
			File.Delete(link);
			if (symlink(slaveName, link) != 0)
			{
				throw new IOException("cannot link " + link + " to " + slaveName);
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct PollFd
		{
			public int fd;
			public short events;
			public short revents;
		}

		[DllImport("libc")] private static extern int posix_openpt(int flags);
		[DllImport("libc")] private static extern int grantpt(int fd);
		[DllImport("libc")] private static extern int unlockpt(int fd);
		[DllImport("libc")] private static extern IntPtr ptsname(int fd);
		[DllImport("libc")] private static extern int open(string path, int flags);
		[DllImport("libc")] private static extern int close(int fd);
		[DllImport("libc")] private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
		[DllImport("libc")] private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
		[DllImport("libc")] private static extern int poll([In, Out] PollFd[] fds, uint nfds, int timeout);
		[DllImport("libc")] private static extern int symlink(string target, string link);
	}
}
