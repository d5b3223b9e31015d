using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace AldaTra
{
	public class ReportArgs : EventArgs
	{
		public byte reportID;
		public byte[] reportBuff;

		public ReportArgs(byte id, byte[] arrayBuff)
		{
			reportID = id;
			reportBuff = arrayBuff;
		}
	}

	public partial class HID
	{
		private FileStream hidDevice;
		private IAsyncResult readResult;
		private bool deviceOpened;

		private int outputReportLength;

		private int inputReportLength;

		/// <summary>
		/// Acts while the stream is open, also after the device was removed, and drops the stream
		/// so a repeated call does nothing. The given handle is closed separately from the stream.
		/// KeepAlive holds this object until the native close has returned.
		/// </summary>
		public unsafe void CloseDevice(IntPtr device)
		{
			if (hidDevice != null)
			{
				deviceOpened = false;
				{
					hidDevice.Close();
					hidDevice = null;
				}
				Module1.CloseHandle(device.ToPointer());
			}
			GC.KeepAlive(this);
			return;
		}
		public HID()
		{
			hidDevice = null;
			inputReportLength = 0;
			outputReportLength = 0;
			readResult = null;
		}

		public delegate void DataReceivedFunc(object sender, ReportArgs e);

		public delegate void DeviceRemovedFunc(object sender, EventArgs e);

		public bool Opened
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return deviceOpened;
			}
		}

		private DataReceivedFunc dataReceivedHandlers;
		public event DataReceivedFunc DataReceived
		{
			// Synchronized locks this instance, so concurrent subscribes can't lose a handler.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				dataReceivedHandlers = dataReceivedHandlers + value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				dataReceivedHandlers = dataReceivedHandlers - value;
			}
		}

		protected void raise_DataReceived(object value0, ReportArgs value1)
		{
			// A local copy keeps an unsubscribe on another thread from nulling the delegate
			// between check and call.
			DataReceivedFunc onChangingEvent = dataReceivedHandlers;
			if (onChangingEvent != null)
			{
				onChangingEvent(value0, value1);
			}
		}

		private DeviceRemovedFunc deviceRemovedHandlers;
		public event DeviceRemovedFunc DeviceRemoved
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				deviceRemovedHandlers = deviceRemovedHandlers + value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				deviceRemovedHandlers = deviceRemovedHandlers - value;
			}
		}

		protected void raise_DeviceRemoved(object value0, EventArgs value1)
		{
			DeviceRemovedFunc onChangingEvent = deviceRemovedHandlers;
			if (onChangingEvent != null)
			{
				onChangingEvent(value0, value1);
			}
		}

		public void OnDataReceived(ReportArgs ev)
		{
			DataReceivedFunc tmpEvent = dataReceivedHandlers;
			if (tmpEvent != null)
				tmpEvent(null, ev);
		}

		public void OnDeviceRemoved(EventArgs ev)
		{
			// Cleared before handlers run, so they already see Opened as false; a later
			// CloseDevice still closes the stream and the handle.
			deviceOpened = false;
			DeviceRemovedFunc tmpEvent = deviceRemovedHandlers;
			if (tmpEvent != null)
				tmpEvent(null, ev);
		}

		public void BeginAsyncRead()
		{
			if (hidDevice.Handle != IntPtr.Zero)
			{
				// A fresh buffer per read, passed as the state object, gives ReadCompleted this
				// read's bytes.
				byte[] inputBuffer = new byte[inputReportLength];
				AsyncCallback ourAsyncCallback = ReadCompleted;
				hidDevice.BeginRead(inputBuffer, 0, inputReportLength, ourAsyncCallback, inputBuffer);
			}
		}
	}
}
