/*
 * Drives the sensor program's register map window, its board protocol helpers, its byte
 * conversions and its HID transport against a separate board process. That process serves the
 * register values given on its command line and prints a line such as reg 6 = 700 for each write
 * it receives. BoardProcess starts it, takes the device path from its first output line and queues
 * every later line, so a test reads the writes in the order the board saw them. Ui.Open shows the
 * main form on that path and returns only once the form is ready. Tests run one at a time because
 * they share that form and the board's pseudo-terminal.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AldaTra;
using Peltaria;
using SensorControl;
using SensorControl.Common;
using SensorControl.Communication;
using Sunny.UI;
using Tests.Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sensor.Tests
{
    /// <summary>
    /// The board stand-in (bin/kthboard) on a pseudo-terminal, with the lines it prints.
    /// </summary>
    sealed class BoardProcess : IDisposable
    {
        /// <summary>
        /// The child process. Dispose kills it if it is still running, and in the HID test that is
        /// what ends the device and raises DeviceRemoved.
        /// </summary>
        readonly Process _process;
        /// <summary>
        /// Filled by the reader thread started in the constructor, and tests take from it in order.
        /// An empty collection means the board printed nothing after its path.
        /// </summary>
        public BlockingCollection<string> Lines { get; } = new BlockingCollection<string>();
        public string Path { get; }

        /// <summary>
        /// Each value is passed as one argument, so BoardValues[i] becomes the content of register
        /// i, as the map and HID tests read it. The first output line is read here, before the
        /// reader thread starts, or the path would land in Lines instead.
        /// </summary>
        public BoardProcess(params uint[] values)
        {
            // The executable is looked up two directories above the application directory.
            var exe = System.IO.Path.Combine(Dorvitec.Core.UDirectory.GetAppDirectory(), "..", "..", "kthboard");
            _process = Process.Start(new ProcessStartInfo(exe, string.Join(" ", values)) { UseShellExecute = false, RedirectStandardOutput = true });
            Path = _process.StandardOutput.ReadLine();
            // The thread is a background thread, so a board that never closes its output cannot
            // keep the test run alive. The loop ends when ReadLine returns null at the end of the
            // stream.
            new Thread(() => { string l; while ((l = _process.StandardOutput.ReadLine()) != null) Lines.Add(l); }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Waits up to five seconds for the next printed line and returns null if none comes,
        /// because TryTake leaves its out value at default on timeout. Asserting against that null
        /// makes a write that never arrived fail instead of hang.
        /// </summary>
        public string Next()
        {
            Lines.TryTake(out var line, 5000);
            return line;
        }

        public void Dispose()
        {
            // HasExited is checked first because Kill on an exited process throws. WaitForExit
            // then makes sure the device is gone before the next test starts its own board.
            if (!_process.HasExited) _process.Kill();
            _process.WaitForExit();
        }
    }

    /// <summary>
    /// Helpers for driving the program's Windows Forms UI from tests.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Shows the program's window on the device; disposing it closes the window as a user would.
        /// </summary>
        public static Window Open(string device)
        {
            // DevicePath is set before Show. A null path opens the form with no device, as the
            // tests without a board do.
            var form = FormMain.GetInstance();
            form.DevicePath = device;
            form.Show();
            // TestUi.Pump waits until the handle exists, so no control is touched before the
            // window is created.
            TestUi.Pump(() => form.IsHandleCreated);
            // With a device, the register read must finish first, or a test could compare text
            // boxes that are still being filled from the board.
            if (device != null) TestUi.Pump(() => !form.IsReadingReg);
            return new Window(form);
        }

        public sealed class Window : IDisposable
        {
            public Window(FormMain form) { Form = form; }
            public FormMain Form { get; }
            public string Text => Form.Text;
            public SensorControl.ControlAbout.RegMapManager RegMap => Form.RegMap;
            public void SendCommand(byte[] command) => Form.SendCommand(command);
            /// <summary>
            /// The using blocks rely on this Close to end each test with the window shut.
            /// </summary>
            public void Dispose() => Form.Close();
        }

        public static void Raise(Control control, string method, EventArgs args)
        {
            // Calls a protected Control method such as OnGotFocus by name through reflection, so a
            // test can raise focus events without the window having real keyboard focus. GetMethod
            // returns null for a name that is not a non-public instance method, and the Invoke on
            // that null then throws.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { args });
        }
    }

    public class RegisterMapTests
    {
        /// <summary>
        /// Register contents handed to the board, one for each register id from 0 to 13. Index 2 is
        /// 0 and index 3 is 1, which is why the Xtrim box starts unchecked and the Ytrim box
        /// checked.
        /// </summary>
        static readonly uint[] BoardValues = { 5, 200, 0, 1, 2, 1, 512, 3, 4, 6, 2, 1, 100, 50 };

        [Fact]
        public void WithoutADeviceTheMapShowsResetValuesInTitledGroups()
        {
            using (var form = Ui.Open(null))
            {
                var map = form.RegMap;
                var boxes = TestUi.All(form.Form).OfType<UITextBox>().ToList();
                // There are seven bold boxes, which are the group titles, and fourteen register
                // boxes. Keys 2, 3 and 11 are shown as check boxes, which is why their entries in
                // the text check below are empty.
                Assert.Equal(7, boxes.Count(b => b.Font.Bold));
                Assert.Equal(14, map.tbRegValueDic.Count);
                Assert.Equal(new[] { 2, 3, 11 }, map.ckbRegValueDic.Keys.OrderBy(k => k));
                Assert.Equal(new[] { "0", "0", "", "", "0", "0", "1023", "0", "0", "7", "0", "", "24", "136" }, map.tbRegValueDic.OrderBy(p => p.Key).Select(p => p.Value.Text));
                Assert.Contains("未连接", form.Text);
                // Sending a command with no device open must not throw. Rebuilding the panel
                // afterwards must give back the same control count and dictionary size, so
                // clearing removes what creating adds.
                form.SendCommand(Board.GetReadSpecificRegCommand(Board.KTH78_RegIdEnum.Z));
                var panel = map.tbRegValueDic[0].Parent;
                var count = panel.Controls.Count;
                map.ClearRegMap(panel);
                map.CreateRegMap(panel);
                Assert.Equal(count, panel.Controls.Count);
                Assert.Equal(14, map.tbRegValueDic.Count);
            }
        }

        [Fact]
        public void ConnectedItShowsTheBoardsValuesAndWritesNothingBack()
        {
            using (var board = new BoardProcess(BoardValues))
            using (var form = Ui.Open(board.Path))
            {
                var map = form.RegMap;
                // The title shows the connected text once Ui.Open has waited for the register
                // read.
                Assert.Contains("已连接", form.Text);
                Assert.Equal(new[] { "5", "200", "0", "1", "2", "1", "512", "3", "4", "6", "2", "1", "100", "50" }, map.tbRegValueDic.OrderBy(p => p.Key).Select(p => p.Value.Text));
                Assert.True(map.ckbRegValueDic[3].Checked);
                Assert.False(map.ckbRegValueDic[2].Checked);
                // Reading the registers on connect and showing them sends no write, so the board
                // printed nothing.
                Assert.Empty(board.Lines);
            }
        }

        [Fact]
        public void EditsAreWrittenToTheBoardAndTheTrimsExcludeEachOther()
        {
            using (var board = new BoardProcess(BoardValues))
            using (var form = Ui.Open(board.Path))
            {
                var map = form.RegMap;
                var ppt = map.tbRegValueDic[6];
                ppt.Text = "700";
                // Pressing Return commits a typed value, and the board reports the write with the
                // decimal value.
                map.TextBoxRegValue_KeyDown(ppt, new KeyEventArgs(Keys.Return));
                Assert.Equal("reg 6 = 700", board.Next());

                // Each change of Checked writes at once, 0 for unchecked and 1 for checked.
                map.ckbRegValueDic[11].Checked = false;
                Assert.Equal("reg 11 = 0", board.Next());
                map.ckbRegValueDic[11].Checked = true;
                Assert.Equal("reg 11 = 1", board.Next());

                // Ytrim is set on the board: checking Xtrim writes 1 to it and 0 to Ytrim.
                map.ckbRegValueDic[2].Checked = true;
                // The Xtrim write comes before the Ytrim clear, and the Ytrim box is unchecked in
                // the UI as well. Checking Ytrim below shows the same order with the roles
                // swapped.
                Assert.Equal("reg 2 = 1", board.Next());
                Assert.Equal("reg 3 = 0", board.Next());
                Assert.False(map.ckbRegValueDic[3].Checked);
                map.ckbRegValueDic[3].Checked = true;
                Assert.Equal("reg 3 = 1", board.Next());
                Assert.Equal("reg 2 = 0", board.Next());
            }
        }

        [Fact]
        public void InputRulesCutBackWhatDoesNotFit()
        {
            using (var form = Ui.Open(null))
            {
                var gain = form.RegMap.tbRegValueDic[1];   // 8 bits
                // Text that does not fit the register is cut back. The letter in 12a is dropped.
                // 300 is above the 8-bit maximum of 255, so its last digit goes and 30 remains.
                // Leading zeros are removed, so 007 becomes 7.
                gain.Text = "12a";
                Assert.Equal("12", gain.Text);
                gain.Text = "300";
                Assert.Equal("30", gain.Text);
                gain.Text = "007";
                Assert.Equal("7", gain.Text);
                gain.Text = "255";
                Assert.Equal("255", gain.Text);
            }
        }

        [Fact]
        public void TheRegisterBeingEditedIsNotOverwrittenByARead()
        {
            using (var form = Ui.Open(null))
            {
                var map = form.RegMap;
                // Giving box 0 focus marks it as being edited, so a read value for register 0 is
                // ignored while register 6 still updates. After focus leaves, the same value for
                // register 0 is taken.
                Ui.Raise(map.tbRegValueDic[0], "OnGotFocus", EventArgs.Empty);
                map.TextBoxRegValueChange(0, 99);
                map.TextBoxRegValueChange(6, 99);
                Assert.Equal("0", map.tbRegValueDic[0].Text);
                Assert.Equal("99", map.tbRegValueDic[6].Text);
                Ui.Raise(map.tbRegValueDic[0], "OnLostFocus", EventArgs.Empty);
                map.TextBoxRegValueChange(0, 99);
                Assert.Equal("99", map.tbRegValueDic[0].Text);
            }
        }
    }

    /// <summary>
    /// Checks the byte frames that Board builds and its validation of replies.
    /// </summary>
    public class BoardProtocolTests
    {
        /// <summary>
        /// Appends the two CRC bytes of the body, as each frame ends with them, so an expected
        /// command can be written as its body alone.
        /// </summary>
        static byte[] Frame(params byte[] body)
        {
            var crc = CRC.GetCRC16(body, body.Length);
            return body.Concat(crc).ToArray();
        }

        [Fact]
        public void CommandsCarryTheModbusCrc()
        {
            // This is the reference vector. The body 01 03 00 00 00 01 gives the CRC 0x0A84,
            // stored low byte first as 84 0A, as Modbus does.
            Assert.Equal(new byte[] { 0x84, 0x0A }, CRC.GetCRC16(new byte[] { 1, 3, 0, 0, 0, 1 }, 6));
            // A read command is F1 09, the length byte 01 and the register id (06 for PPT),
            // followed by its CRC.
            Assert.Equal(new byte[] { 0xF1, 0x09, 0x01, 0x06, 0x63, 0x48 }, Board.GetReadSpecificRegCommand(Board.KTH78_RegIdEnum.PPT));
            // Write values are four bytes, most significant first: 1234 is 00 00 04 D2, and 12345
            // below is 00 00 30 39. MTP writes use 0B as the second byte and register writes use
            // 0A.
            Assert.Equal(Frame(0xF1, 0x0B, 0x05, 0x06, 0x00, 0x00, 0x04, 0xD2), Board.GetWriteSpecificMTPCommand(Board.KTH78_RegIdEnum.PPT, 1234));
            Assert.Equal(Frame(0xF1, 0x0A, 0x05, 0x00, 0x00, 0x00, 0x30, 0x39), Board.GetWriteSpecificRegCommand(Board.KTH78_RegIdEnum.Z, 12345));
            Assert.Equal(Frame(0x64, 0x01, 0x00), Board.GetReadCollectNumCommand());
            // A 16-bit register address is also sent high byte first, so 0x1234 becomes 12 34.
            Assert.Equal(Frame(0xF1, 0x02, 0x02, 0x12, 0x34), Board.GetReadRegCommand(0x1234));
        }

        [Fact]
        public void ResponseChecksAcceptAGoodReplyAndRefuseBadOnes()
        {
            // A well-formed reply for register 6. The checks below refuse it when it is cut to
            // four bytes, when it loses its last byte, when the command byte is 0A instead of 09,
            // and when a CRC byte is flipped.
            var good = Frame(0xF1, 0x09, 0x05, 0x06, 0x00, 0x00, 0x02, 0x00);
            Assert.True(Board.IsReadSpecificRegOK(good));
            Assert.False(Board.IsReadSpecificRegOK(good.Take(4).ToArray()));
            Assert.False(Board.IsReadSpecificRegOK(good.Take(good.Length - 1).ToArray()));
            Assert.False(Board.IsReadSpecificRegOK(Frame(0xF1, 0x0A, 0x05, 0x06, 0x00, 0x00, 0x02, 0x00)));
            var badCrc = (byte[])good.Clone();
            badCrc[badCrc.Length - 1] ^= 0xFF;
            Assert.False(Board.IsReadSpecificRegOK(badCrc));
        }

        [Fact]
        public void FixedLengthRepliesAreCheckedAtTheirOwnLength()
        {
            // The check must go by this reply's fixed size rather than by the length byte. 3
            // header bytes and 512 data bytes make 515, the CRC brings the frame to 517 bytes, and
            // a frame with two bytes dropped is refused.
            var body = new byte[3 + 512];
            body[0] = 0x64;
            body[1] = 0x0D;
            body[2] = 0x00; // the length byte cannot say 512
            var reply = Frame(body);
            Assert.True(Board.IsReadAngleDiffCalDataOK(reply));
            Assert.False(Board.IsReadAngleDiffCalDataOK(reply.Take(reply.Length - 2).ToArray()));
        }
    }

    public class ConversionTests
    {
        [Fact]
        public void TypeChangeConversions()
        {
            var data = new byte[] { 0x00, 0x00, 0x04, 0xD2, 0xFF, 0xFE };
            // Multi-byte values are read most significant first. 00 00 04 D2 gives 1234, and from
            // offset 2 the bytes 04 D2 FF FE give 0x04D2FFFE.
            Assert.Equal(1234u, TypeChange.BytesToUInt32(data, 0, 4));
            Assert.Equal(1234, TypeChange.BytesToInt32(data, 0, 4));
            Assert.Equal(0x04D2FFFEUL, TypeChange.BytesToUlong(data, 2, 4));
            // FF FE is -2 as a signed 16-bit value and 65534 as an unsigned one. The Int32 variant
            // also gives 65534, so it does not extend the sign.
            Assert.Equal((short)-2, TypeChange.TwoBytesToInt16(data, 4));
            Assert.Equal((ushort)65534, TypeChange.TwoBytesToUInt16(data, 4));
            Assert.Equal(65534, TypeChange.TwoBytesToInt32(data, 4));
            Assert.Equal(11, TypeChange.CharToInt('B'));
            Assert.Equal(0, TypeChange.CharToInt('b'));
            // Space-separated hex pairs become bytes. Text that ends in an incomplete pair gives
            // an empty array, not a partial result.
            Assert.Equal(new byte[] { 0xF1, 0x09, 0x1A }, TypeChange.StringToBytes("F1 09 1A"));
            Assert.Empty(TypeChange.StringToBytes("F1 0"));
        }

        [Fact]
        public void KthUtilsFindsPathsAndImagesBesideTheProgram()
        {
            var dir = Path.GetDirectoryName(typeof(KthUtils).Assembly.Location);
            // A relative name is joined onto the folder of the KthUtils assembly, and a rooted
            // path comes back unchanged.
            Assert.Equal(Path.Combine(dir, "cfg.ini"), KthUtils.GetRelatePath("cfg.ini"));
            Assert.Equal("/etc/hosts", KthUtils.GetRelatePath("/etc/hosts"));
            // LoadImg reads from the Resources folder beside the program, so the test writes a 3
            // by 2 image there and compares its size.
            Directory.CreateDirectory(Path.Combine(dir, "Resources"));
            new Bitmap(3, 2).Save(Path.Combine(dir, "Resources", "chip.png"));
            using (var img = KthUtils.LoadImg("chip.png"))
                Assert.Equal(new Size(3, 2), img.Size);
            Assert.Equal("kth78xx", Dorvitec.Core.Singleton<Dorvitec.Core.Loggers.SettingLog>.Instance.ModuleName);
        }
    }

    public class HidTests
    {
        [Fact]
        public void ReportsArriveUntilTheDeviceGoesAndCloseActsOnce()
        {
            var reports = new BlockingCollection<byte[]>();
            var removed = new ManualResetEventSlim();
            var hid = new HID();
            hid.DataReceived += (s, e) => reports.Add(e.reportBuff);
            hid.DeviceRemoved += (s, e) => removed.Set();
            using (var board = new BoardProcess(BoardValues))
            {
                hid.OpenDevice(board.Path);
                Assert.True(hid.Opened);
                hid.Write(Board.GetReadSpecificRegCommand(Board.KTH78_RegIdEnum.PPT));
                hid.Write(Board.GetReadSpecificRegCommand(Board.KTH78_RegIdEnum.Z));
                Assert.True(reports.TryTake(out var first, 5000));
                Assert.True(reports.TryTake(out var second, 5000));
                // Each received report is one byte shorter than DefaultReportLength.
                Assert.Equal(HID.DefaultReportLength - 1, first.Length);
                Assert.True(Board.IsReadSpecificRegOK(first));
                // Bytes 3 to 7 of a reply are the register id and its four-byte value. Register 6
                // holds 0x0200, the 512 at BoardValues[6], and register 0 holds 5. Replies come in
                // the order the reads were written.
                Assert.Equal(new byte[] { 0x06, 0, 0, 0x02, 0x00 }, first.Skip(3).Take(5));
                Assert.Equal(new byte[] { 0x00, 0, 0, 0, 5 }, second.Skip(3).Take(5));
            }
            // Ending the board process at the close of the using block raises DeviceRemoved and
            // leaves the HID closed.
            Assert.True(removed.Wait(5000));
            Assert.False(hid.Opened);
        }

        [Fact]
        public void CloseDeviceClosesOnceAndASecondCallDoesNothing()
        {
            using (var board = new BoardProcess(BoardValues))
            {
                var hid = new HID();
                var handle = hid.OpenDevice(board.Path);
                hid.CloseDevice(handle);
                Assert.False(hid.Opened);
                // A second CloseDevice with the same handle leaves the state as it is and does not
                // throw.
                hid.CloseDevice(handle);
                Assert.False(hid.Opened);
            }
        }

        /// <summary>
        /// The same register contents as in RegisterMapTests.
        /// </summary>
        static readonly uint[] BoardValues = { 5, 200, 0, 1, 2, 1, 512, 3, 4, 6, 2, 1, 100, 50 };
    }
}
