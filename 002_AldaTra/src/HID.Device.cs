using System;
using System.IO;
using System.Runtime.InteropServices;

namespace AldaTra
{
	/// <summary>
	/// Opening the device path, writing one output report and the end of each read.
	/// A report is the report ID (0) followed by the data, padded to the report length.
	/// </summary>
	public partial class HID
	{
		public const int DefaultReportLength = 65;

		/// <summary>
		/// Opens the device and starts reading; returns the device handle that CloseDevice closes.
		/// </summary>
		public IntPtr OpenDevice(string path, int reportLength = DefaultReportLength)
		{
			hidDevice = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
			// The handle is a descriptor of its own on the device: Mono keeps track of the
			// descriptors it opened, so the stream's own is closed by the stream alone.
			IntPtr handle = (IntPtr)Posix.dup((int)hidDevice.SafeFileHandle.DangerousGetHandle());
			inputReportLength = reportLength;
			outputReportLength = reportLength;
			deviceOpened = true;
			BeginAsyncRead();
			return handle;
		}

		/// <summary>
		/// Writes one output report holding the data.
		/// </summary>
		public void Write(byte[] data)
		{
			byte[] report = new byte[outputReportLength];
			Array.Copy(data, 0, report, 1, Math.Min(data.Length, outputReportLength - 1));
			hidDevice.Write(report, 0, report.Length);
			hidDevice.Flush();
		}

		private void ReadCompleted(IAsyncResult result)
		{
			byte[] inputBuffer = (byte[])result.AsyncState;
			int count;
			try
			{
				count = hidDevice.EndRead(result);
				// A device node may hand over a report in parts: read on to the report's end.
				while (count > 0 && count < inputBuffer.Length)
				{
					int more = hidDevice.Read(inputBuffer, count, inputBuffer.Length - count);
					count = more > 0 ? count + more : 0;
				}
			}
			catch (Exception)
			{
				count = 0;
			}
			if (!deviceOpened) return;
			if (count <= 0)
			{
				OnDeviceRemoved(EventArgs.Empty);
				return;
			}
			byte[] report = new byte[count - 1];
			Array.Copy(inputBuffer, 1, report, 0, count - 1);
			OnDataReceived(new ReportArgs(inputBuffer[0], report));
			BeginAsyncRead();
		}
	}

	internal static class Posix
	{
		[DllImport("libc")]
		public static extern int dup(int fd);
	}

	/// <summary>
	/// The Win32 functions the HID class imports.
	/// </summary>
	internal static unsafe class Module1
	{
		[DllImport("kernel32", EntryPoint = "CloseHandle")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool CloseHandle(void* handle);
	}
}
