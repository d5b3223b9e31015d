/*
 * Builds a register table on a parent control and sends a write command when the user edits a
 * value. CreateRegMap walks a fixed register list and moves a shared _locationX/_locationY cursor.
 * Each row has an optional bold section title, a name box, a description box and a value cell: an
 * editable text box for multi-bit registers, or a checkbox inside a read-only box for one-bit
 * ones. Edits go out through Board.GetWriteSpecificMTPCommand and FormMain.SendCommand, and values
 * read back come in through TextBoxRegValueChange. ClearRegMap must run before CreateRegMap is
 * called again.
 */
using Sunny.UI;
using SensorControl.Common;
using SensorControl.Communication;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SensorControl.ControlAbout
{
    public class RegMapManager
    {
        /// <summary>
        /// Maps a register id to its value cell. For one-bit registers this is the read-only box
        /// that hosts the checkbox.
        /// </summary>
        public Dictionary<int, UITextBox> tbRegValueDic = new Dictionary<int, UITextBox>();
        /// <summary>
        /// Holds only one-bit registers, keyed by id. It is used to keep Xtrim and Ytrim exclusive
        /// and to show values read back.
        /// </summary>
        public Dictionary<int, UICheckBox> ckbRegValueDic = new Dictionary<int, UICheckBox>();
        public int MaxLocationY { get; private set; }
        /// <summary>
        /// Maps a register id to the section heading drawn above that register's row.
        /// </summary>
        private Dictionary<int, string> _regTitleDic = new Dictionary<int, string>();

        private const int REG_NAME_TB_WIDTH = 150;
        private const int REG_VALUE_TB_WIDTH = 200;
        private const int REG_DESC_TB_WIDTH = 350;
        private const int REG_TITLE_TB_WIDTH = 700;
        private const int REG_TB_HEIGHT = 40;

        private int _locationX = 0;
        private int _locationY = REG_TB_HEIGHT;

        /// <summary>
        /// int.MaxValue means no value box has focus. Otherwise it is the id whose box the user is
        /// editing, and read-back updates skip that box.
        /// </summary>
        private int _focusRegId = int.MaxValue;

        /// <summary>
        /// Set to 1 whenever Xtrim or Ytrim is checked. Nothing shown here sets it back.
        /// </summary>
        public uint TrimWriteValue { get; set; }

        public List<RegInformation> regList = new List<RegInformation>();
        public RegMapManager()
        {
        }

        // 清空寄存器列表控件
        public void ClearRegMap(Control parent)
        {
            // The cursor returns to its start, one row down from the top, so a rebuilt map lands
            // where the first one did.
            _locationX = 0;
            _locationY = REG_TB_HEIGHT;

            // The boxes are disposed, and their ids dropped, so CreateRegMap can build the map
            // again.
            while (parent.Controls.Count > 0)
                parent.Controls[0].Dispose();
            // Disposing a child removes it from parent.Controls, so the loop keeps taking index 0
            // until the parent is empty. Every child of parent is disposed, not only the boxes
            // built here.
            tbRegValueDic.Clear();
            ckbRegValueDic.Clear();
        }
        public void InitRegList()
        {
            // Ids are added as 0..13 in order, so each register's id is also its index in regList.
            // TextBoxRegValue_TextChanged relies on this when it reads regList[regID].
            regList = new List<RegInformation>();
            _regTitleDic = new Dictionary<int, string>();

            _regTitleDic.Add(0, "零点设置");
            regList.Add(new RegInformation(0, "Z", 16, 0, "零点位置设置，默认为0"));

            _regTitleDic.Add(1, "离轴校准");
            regList.Add(new RegInformation(1, "GAINtrim", 8, 0, "灵敏度调制系数"));
            regList.Add(new RegInformation(2, "Xtrim", 1, 0, "减少X方向霍尔灵敏度"));
            regList.Add(new RegInformation(3, "Ytrim", 1, 0, "减少Y方向霍尔灵敏度"));
            _regTitleDic.Add(4, "ABZ设置");
            regList.Add(new RegInformation(4, "ZD", 2, 0, "ABZ的Z信号相位，默认为0"));
            regList.Add(new RegInformation(5, "ZL", 2, 0, "ABZ的Z信号宽度，默认为0"));
            regList.Add(new RegInformation(6, "PPT", 10, 1023, "ABZ分辨率，默认1024线，4096步/圈"));
            regList.Add(new RegInformation(7, "ABZ_LIMIT", 3, 0, "ABZ输出带宽，默认最高频率16MHz"));
            _regTitleDic.Add(8, "磁场检测阈值");
            regList.Add(new RegInformation(8, "MGL", 3, 0, "磁场过低报警阈值，默认最小值报警"));
            regList.Add(new RegInformation(9, "MGH", 3, 7, "磁场过高报警阈值，默认最大值报警"));
            _regTitleDic.Add(10, "UVW极对数设置");
            regList.Add(new RegInformation(10, "NPP", 3, 0, "UVW编码极对数,默认极对数为1对极"));
            _regTitleDic.Add(11, "方向设置");
            regList.Add(new RegInformation(11, "RD", 1, 0, "正反转设置，默认正转为1"));
            _regTitleDic.Add(12, "参数调试");
            regList.Add(new RegInformation(12, "Hyst", 16, 24, "迟滞"));
            regList.Add(new RegInformation(13, "Filter Deep", 8, 136, "滤波深度"));
        }


        // 生成尺寸等大的寄存器值控件
        public void CreateRegMap(Control parent)
        {
            // The dictionaries are not cleared here, so a second call needs ClearRegMap first, or
            // Dictionary.Add throws on the repeated ids.
            InitRegList();
            // Rows are 40 high and start at y=40. There are seven titles (ids 0, 1, 4, 8, 10, 11,
            // 12) and fourteen registers, which gives 40 + 21*40 = 880 for MaxLocationY.
            RegInformation regInfo;
            for (int i = 0; i < regList.Count; i++)
            {
                regInfo = regList[i];
                int regID = regInfo.Id;
                if (_regTitleDic.ContainsKey(regID))
                {
                    AddTitleTextBox(_regTitleDic[regID], parent, new Size(REG_TITLE_TB_WIDTH, REG_TB_HEIGHT));
                    _locationY += REG_TB_HEIGHT;
                }
                if (regInfo.RegBitNum > 1)
                {
                    // A multi-bit name shows its bit range, for example Z with 16 bits becomes
                    // "Z[15:0]".
                    AddRegNameTextBox(regInfo.RegName + "[" + (regInfo.RegBitNum - 1) + ":0]", parent, new Size(REG_NAME_TB_WIDTH, REG_TB_HEIGHT));
                }
                else
                {
                    AddRegNameTextBox(regInfo.RegName, parent, new Size(REG_NAME_TB_WIDTH, REG_TB_HEIGHT));
                }

                // Columns sit at x=0 for the name, x=150 for the description and x=500 for the
                // value. X goes back to 0 at the end of each row.
                _locationX += REG_NAME_TB_WIDTH;
                AddRegDescTextBox(regInfo.RegDescription, parent, new Size(REG_DESC_TB_WIDTH, REG_TB_HEIGHT));
                _locationX += REG_DESC_TB_WIDTH;
                UITextBox tb;
                if (regInfo.RegBitNum > 1)
                {
                    tb = AddRegValueTextBox(regInfo.RegResetValue, regID.ToString(), parent);
                }
                else
                {
                    tb = AddOneBitTextBox(regInfo.RegResetValue, regID.ToString(), parent);
                }

                tbRegValueDic.Add(regID, tb);

                _locationX = 0;
                _locationY += REG_TB_HEIGHT;
            }


            MaxLocationY = _locationY;

            // 自动调整控件大小
            parent.Size = new Size(parent.Size.Width, MaxLocationY);
        }
        // 添加1位寄存器控件
        private UITextBox AddOneBitTextBox(uint value, string tag, Control parent)
        {
            // The host box has no tag and no handlers. The checkbox carries the register id and
            // does the writing.
            UITextBox tb = CreateNormalTextBox();
            tb.Text = "";
            tb.Tag = null;
            tb.ReadOnly = true;
            tb.FillReadOnlyColor = Color.White;
            tb.Location = new Point(_locationX, _locationY);
            tb.Size = new Size(REG_VALUE_TB_WIDTH, REG_TB_HEIGHT);
            tb.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            UICheckBox ckb = new UICheckBox();
            ckb.Tag = tag;
            ckb.Text = "";
            // Checked is set before the handler is attached, so the reset value shown at build
            // time sends no write.
            ckb.Checked = value != 0;
            ckb.Location = new Point(24, 5);
            ckb.CheckedChanged += CheckBoxRegValue_CheckedChanged;
            tb.Controls.Add(ckb);
            ckb.BringToFront();

            ckbRegValueDic.Add(Convert.ToInt32(tag), ckb);
            parent.Controls.Add(tb);

            return tb;
        }
        // 添加值寄存器控件
        private UITextBox AddRegValueTextBox(uint value, string tag, Control parent)
        {
            // The box's Tag holds the register id as a string. The handlers read it back with
            // Convert.ToInt32 to find the register.
            UITextBox tb = CreateNormalTextBox();
            tb.Text = value.ToString();
            tb.Tag = tag;
            tb.Location = new Point(_locationX, _locationY);
            tb.Size = new Size(REG_VALUE_TB_WIDTH, REG_TB_HEIGHT);
            tb.TextChanged += TextBoxRegValue_TextChanged;
            tb.KeyDown += TextBoxRegValue_KeyDown;
            tb.GotFocus += TextBoxRegValue_GotFocus;
            tb.LostFocus += TextBoxRegValue_LostFocus;
            tb.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            parent.Controls.Add(tb);

            return tb;
        }
        // 添加寄存器标题样式的只读文本框
        private UITextBox AddTitleTextBox(string text, Control parent, Size size)
        {
            UITextBox tb = AddReadOnlyTextBox(text, parent, size);
            tb.Font = new Font(tb.Font, FontStyle.Bold);
            tb.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tb.FillReadOnlyColor = Color.FromArgb(119, 221, 255);

            return tb;
        }
        // 添加寄存器名称样式的只读文本框
        private UITextBox AddRegNameTextBox(string text, Control parent, Size size)
        {
            UITextBox tb = AddReadOnlyTextBox(text, parent, size);
            tb.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            return tb;
        }
        // 添加寄存器描述样式的只读文本框
        private UITextBox AddRegDescTextBox(string text, Control parent, Size size)
        {
            UITextBox tb = AddReadOnlyTextBox(text, parent, size);
            tb.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            return tb;
        }
        // 添加只读文本框
        private UITextBox AddReadOnlyTextBox(string text, Control parent, Size size)
        {
            UITextBox tb = CreateNormalTextBox();
            tb.Text = text;
            tb.ReadOnly = true;
            tb.Location = new Point(_locationX, _locationY);
            tb.Size = size;
            parent.Controls.Add(tb);

            return tb;
        }
        // 创建普通文本框
        private UITextBox CreateNormalTextBox()
        {
            UITextBox tb = new UITextBox();
            tb.Font = new Font("微软雅黑", 12f);
            tb.TextAlignment = ContentAlignment.MiddleCenter;
            tb.RadiusSides = UICornerRadiusSides.None;

            return tb;
        }
        // 当按下寄存器值文本框上的回车键后，将数据写入寄存器中
        public void TextBoxRegValue_KeyDown(object sender, KeyEventArgs e)
        {
            UITextBox tb = sender as UITextBox;
            if (e.KeyCode == Keys.Return && tb.Text != "")
            {
                // Convert.ToUInt32 throws on text it cannot parse. The id is narrowed to a byte
                // before the cast to the register enum.
                int regID = Convert.ToInt32(tb.Tag);
                string str_val = tb.Text;
                uint data = Convert.ToUInt32(str_val);
                byte[] send_data = Board.GetWriteSpecificMTPCommand((Board.KTH78_RegIdEnum)(byte)regID, data);
                FormMain.GetInstance().SendCommand(send_data);
            }
        }
        // 识别寄存器值文本框上的全部输入事件，只允许数字输入
        public void TextBoxRegValue_TextChanged(object sender, EventArgs e)
        {
            UITextBox tb = sender as UITextBox;
            string str = tb.Text;
            int str_len = str.Length;
            int regID = Convert.ToInt32(tb.Tag);  // 通过文本框标签判断寄存器id
            int regBitLen = regList[regID].RegBitNum;  // 获取该寄存器id的寄存器位数
            if (str != "")
            {
                // Five digits is enough for the widest register here: 16 bits gives a maximum of
                // 65535.
                if (System.Text.RegularExpressions.Regex.IsMatch(str, "^[0-9]{0,5}$"))
                {
                    int val = Convert.ToInt32(str);
                    if(val >=0 && val <= Math.Pow(2,regBitLen) - 1)
                    {
                        tb.Text = val.ToString();
                    }
                    else
                    {
                        tb.Text = str.Substring(0, str_len - 1);
                    }
                }
                else
                {
                    tb.Text = tb.Text.Substring(0, str_len - 1);
                }
            }
            tb.Select(str_len, 0);	/* 使光标位于文本的末尾 */
        }
        // 文本框获得焦点事件
        private void TextBoxRegValue_GotFocus(object sender, EventArgs e)
        {
            // Records which register is being edited so that values read back do not overwrite
            // what the user is typing.
            UITextBox tb = sender as UITextBox;
            int regID = Convert.ToInt32(tb.Tag);  // 通过文本框标签判断寄存器id
            _focusRegId = regID;
        }
        // 文本框失去焦点事件
        private void TextBoxRegValue_LostFocus(object sender, EventArgs e)
        {
            _focusRegId = int.MaxValue;
        }
        // 复选框状态改变时将1位寄存器值写入，Xtrim与Ytrim互斥
        public void CheckBoxRegValue_CheckedChanged(object sender, EventArgs e)
        {
            // While FormMain reports a register read in progress, checkbox changes only update the
            // screen and send nothing. This keeps values read back from being written straight
            // back to the device.
            if (!FormMain.GetInstance().IsReadingReg)
            {
                UICheckBox ccb = sender as UICheckBox;
                int regID = Convert.ToInt32(ccb.Tag);
                uint data = (uint)(ccb.Checked ? 1 : 0);
                byte[] send_data = Board.GetWriteSpecificMTPCommand((Board.KTH78_RegIdEnum)(byte)regID, data);
                FormMain.GetInstance().SendCommand(send_data);
                if (data == 1 && regID == 2)     // Xtrim
                {
                    TrimWriteValue = 1;
                    if (ckbRegValueDic.ContainsKey(3))
                    {
                        // Unchecking Ytrim fires this handler again with data 0, so Ytrim is also
                        // written as 0.
                        ckbRegValueDic[3].Checked = false;
                    }
                }
                else if (data == 1 && regID == 3)     // Ytrim
                {
                    TrimWriteValue = 1;
                    if (ckbRegValueDic.ContainsKey(2))
                    {
                        // Likewise, clearing Xtrim here sends its own write of 0.
                        ckbRegValueDic[2].Checked = false;
                    }
                }
            }
        }
        // 在界面线程上更新寄存器值文本框中的值
        public void TextBoxRegValueChange(int regId, uint data)
        {
            // Invoke runs the update on the UI thread and makes the caller wait until it finishes.
            FormMain.GetInstance().Invoke((EventHandler)delegate
            {
                if (_focusRegId == regId)
                {
                    return;
                }
                if (tbRegValueDic.ContainsKey(regId) == false)
                {
                    return;
                }
                UITextBox tb = tbRegValueDic[regId];
                if (ckbRegValueDic.ContainsKey(regId))
                {
                    // Setting Checked raises CheckedChanged. That handler sends nothing while
                    // FormMain's IsReadingReg is true.
                    ckbRegValueDic[regId].Checked = (data != 0);
                }
                // For a multi-bit register, the new text passes through
                // TextBoxRegValue_TextChanged like typed input.
                tb.Text = data.ToString();
            });
        }
    }
}
