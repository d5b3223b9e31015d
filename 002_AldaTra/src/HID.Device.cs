using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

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
		/// Opens the device and starts reading; returns its handle, which CloseDevice closes.
		/// </summary>
		public IntPtr OpenDevice(string path, int reportLength = DefaultReportLength)
		{
			// The stream does not own the handle, so CloseDevice closes the stream and the handle
			// apart, as with a handle from CreateFile.
			var opener = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
			IntPtr handle = opener.SafeFileHandle.DangerousGetHandle();
			opener.SafeFileHandle.SetHandleAsInvalid();
			GC.SuppressFinalize(opener);
			hidDevice = new FileStream(new SafeFileHandle(handle, false), FileAccess.ReadWrite, 1);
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
