/*
 * Builds the register map once, and on load connects to the HID device named by the command line.
 * After a successful open, a background thread sends one read command per register and waits for
 * each reply in turn. The HID read callback parses each reply, writes the value into the map, and
 * releases the waiting thread through the shared AutoResetEvent. Device removal is reported on the
 * read thread, so the title change is posted to the UI thread with BeginInvoke.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AldaTra;
using SensorControl.Common;
using SensorControl.Communication;
using SensorControl.ControlAbout;

namespace SensorControl
{
    /// <summary>
    /// The sensor program's window: the register map in a scrolling panel, connected to the
    /// board's HID device, whose path is the program's first command-line argument.
    /// </summary>
    public class FormMain : Form
    {
        /// <summary>
        /// The one window GetInstance hands out. It is made again only after the previous one has
        /// been disposed, because a closed form cannot be shown a second time.
        /// </summary>
        static FormMain _instance;
        const string AppTitle = "KTH57xx 寄存器配置";
        readonly Panel _regPanel = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
        readonly Panel _regMap = new Panel { Location = new System.Drawing.Point(0, 0), Width = 700 };
        readonly HID _hid = new HID();
        /// <summary>
        /// Set by Hid_DataReceived when a read reply arrives and waited on by ReadAllRegisters,
        /// which makes the two threads take one register at a time.
        /// </summary>
        readonly AutoResetEvent _replied = new AutoResetEvent(false);
        IntPtr _device;

        public static FormMain GetInstance()
        {
            if (_instance == null || _instance.IsDisposed)
                _instance = new FormMain();
            return _instance;
        }

        FormMain()
        {
            Text = AppTitle;
            ClientSize = new System.Drawing.Size(740, 640);
            StartPosition = FormStartPosition.CenterScreen;
            _regPanel.Controls.Add(_regMap);
            Controls.Add(_regPanel);
            RegMap.CreateRegMap(_regMap);
            _hid.DataReceived += Hid_DataReceived;
            _hid.DeviceRemoved += (s, e) =>
            {
                // BeginInvoke needs a window handle, so a removal reported before the handle
                // exists is not shown.
                if (IsHandleCreated) BeginInvoke((MethodInvoker)ShowConnection);
            };
            ShowConnection();
        }

        public RegMapManager RegMap { get; } = new RegMapManager();

        /// <summary>
        /// Index 0 of GetCommandLineArgs is the program itself, so this is the first real argument.
        /// It is null when there is none, and then OnLoad does not connect.
        /// </summary>
        public string DevicePath { get; set; } = Environment.GetCommandLineArgs().Skip(1).FirstOrDefault();

        /// <summary>
        /// True while the replies to the register reads come in.
        /// </summary>
        public bool IsReadingReg { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!string.IsNullOrEmpty(DevicePath))
                Connect(DevicePath);
        }

        /// <summary>
        /// Opens the device and reads every register from it on a background thread.
        /// </summary>
        public void Connect(string path)
        {
            // An open failure is swallowed here, and the caller sees it only through _hid.Opened
            // and the title.
            try
            {
                _device = _hid.OpenDevice(path);
            }
            catch (Exception)
            {
            }
            ShowConnection();
            if (!_hid.Opened) return;
            IsReadingReg = true;
            new Thread(ReadAllRegisters) { IsBackground = true }.Start();
        }

        void ReadAllRegisters()
        {
            foreach (var reg in RegMap.regList)
            {
                // Cleared before each send so that a late reply to the previous register cannot
                // release the wait for this one.
                _replied.Reset();
                SendCommand(Board.GetReadSpecificRegCommand((Board.KTH78_RegIdEnum)(byte)reg.Id));
                // A register with no reply within 1000 ms keeps its old value, and the loop moves
                // on to the next register.
                _replied.WaitOne(1000);
            }
            IsReadingReg = false;
        }

        void Hid_DataReceived(object sender, ReportArgs e)
        {
            // In a matching reply, byte 3 names the register and the four bytes from index 4 hold
            // its value. Other reports are ignored and do not release the wait.
            if (Board.IsReadSpecificRegOK(e.reportBuff))
            {
                RegMap.TextBoxRegValueChange(e.reportBuff[3], TypeChange.BytesToUInt32(e.reportBuff, 4, 4));
                _replied.Set();
            }
        }

        /// <summary>
        /// Writes a frame to the device; without a device it does nothing.
        /// </summary>
        public void SendCommand(byte[] command)
        {
            if (_hid.Opened)
                _hid.Write(command);
        }

        void ShowConnection()
        {
            Text = AppTitle + (_hid.Opened ? " - 已连接 " + DevicePath : " - 未连接设备");
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _hid.CloseDevice(_device);
            base.OnFormClosed(e);
        }
    }
}
