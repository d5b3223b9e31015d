using System;
using SensorControl.Common;

namespace SensorControl.Communication
{
    /// <summary>
    /// 板卡交互
    /// 与FPGA等数字电路沟通的协议及命令编制
    /// </summary>
    public static class Board
    {
        const byte DATA_FRAME_LENGTH_BEYOND_DATA = 5;   // 数据帧头尾，有效数据外的其它长度和
        const byte DATA_FRAME_LENGTH_BEFORE_DATA = 3;   // 数据帧前部
        const byte DATA_LENGTH_NON_DATA = 0;    // 无数据情况，数据长度为0
        const int DATA_LENGTH_POS_BUFFER = 4099;    // 采集位置数据时的数据字节数
        const int DATA_LENGTH_ANGLE_DIFF = 512; // 角度误差的数据长度

        #region 数据帧头枚举类
        /// <summary>
        /// 数据帧头
        /// </summary>
        enum DataFrameHead : byte
        {
            /// <summary>
            /// 参数设置
            /// </summary>
            HEAD_PARAM_SET = 0x63,
            /// <summary>
            /// 消息读取
            /// </summary>
            HEAD_MSG_READ = 0x64,
            /// <summary>
            /// 功能测试
            /// </summary>
            HEAD_FUNC_TEST = 0x65,
            /// <summary>
            /// 芯片专有功能操作
            /// </summary>
            HEAD_CHIP_OPERATE = 0xF1,
            /// <summary>
            /// 板卡内部调试
            /// </summary>
            HEAD_INNER_DEBUG = 0xF2,
        }
        #endregion

        #region 参数设置功能
        // 参数设置功能分为获取“设置参数命令”和检查“设置结果响应”两部分，均以板卡协议为准
        // 此处举例需要时，以两个数据结果1234和12345为例（即十六进制数：0x4D2和0x3039）
        /// <summary>
        /// 获取设置采样数量命令
        /// 备注
        /// 以12345采样数量为例：<para/>
        /// 报文为： 63 01 04 00 00 30 39 CL CH<para/>
        /// 其中： 63为数据帧头，01为功能号，04为数据长度，00 00 30 39为表示12345的采样数量，CL CH为报文校验码
        /// </summary>
        /// <param name="len">采样个数总长度</param>
        /// <returns></returns>
        public static byte[] GetSetCollectLengthCommand(uint len)
        {
            return GetParamSetCommand(ParamSet.SET_COLLECT_LENGTH, len, sizeof(uint));
        }
        /// <summary>
        /// 获取设置HENC分辨率命令
        /// </summary>
        /// <param name="resolution">HENC分辨率</param>
        /// <returns></returns>
        public static byte[] GetSetHEncResolutionCommand(uint resolution)
        {
            return GetParamSetCommand(ParamSet.SET_HENC_RESOLUTION, resolution, sizeof(uint));
        }
        /// <summary>
        /// 获取设置MENC分辨率命令
        /// </summary>
        /// <param name="resolution">MENC分辨率</param>
        /// <returns></returns>
        public static byte[] GetSetMEncResolutionCommand(uint resolution)
        {
            return GetParamSetCommand(ParamSet.SET_MENC_RESOLUTION, resolution, sizeof(uint));
        }
        /// <summary>
        /// 获取设置芯片型号命令
        /// </summary>
        /// <param name="type">芯片型号</param>
        /// <returns></returns>
        public static byte[] GetSetChipTypeCommand(ushort type)
        {
            return GetParamSetCommand(ParamSet.SET_CHIP_TYPE, type, sizeof(ushort));
        }

        #region 参数设置枚举和方法
        /// <summary>
        /// 参数设置命令
        /// </summary>
        enum ParamSet : byte
        {
            /// <summary>
            /// 设置采样总个数
            /// </summary>
            SET_COLLECT_LENGTH = 0x01,
            /// <summary>
            /// 设置H传感器分辨率
            /// </summary>
            SET_HENC_RESOLUTION = 0x02,
            /// <summary>
            /// 设置M传感器分辨率
            /// </summary>
            SET_MENC_RESOLUTION = 0x03,
            /// <summary>
            /// 设置芯片型号
            /// </summary>
            SET_CHIP_TYPE = 0xFF,
        }
        /// <summary>
        /// 获取参数设置命令
        /// </summary>
        /// <param name="paramSet">参数设置命令</param>
        /// <param name="data">设置的数据</param>
        /// <param name="dataLen">设置数据长度</param>
        /// <returns></returns>
        static byte[] GetParamSetCommand(ParamSet paramSet, uint data, byte dataLen)
        {
            // The buffer holds 3 header bytes, dataLen data bytes and 2 CRC bytes, so for a uint
            // it is 9 bytes.
            byte[] command = new byte[dataLen + DATA_FRAME_LENGTH_BEYOND_DATA];
            // len counts the bytes that go into the CRC: the header plus the data, not the CRC
            // slots themselves.
            int len = dataLen + DATA_FRAME_LENGTH_BEFORE_DATA;

            command[0] = (byte)DataFrameHead.HEAD_PARAM_SET;    // 指定数据帧头
            command[1] = (byte)paramSet;    // 需要设置的参数
            command[2] = dataLen;   // 数据长度
            // The value is written big-endian, filling from the last data byte backwards. For
            // example, 12345 with 4 bytes gives 00 00 30 39 in bytes 3 to 6.
            for(int i = len - 1; i >= DATA_FRAME_LENGTH_BEFORE_DATA; i--)
            {
                // Only the low byte is kept on each step. With dataLen 2, a value above 0xFFFF
                // loses its upper bytes without any error.
                command[i] = (byte)data;
                data >>= 8; // 单字节移位
            }

            // CRC校验
            return GetCommandAfterCRC(command, len);
        }
        #endregion
        #endregion

        #region 消息读取功能
        //分为获取“消息读取命令”和检查“消息读取响应”两部分，均以板卡协议为准
        //此处举例需要时，以两个数据结果1234和12345为例（即十六进制数：0x4D2和0x3039）
        /// <summary>
        /// 获取读取采集数据个数命令
        /// 备注：<para />
        /// 报文为：64 01 00 +CL CH<para />
        /// 其中：64 为数据帧头；  01为功能号；   00为数据长度，无数据位；       CL CH为报文校验码
        /// </summary>
        /// <returns></returns>
        public static byte[] GetReadCollectNumCommand()
        {
            return GetMsgReadCommand(MsgRead.READ_COLLECT_NUM);
        }
        /// <summary>
        /// 获取读取采集数据中所设置的个数命令
        /// </summary>
        /// <returns></returns>
        public static byte[] GetReadCollectLengthCommand()
        {
            return GetMsgReadCommand(MsgRead.READ_COLLECT_LENGTH);
        }
        /// <summary>
        /// 获取读取采集状态命令
        /// </summary>
        /// <returns></returns>
        public static byte[] GetReadCollectStatusCommand()
        {
            return GetMsgReadCommand(MsgRead.READ_COLLECT_STATUS);    // 获取读取采集状态命令
        }
        /// <summary>
        /// 获取读取HEnc分辨率命令
        /// </summary>
        /// <returns></returns>
        public static byte[] GetReadHEncResolutionCommand()
        {
            return GetMsgReadCommand(MsgRead.READ_HENC_RESOLUTION);
        }
        /// <summary>
        /// 获取读取MEnc分辨率命令
        /// </summary>
        /// <returns></returns>
        public static byte[] GetReadMEncResolutionCommand()
        {
            return GetMsgReadCommand(MsgRead.READ_MENC_RESOLUTION);
        }
        /// <summary>
        /// 获取读取HEnc位置命令
        /// </summary>
        /// <returns></returns>
        public static byte[] GetReadHEncPosCommand()
        {
            return GetMsgReadCommand(MsgRead.READ_HENC_POS);
        }
        /// <summary>
        /// 获取读取MEnc位置命令
        /// </summary>
        /// <returns></returns>
        public static byte[] GetReadMEncPosCommand()
        {
            return GetMsgReadCommand(MsgRead.READ_MENC_POS);
        }
        /// <summary>
        /// 获取读取H-MEnc位置命令
        /// </summary>
        /// <returns></returns>
        public static byte[] GetReadHMEncPosCommand()
        {
            return GetMsgReadCommand(MsgRead.READ_H_MENC_POS);
        }
        /// <summary>
        /// 获取读取HEnc位置缓存数据命令
        /// </summary>
        /// <returns></returns>
        public static byte[] GetReadHEncPosBufferCommand(byte addr)
        {
            return GetMsgReadCommand(MsgRead.READ_HENC_POS_BUFFER, addr);
        }
        /// <summary>
        /// 获取读取MEnc位置缓存命令
        /// </summary>
        /// <returns></returns>
        public static byte[] GetReadMEncPosBufferCommand(byte addr)
        {
            return GetMsgReadCommand(MsgRead.READ_MENC_POS_BUFFER, addr);
        }
        /// <summary>
        /// 获取读取RS485通信采集缓存数据命令
        /// </summary>
        /// <returns></returns>
        public static byte[] GetReadRS485DataCommand()
        {
            return GetMsgReadCommand(MsgRead.READ_RS485_DATA);
        }
        /// <summary>
        /// 获取读取角度差矫正采集状态命令
        /// </summary>
        /// <returns></returns>
        public static byte[] GetReadAngleDiffCalStatusCommand()
        {
            return GetMsgReadCommand(MsgRead.READ_ANGLE_DIFF_CAL_STATUS);
        }
        /// <summary>
        /// 获取读取角度差矫正采集数据命令
        /// </summary>
        /// <returns></returns>
        public static byte[] GetReadAngleDiffCalDataCommand()
        {
            return GetMsgReadCommand(MsgRead.READ_ANGLE_DIFF_CAL_DATA);
        }
        /// <summary>
        /// 获取读连接消息命令
        /// </summary>
        /// <returns></returns>
        public static byte[] GetReadConnectMsgCommand()
        {
            return GetMsgReadCommand(MsgRead.READ_CONNECT_MSG);
        }
        /// <summary>
        /// 获取读取芯片型号命令
        /// </summary>
        /// <returns></returns>
        public static byte[] GetReadChipTypeCommand()
        {
            return GetMsgReadCommand(MsgRead.READ_CHIP_TYPE);
        }

        #region 消息读取枚举和方法
        /// <summary>
        /// 消息读取命令
        /// </summary>
        enum MsgRead : byte
        {
            /// <summary>
            /// 读采集数据个数
            /// </summary>
            READ_COLLECT_NUM = 0x01,
            /// <summary>
            /// 读设置采样总个数
            /// </summary>
            READ_COLLECT_LENGTH = 0x02,
            /// <summary>
            /// 读采集状态
            /// </summary>
            READ_COLLECT_STATUS = 0x03,
            /// <summary>
            /// 读H传感器分辨率
            /// </summary>
            READ_HENC_RESOLUTION = 0x04,
            /// <summary>
            /// 读M传感器分辨率
            /// </summary>
            READ_MENC_RESOLUTION = 0x05,
            /// <summary>
            /// 读H传感器位置
            /// </summary>
            READ_HENC_POS = 0x06,
            /// <summary>
            /// 读M传感器位置
            /// </summary>
            READ_MENC_POS = 0x07,
            /// <summary>
            /// 读H-M传感器位置（同一芯片内部）
            /// </summary>
            READ_H_MENC_POS = 0x08,
            /// <summary>
            /// 读H传感器位置缓存数据，一次读完
            /// </summary>
            READ_HENC_POS_BUFFER = 0x09,
            /// <summary>
            /// 读M传感器位置缓存数据，一次读完
            /// </summary>
            READ_MENC_POS_BUFFER = 0x0A,
            /// <summary>
            /// 读芯片RS485通信的缓存数据
            /// </summary>
            READ_RS485_DATA = 0x0B,
            /// <summary>
            /// 读角度差矫正采集状态
            /// </summary>
            READ_ANGLE_DIFF_CAL_STATUS = 0x0C,
            /// <summary>
            /// 读角度差矫正采集数据
            /// </summary>
            READ_ANGLE_DIFF_CAL_DATA = 0x0D,
            /// <summary>
            /// 连接消息
            /// </summary>
            READ_CONNECT_MSG = 0xAA,
            /// <summary>
            /// 读取芯片型号
            /// </summary>
            READ_CHIP_TYPE = 0xFF,
        }
        /// <summary>
        /// 获取消息读取命令
        /// </summary>
        /// <param name="msgRead">消息读取功能</param>
        /// <param name="data">传入数据，包含：要读取的数据长度、地址信息</param>
        /// <returns></returns>
        static byte[] GetMsgReadCommand(MsgRead msgRead, params byte[] data)
        {
            int dataLen = data.Length;
            // A read with no extra data is 5 bytes long: 64, the function code, 00, and the CRC
            // low and high bytes.
            byte[] command = new byte[DATA_FRAME_LENGTH_BEYOND_DATA + dataLen];

            command[0] = (byte)DataFrameHead.HEAD_MSG_READ;     // 指定数据帧头
            command[1] = (byte)msgRead; // 需要查询的功能
            // The length is cast to a byte, so passing more than 255 data bytes would write a
            // wrong length, and the CRC would then cover the wrong span.
            command[2] = (byte)dataLen; // 数据长度，无数据内容时为0
            for(int i=0;i<dataLen;i++)
            {
                command[i+DATA_FRAME_LENGTH_BEFORE_DATA] = data[i]; // 传入数据装入
            }

            // CRC校验
            return GetCommandAfterCRC(command, DATA_FRAME_LENGTH_BEFORE_DATA + command[2]);
        }
        #endregion
        #endregion

        #region 功能测试功能
        /// <summary>
        /// 获取启动板卡采样命令命令
        /// 可获取开始和结束采样命令，通过isStart指定，isStart为true时是开始采样，否则为结束采样
        /// 备注：<para />
        /// 报文为：65 01 01 01 + CL CH   （开启采集）<para />
        /// 报文为：65 01 01 00 + CL CH   （关闭采集）<para />
        /// 其中：65 为数据帧头；  01为功能号；   01为数据长度；    01表示开启采集，00表示关闭采集；   CL CH为报文校验码
        /// </summary>
        /// <param name="isStart">是否开启采样</param>
        /// <returns></returns>
        public static byte[] GetStartCollectCommand(bool isStart)
        {
            return GetFuncTestCommand(FuncTest.START_COLLECT, isStart);
        }
        /// <summary>
        /// 获取启动ACC校准命令
        /// </summary>
        /// <param name="isStart">是否开启</param>
        /// <returns></returns>
        public static byte[] GetStartAccCatchCommand(bool isStart)
        {
            return GetFuncTestCommand(FuncTest.START_ACC_CATCH, isStart);
        }
        /// <summary>
        /// 开始角度差矫正命令
        /// </summary>
        /// <param name="isStart">是否开启</param>
        /// <returns></returns>
        public static byte[] GetStartAngleDiffCalCommand(bool isStart)
        {
            return GetFuncTestCommand(FuncTest.START_ANGLE_DIFF_CAL, isStart);
        }
        /// <summary>
        /// 获取启动角度差校准命令
        /// </summary>
        /// <param name="isStart">是否开启采样</param>
        /// <param name="corrLevel">指定校正等级，默认为非指定</param>
        /// <returns></returns>
        public static byte[] GetStartAngleDiffCalibCommand(bool isStart, byte corrLevel = 0xFF)
        {
            // 0xFF is used to mean "no level given" and produces the short frame with no level
            // byte. Because of that, level 0xFF itself cannot be sent.
            if(corrLevel == 0xFF)
            {
                return GetFuncTestCommand(FuncTest.START_WRITE_ANGLE_DIFF_DATA, isStart);
            }
            // With a level given, the frame carries the flag at index 3 and the level at index 4,
            // and the length byte is 2.
            return GetFuncTestCommand(FuncTest.START_WRITE_ANGLE_DIFF_DATA, isStart, corrLevel);
        }
        /// <summary>
        /// 功能测试命令
        /// <para />
        /// 注意：开启和关闭功能均可使用，isStart参数用于标识启动或关闭
        /// </summary>
        enum FuncTest : byte
        {
            /// <summary>
            /// 启动采集
            /// </summary>
            START_COLLECT = 0x01,
            /// <summary>
            /// 启动ACC校准
            /// </summary>
            START_ACC_CATCH = 0x02,
            /// <summary>
            /// 获取角度误差矫正数据
            /// </summary>
            START_ANGLE_DIFF_CAL = 0x03,
            /// <summary>
            /// 写入角度误差矫正数据
            /// </summary>
            START_WRITE_ANGLE_DIFF_DATA = 0x04,
        }
        /// <summary>
        /// 获取功能测试命令
        /// </summary>
        /// <param name="funcTest">功能测试</param>
        /// <param name="isStart">是否启动该测试功能</param>
        /// <returns></returns>
        static byte[] GetFuncTestCommand(FuncTest funcTest, bool isStart, params byte[] data)
        {
            int dataLen = data.Length;
            // The extra byte is the on/off flag at index 3. It comes before any caller data and is
            // counted in the length byte.
            byte[] command = new byte[DATA_FRAME_LENGTH_BEYOND_DATA + dataLen + 1];

            command[0] = (byte)DataFrameHead.HEAD_FUNC_TEST;    // 指定数据帧头
            command[1] = (byte)funcTest;    // 选择功能测试种类
            // The length byte counts the flag too, so a plain start or stop frame reads 65 01 01
            // 01 plus the CRC.
            command[2] = (byte)(dataLen + 1);   // 数据长度
            command[3] = (byte)(isStart ? 1 : 0);   // 1为开启，0为关闭
            for(int i=0;i<dataLen;i++)
            {
                command[4+i] = data[i];
            }

            // CRC校验
            return GetCommandAfterCRC(command, DATA_FRAME_LENGTH_BEFORE_DATA + command[2]);
        }
        #endregion

        #region 芯片专有功能操作
        // 此功能分为“命令”和“响应”，其中：
        // 命令：获取芯片操作命令帧，其中：HEAD = HEAD_CHIP_OPERATE；FUNC = 对应芯片操作方式
        // 响应：检查芯片操作命令响应帧，其中：HEAD = HEAD_CHIP_OPERATE；FUNC = 对应芯片操作方式
        /// <summary>
        /// 读取角度命令命令
        /// 备注：
        /// <para/> 报文为： F1 01 00 CL CH<para />
        /// 其中：F1为数据帧头，01为功能号，00为数据长度，CL CH为报文校验码
        /// </summary>
        /// <returns></returns>
        public static byte[] GetReadAngleCommand()
        {
            return GetReadAngleAboutCommand(ChipOperate.READ_ANGLE);
        }
        /// <summary>
        /// 获取读取传感器信息命令
        /// </summary>
        /// <param name="addr">传入的地址值，范围：0~32767</param>
        /// <returns></returns>
        public static byte[] GetReadRegCommand(ushort addr)
        {
            int dataLen = 2;    // 数据长度
            byte[] command = new byte[DATA_FRAME_LENGTH_BEYOND_DATA + dataLen];

            command[0] = (byte)DataFrameHead.HEAD_CHIP_OPERATE; // 指定数据帧头
            command[1] = (byte)ChipOperate.READ_REG;    // 指定功能码，此处为读寄存器命令
            command[2] = (byte)dataLen; // 数据长度
            // The address is written big-endian into bytes 3 and 4, as in GetWriteRegCommand, so
            // the whole range up to 32767 is sent.
            for(int i=dataLen-1;i>=0;i--)
            {
                command[3+i] = (byte)addr;  // 指定读取寄存器地址
                addr >>= 8; // 移位
            }
            return GetCommandAfterCRC(command, DATA_FRAME_LENGTH_BEFORE_DATA + command[2]);
        }
        /// <summary>
        /// 获取写传感器
        /// </summary>
        /// <param name="addr">传入的地址值，范围：0~32767</param>
        /// <param name="data">传入的数据值</param>
        /// <returns></returns>
        public static byte[] GetWriteRegCommand(ushort addr, byte data)
        {
            int dataLen = 2;    // 数据长度
            // The buffer has room for a 2-byte address and a 1-byte value, so the data part is 3
            // bytes and the whole frame is 8 bytes.
            byte[] command = new byte[DATA_FRAME_LENGTH_BEYOND_DATA + dataLen + 1];

            command[0] = (byte)DataFrameHead.HEAD_CHIP_OPERATE; // 指定数据帧头
            command[1] = (byte)ChipOperate.WRITE_REG;   // 指定功能码，此处为写寄存器命令
            // The length byte is 3 because it covers the address and the value together.
            command[2] = (byte)(dataLen + 1); // 数据长度
            // The address is written big-endian into bytes 3 and 4. For example, address 0x1234
            // becomes 12 34.
            for(int i=dataLen-1;i>=0;i--)
            {
                command[3+i] = (byte)addr;  // 写入指定地址
                addr >>= 8; // 移位
            }
            // The value goes right after the address, at index 5, before the CRC that starts at
            // index 6.
            command[3+dataLen] = data;  //写非易失寄存器并同时写SRAM将生效
            return GetCommandAfterCRC(command, DATA_FRAME_LENGTH_BEFORE_DATA + command[2]);
        }
        /// <summary>
        /// 获取写MTP寄存器字节命令
        /// </summary>
        /// <param name="addr">MTP地址值：0~31</param>
        /// <param name="data">需要写入的值</param>
        /// <returns></returns>
        public static byte[] GetWriteMTPCommand(byte addr, byte data)
        {
            int dataLen = 2;    // 数据长度
            byte[] command = new byte[DATA_FRAME_LENGTH_BEYOND_DATA + dataLen];

            command[0] = (byte)DataFrameHead.HEAD_CHIP_OPERATE; // 指定数据帧头
            command[1] = (byte)ChipOperate.WRITE_MTP;   // 指定功能码，此处为写MTP寄存器命令
            command[2] = (byte)dataLen; // 数据长度
            // The address is sent as given. A value outside 0 to 31 is not checked here.
            command[3] = addr;  //要写MTP的地址（范围：0~31）
            command[4] = data;  // 需要写入的值
            return GetCommandAfterCRC(command, DATA_FRAME_LENGTH_BEFORE_DATA + command[2]);
        }
        /// <summary>
        /// 获取读取指定寄存器命令
        /// </summary>
        /// <param name="regId">寄存器ID</param>
        /// <returns></returns>
        public static byte[] GetReadSpecificRegCommand(KTH78_RegIdEnum regId)
        {
            int dataLen = 1;    // 数据长度
            byte[] command = new byte[DATA_FRAME_LENGTH_BEYOND_DATA + dataLen];

            command[0] = (byte)DataFrameHead.HEAD_CHIP_OPERATE; // 指定数据帧头
            command[1] = (byte)ChipOperate.READ_SPECIFIC_REG;   // 指定功能码，此处为读取指定寄存器命令
            command[2] = (byte)dataLen; // 数据长度
            command[3] = (byte)regId;    // 指定寄存器ID号
            return GetCommandAfterCRC(command, DATA_FRAME_LENGTH_BEFORE_DATA + command[2]);
        }
        /// <summary>
        /// 获取写指定寄存器命令
        /// 备注：写并同时完成SRAM和MTP/NVRAM的更新
        /// </summary>
        /// <param name="regId">寄存器ID</param>
        /// <param name="data">寄存器数据：请匹配寄存器数据位数</param>
        /// <returns></returns>
        public static byte[] GetWriteSpecificRegCommand(KTH78_RegIdEnum regId, uint data)
        {
            // The data part is 5 bytes: the register ID followed by a 4-byte value, no matter how
            // many bits the register really uses.
            int dataLen = sizeof(uint) + 1;    // 数据长度包含寄存器ID + 数据位数
            byte[] command = new byte[DATA_FRAME_LENGTH_BEYOND_DATA + dataLen];

            command[0] = (byte)DataFrameHead.HEAD_CHIP_OPERATE; // 指定数据帧头
            command[1] = (byte)ChipOperate.WRITE_SPECIFIC_REG;  //指定功能码，此处为写指定寄存器命令
            command[2] = (byte)dataLen; // 数据长度
            command[3] = (byte)regId;    // 指定寄存器ID号
            // The value is written big-endian into bytes 4 to 7. For example, 0x4D2 becomes 00 00
            // 04 D2.
            for (int i = sizeof(uint) - 1; i >= 0; i--)
            {
                command[4 + i] = (byte)data;   // 写入数据转换
                data >>= 8; //移位
            }
            return GetCommandAfterCRC(command, DATA_FRAME_LENGTH_BEFORE_DATA + command[2]);
        }
        /// <summary>
        /// 获取写指定寄存器命令
        /// 备注：仅写MTP/NVRAM的更新，而非SRAM
        /// </summary>
        /// <param name="regId">寄存器ID</param>
        /// <param name="data">寄存器数据：请匹配寄存器数据位数</param>
        /// <returns></returns>
        public static byte[] GetWriteSpecificMTPCommand(KTH78_RegIdEnum regId, uint data)
        {
            // This uses the same 5-byte layout as the write-register command above. Only the
            // function code is different.
            int dataLen = sizeof(uint) + 1;    // 数据长度包含寄存器ID + 数据位数
            byte[] command = new byte[DATA_FRAME_LENGTH_BEYOND_DATA + dataLen];

            command[0] = (byte)DataFrameHead.HEAD_CHIP_OPERATE; // 指定数据帧头
            command[1] = (byte)ChipOperate.WRITE_SPECIFIC_MTP;  // 指定功能码，此处为写指定寄存器命令
            command[2] = (byte)dataLen; // 数据长度
            command[3] = (byte)regId;    // 指定寄存器ID号
            for (int i = sizeof(uint) - 1; i >= 0; i--)
            {
                command[4 + i] = (byte)data;   // 写入数据转换
                data >>= 8; //移位
            }
            return GetCommandAfterCRC(command, DATA_FRAME_LENGTH_BEFORE_DATA + command[2]);
        }
        /// <summary>
        /// 获取读取PWM变换过来的角度命令
        /// <para /> 备注：需要传感器已配置为PWM模式，否则返回0
        /// </summary>
        /// <returns></returns>
        public static byte[] GetReadPWMAngleCommand()
        {
            return GetReadAngleAboutCommand(ChipOperate.READ_PWM_ANGLE);
        }
        /// <summary>
        /// 芯片操作枚举
        /// </summary>
        enum ChipOperate : byte
        {
            /// <summary>
            /// 读取角度数据
            /// </summary>
            READ_ANGLE = 0x01,
            /// <summary>
            /// 读取传感器信息
            /// </summary>
            READ_REG = 0x02,
            /// <summary>
            /// 写传感器
            /// </summary>
            WRITE_REG = 0x03,
            /// <summary>
            /// 写MTP寄存器字节
            /// </summary>
            WRITE_MTP = 0x04,
            /// <summary>
            /// 读角度旋转数量
            /// </summary>
            READ_REVOLUTION_COUNT = 0x05,
            /// <summary>
            /// 读取10bit格雷码数据
            /// </summary>
            READ_CYCLE_COUNT = 0x06,
            /// <summary>
            /// 读取16bit角度错误码
            /// </summary>
            READ_ANGLE_STATUS = 0x07,
            /// <summary>
            /// 读取所有角度
            /// </summary>
            READ_ALL_ANGLE_DATA = 0x08,
            /// <summary>
            /// 读取指定寄存器
            /// </summary>
            READ_SPECIFIC_REG = 0x09,
            /// <summary>
            /// 写指定寄存器
            /// </summary>
            WRITE_SPECIFIC_REG = 0x0A,
            /// <summary>
            /// 写指定寄存器，只对MTP / NVRAM进行更新，而不对SRAM进行更新
            /// </summary>
            WRITE_SPECIFIC_MTP = 0x0B,
            /// <summary>
            ///  读取PWM变换过来的角度
            /// </summary>
            READ_PWM_ANGLE = 0x0C,
        }
        #region 内部函数集合
        /// <summary>
        /// 获取读角度相关命令命令
        /// 报文为： F1 01 00 CL CH<para />
        /// 其中：F1为数据帧头，01为功能号，00为数据长度，CL CH为报文校验码
        /// </summary>
        /// <param name="chipOperate">芯片操作方式</param>
        /// <returns></returns>
        private static byte[] GetReadAngleAboutCommand(ChipOperate chipOperate)
        {
            // The frame has no data, so it is only 5 bytes: 3 header bytes and 2 CRC bytes.
            byte[] command = new byte[DATA_FRAME_LENGTH_BEYOND_DATA];

            command[0] = (byte)DataFrameHead.HEAD_CHIP_OPERATE; // 指定数据帧头
            command[1] = (byte)chipOperate;    // 指定功能码
            command[2] = 0x00;    // 数据长度为0
            // The CRC covers just the 3 header bytes and is written into indexes 3 and 4.
            return GetCommandAfterCRC(command, DATA_FRAME_LENGTH_BEFORE_DATA);  // CRC校验
        }
        #endregion
        #endregion

        #region 板卡内部调试功能
        // 此功能分为“命令”和“响应”，其中：
        // 命令：获取板卡内部调试命令帧，其中：HEAD = HEAD_INNER_DEBUG；FUNC = 对应内部调试功能
        // 响应：检查内部调试命令响应帧，其中：HEAD = HEAD_INNER_DEBUG；FUNC = 对应内部调试功能
        /// <summary>
        /// 获取SPI透传命令
        /// </summary>
        /// <param name="spiCommand">带透传的SPI命令</param>
        /// <returns></returns>
        public static byte[] GetSPITransmitCommand(byte[] spiCommand)
        {
            int dataLen = spiCommand.Length;    // 数据长度
            // The SPI bytes are copied as they are. The length byte is a single byte, so a payload
            // over 255 bytes would misstate its own length.
            byte[] command = new byte[DATA_FRAME_LENGTH_BEYOND_DATA + dataLen];

            command[0] = (byte)DataFrameHead.HEAD_INNER_DEBUG;  // 指定数据帧头
            command[1] = (byte)InnerDebug.SPI_TRANSMIT; // 指定功能码，此处为SPI透传命令
            command[2] = (byte)dataLen; // 数据长度
            for (int i = 0; i < dataLen; i++)
            {
                command[3+i] = spiCommand[i];   // 数据内容
            }
            // The CRC span follows the length byte. For an empty spiCommand this gives a 5-byte
            // frame.
            return GetCommandAfterCRC(command, DATA_FRAME_LENGTH_BEFORE_DATA + command[2]);
        }
        /// <summary>
        /// 获取清空RS-485缓存命令
        /// </summary>
        /// <returns></returns>
        public static byte[] GetClearRS485BufferCommand()
        {
            return GetNonDataDebugCommand(InnerDebug.CLEAR_RS485_BUFFER);
        }
        /// <summary>
        /// 获取打印RS-485位置命令
        /// </summary>
        /// <returns></returns>
        public static byte[] GetPrintRS485PosCommand()
        {
            return GetNonDataDebugCommand(InnerDebug.PRINT_RS485_POS);
        }
        /// <summary>
        /// 获取启用写寄存器命令
        /// </summary>
        /// <returns></returns>
        public static byte[] GetWriteRegEnableCommand()
        {
            return GetNonDataDebugCommand(InnerDebug.WRITE_REG_ENABLE);
        }
        /// <summary>
        /// 获取设置OUT_SEL[1:0]命令
        /// </summary>
        /// <param name="a1a0">传入值：0、1、2、3</param>
        /// <returns></returns>
        public static byte[] GetSetA1A0Command(byte a1a0)
        {
            int dataLen = 1;    // 数据长度
            byte[] command = new byte[DATA_FRAME_LENGTH_BEYOND_DATA + dataLen];

            command[0] = (byte)DataFrameHead.HEAD_INNER_DEBUG;  // 指定数据帧头
            command[1] = (byte)InnerDebug.SET_A1A0; // 设置OUT_SEL[1:0]命令
            command[2] = (byte)dataLen; // 数据长度
            // The value is sent unchecked. The 0 to 3 range in the parameter comment is not
            // enforced here.
            command[3] = a1a0;  // 传送数据a1a0
            return GetCommandAfterCRC(command, DATA_FRAME_LENGTH_BEFORE_DATA + command[2]);
        }

        #region 命令枚举
        /// <summary>
        /// 内部调试命令
        /// </summary>
        enum InnerDebug : byte
        {
            /// <summary>
            /// SPI透传
            /// </summary>
            SPI_TRANSMIT = 0x01,
            /// <summary>
            /// 清空RS-485缓存
            /// </summary>
            CLEAR_RS485_BUFFER = 0x02,
            /// <summary>
            /// 打印RS-485位置
            /// </summary>
            PRINT_RS485_POS = 0x03,
            /// <summary>
            /// 启用写寄存器
            /// </summary>
            WRITE_REG_ENABLE = 0x04,
            /// <summary>
            /// 设置OUT_SEL[1:0]
            /// </summary>
            SET_A1A0 = 0x05,
        }
        #endregion
        /// <summary>
        /// 获取无数据时的调试命令，用于脉冲测试芯片引脚或截取数据
        /// </summary>
        /// <param name="innerDebug">调试命令</param>
        /// <returns></returns>
        private static byte[] GetNonDataDebugCommand(InnerDebug innerDebug)
        {
            // DATA_LENGTH_NON_DATA is 0, so the frame is 5 bytes: head, code, 00 and the CRC.
            byte[] command = new byte[DATA_FRAME_LENGTH_BEYOND_DATA + DATA_LENGTH_NON_DATA];
            command[0] = (byte)DataFrameHead.HEAD_INNER_DEBUG;  // 指定数据帧头
            command[1] = (byte)innerDebug;  // 指定功能码，此处为功能码
            command[2] = 00;    // 数据长度
            return GetCommandAfterCRC(command, DATA_FRAME_LENGTH_BEFORE_DATA);
        }
        #endregion

        #region 响应帧检查
        /// <summary>
        /// 检查板卡是否设置采集长度成功
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsSetCollectLengthOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_PARAM_SET, ParamSet.SET_COLLECT_LENGTH);
        }
        /// <summary>
        /// 检查板卡是否设置HEnc分辨率成功
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsSetHEncResolutionOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_PARAM_SET, ParamSet.SET_HENC_RESOLUTION);
        }
        /// <summary>
        /// 检查板卡是否设置MEnc分辨率成功
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsSetMEncResolutionOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_PARAM_SET, ParamSet.SET_MENC_RESOLUTION);
        }
        /// <summary>
        /// 检查板卡是否设置芯片型号成功
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsSetChipTypeOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_PARAM_SET, ParamSet.SET_CHIP_TYPE);
        }

        /// <summary>
        /// 检查板卡是否成功读取了采集个数
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadCollectNumOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_MSG_READ, MsgRead.READ_COLLECT_NUM);
        }
        /// <summary>
        /// 检查板卡是否成功读取了采集中设置的采样深度
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadCollectLengthOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_MSG_READ, MsgRead.READ_COLLECT_LENGTH);
        }
        /// <summary>
        /// 检查板卡是否成功读取了采集状态
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadCollectStatusOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_MSG_READ, MsgRead.READ_COLLECT_STATUS);
        }
        /// <summary>
        /// 检查板卡是否成功读取HEnc分辨率
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadHEncResolutionOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_MSG_READ, MsgRead.READ_HENC_RESOLUTION);
        }
        /// <summary>
        /// 检查板卡是否成功读取MEnc分辨率
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadMEncResolutionOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_MSG_READ, MsgRead.READ_MENC_RESOLUTION);
        }
        /// <summary>
        /// 检查板卡是否成功读取HEnc位置数据
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadHEncPosOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_MSG_READ, MsgRead.READ_HENC_POS);
        }
        /// <summary>
        /// 检查板卡是否成功读取MEnc位置数据
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadMEncPosOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_MSG_READ, MsgRead.READ_MENC_POS);
        }
        /// <summary>
        /// 检查板卡是否成功读取H-MEnc位置数据
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadHMEncPosOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_MSG_READ, MsgRead.READ_H_MENC_POS);
        }
        /// <summary>
        /// 检查板卡是否成功读取了HEnc位置缓存数据
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadHEncPosBufferOK(byte[] response)
        {
            // The position buffer reply has a fixed 4099-byte payload, so the frame's own length
            // byte is ignored when this is checked.
            return IsCheckResponseOK(response, DataFrameHead.HEAD_MSG_READ, MsgRead.READ_HENC_POS_BUFFER, DATA_LENGTH_POS_BUFFER);
        }
        /// <summary>
        /// 检查板卡是否成功读取了MEnc位置缓存数据
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadMEncPosBufferOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_MSG_READ, MsgRead.READ_MENC_POS_BUFFER, DATA_LENGTH_POS_BUFFER);
        }
        /// <summary>
        /// 检查板卡是否成功读取了RS485数据
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadRS485DataOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_MSG_READ, MsgRead.READ_RS485_DATA);
        }
        /// <summary>
        /// 检查板卡是否成功读取了角度差矫正状态
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadAngleDiffCalStatusOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_MSG_READ, MsgRead.READ_ANGLE_DIFF_CAL_STATUS);
        }
        /// <summary>
        /// 检查板卡是否成功读取了角度差矫正数据
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadAngleDiffCalDataOK(byte[] response)
        {
            // The angle-difference reply has a fixed 512-byte payload and is checked the same way
            // as the position buffer.
            return IsCheckResponseOK(response, DataFrameHead.HEAD_MSG_READ, MsgRead.READ_ANGLE_DIFF_CAL_DATA, DATA_LENGTH_ANGLE_DIFF);
        }
        /// <summary>
        /// 检查板卡是否成功读取连接消息
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadConnectMsgOK(byte[] response)
        {
            // The connect reply must carry exactly one data byte. That makes the frame 6 bytes,
            // with the CRC at indexes 4 and 5.
            return IsCheckResponseOK(response, DataFrameHead.HEAD_MSG_READ, MsgRead.READ_CONNECT_MSG, 1);
        }
        /// <summary>
        /// 检查板卡是否成功读取芯片型号
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadChipTypeOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_MSG_READ, MsgRead.READ_CHIP_TYPE);
        }

        /// <summary>
        /// 检查板卡是否成功设置了开启或关闭采集
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsStartCollectOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_FUNC_TEST, FuncTest.START_COLLECT);
        }
        /// <summary>
        /// 检查板子是否成功开启ACC校准
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsStartAccCatchOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_FUNC_TEST, FuncTest.START_ACC_CATCH);
        }
        /// <summary>
        /// 检查板子是否成功开启了角度字差矫正
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsStartAngleDiffCalOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_FUNC_TEST, FuncTest.START_ANGLE_DIFF_CAL);
        }
        /// <summary>
        /// 检查板子是否成功启动角度误差校准
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsStartAngleDiffCalibOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_FUNC_TEST, FuncTest.START_WRITE_ANGLE_DIFF_DATA);
        }

        /// <summary>
        /// 检查是否成功读取角度
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadAngleOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_CHIP_OPERATE, ChipOperate.READ_ANGLE);
        }
        /// <summary>
        /// 检查板卡是否成功读取寄存器
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadRegOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_CHIP_OPERATE, ChipOperate.READ_REG);
        }
        /// <summary>
        /// 检查板卡是否成功写寄存器
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsWriteRegOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_CHIP_OPERATE, ChipOperate.WRITE_REG);
        }
        /// <summary>
        /// 检查板卡是否成功写MTP寄存器
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsWriteMTPOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_CHIP_OPERATE, ChipOperate.WRITE_MTP);
        }
        /// <summary>
        /// 检查板卡是否成功读取角度旋转数
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadRevolutionCountOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_CHIP_OPERATE, ChipOperate.READ_REVOLUTION_COUNT);
        }
        /// <summary>
        /// 检查板卡是否成功读取格雷码
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadCycleCountOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_CHIP_OPERATE, ChipOperate.READ_CYCLE_COUNT);
        }
        /// <summary>
        /// 检查板卡是否成功读取角度错误码
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadAngleStatusOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_CHIP_OPERATE, ChipOperate.READ_ANGLE_STATUS);
        }
        /// <summary>
        /// 检查板卡是否成功读取所有角度
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadAllAngleDataOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_CHIP_OPERATE, ChipOperate.READ_ALL_ANGLE_DATA);
        }
        /// <summary>
        /// 检查板卡是否成功读取指定寄存器
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadSpecificRegOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_CHIP_OPERATE, ChipOperate.READ_SPECIFIC_REG);
        }
        /// <summary>
        /// 检查板卡是否成功写入指定寄存器
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsWriteSpecificRegOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_CHIP_OPERATE, ChipOperate.WRITE_SPECIFIC_REG);
        }
        /// <summary>
        /// 检查板卡是否成功写入指定MTP寄存器
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsWriteSpecificMTPOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_CHIP_OPERATE, ChipOperate.WRITE_SPECIFIC_MTP);
        }
        /// <summary>
        /// 检查板卡是否成功读取PWM转换的角度
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsReadPWMAngleOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_CHIP_OPERATE, ChipOperate.READ_PWM_ANGLE);
        }
        /// <summary>
        /// 检查板卡是否成功读取透传
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsSPITransmitOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_INNER_DEBUG, InnerDebug.SPI_TRANSMIT);
        }
        /// <summary>
        /// 检查板卡是否成功读取清空RS485缓存
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsClearRS485BufferOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_INNER_DEBUG, InnerDebug.CLEAR_RS485_BUFFER);
        }
        /// <summary>
        /// 检查板卡是否成功读取打印RS485位置
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsPrintRS485PosOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_INNER_DEBUG, InnerDebug.PRINT_RS485_POS);
        }
        /// <summary>
        /// 检查板卡是否成功读取写寄存器使能
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsWriteRegEnableOK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_INNER_DEBUG, InnerDebug.WRITE_REG_ENABLE);
        }
        /// <summary>
        /// 检查板卡是否成功设置A1A0
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsSetA1A0OK(byte[] response)
        {
            return IsCheckResponseOK(response, DataFrameHead.HEAD_INNER_DEBUG, InnerDebug.SET_A1A0);
        }
        /// <summary>
        /// 检查响应帧
        /// </summary>
        /// <param name="response">传入的响应帧</param>
        /// <param name="frameHead">响应帧头</param>
        /// <param name="funcCase">命令码</param>
        /// <param name="dataLen">传入的数据长度，默认按响应帧的数据长度进行判定</param>
        /// <returns></returns>
        private static bool IsCheckResponseOK<TByte>(byte[] response, DataFrameHead frameHead, TByte funcCase, int dataLen = DATA_LENGTH_NON_DATA)
        {
            bool isOK = false;
            // 先检查是否过短
            if (response.Length < DATA_FRAME_LENGTH_BEYOND_DATA)
            {
                isOK = false;
            }
            else
            {
                // A dataLen of 0 means "trust the length byte the board sent"; fixed-size replies
                // pass their own length because response[2] is a single byte and cannot describe a
                // payload such as 4099 or 512 bytes.
                int resLen = dataLen == DATA_LENGTH_NON_DATA ? response[2] : dataLen;
                // The whole frame is the payload plus 5 bytes: head, function code and length
                // before it, two CRC bytes after it. For a payload of 4099, 4104 bytes must be
                // present.
                int respLen = resLen + DATA_FRAME_LENGTH_BEYOND_DATA;
                // 再检查是否符合头尾识别
                if (response.Length >= respLen)
                {
                    // Convert.ToByte on the generic enum goes through its underlying byte value.
                    // Every caller passes a byte-based enum, so the function code compares as a
                    // plain byte.
                    if (response[0] == (byte)frameHead && response[1] == Convert.ToByte(funcCase))
                    {
                        // 最后检查CRC校验符合
                        byte[] crc = CRC.GetCRC16(response, respLen - 2);
                        // The CRC is stored with the first returned byte before the second, the
                        // same order GetCommandAfterCRC writes it. Changing the order on one side
                        // only makes every reply fail.
                        if (crc[0] == response[respLen - 2] && crc[1] == response[respLen - 1])
                        {
                            isOK = true;
                        }
                    }
                }
            }
            return isOK;
        }
        /// <summary>
        /// 计算命令的CRC校验码并追加到命令尾部
        /// </summary>
        /// <param name="command">待校验的命令</param>
        /// <param name="len">参与校验的长度</param>
        /// <returns></returns>
        private static byte[] GetCommandAfterCRC(byte[] command, int len)
        {
            // The command buffer must already have 2 spare bytes after len, because the CRC is
            // written in place and the same array is returned.
            byte[] crc = CRC.GetCRC16(command, len);
            for (int i = 0; i < crc.Length; i++)
            {
                // The CRC bytes are written in the order GetCRC16 returns them, which is also the
                // order the frame comments show as CL CH.
                command[len + i] = crc[i];  // 校验码装入
            }
            return command;
        }
        #endregion

        #region 寄存器信息
        /// <summary>
        /// KTH78x8-Q00寄存器
        /// </summary>
        public enum KTH78_RegIdEnum : byte
        {
            /// <summary>
            /// 位置值
            /// </summary>
            Z,
            /// <summary>
            /// 增益调整
            /// </summary>
            GAIN_TRIM,
            /// <summary>
            /// X轴偏移
            /// </summary>
            XTRIM,
            /// <summary>
            /// Y轴偏移
            /// </summary>
            YTRIM,
            /// <summary>
            /// 预留寄存器D
            /// </summary>
            ZD,
            /// <summary>
            /// 预留寄存器L
            /// </summary>
            ZL,
            /// <summary>
            /// 60度一个周期
            /// </summary>
            PPT,
            /// <summary>
            /// ABZ分辨率
            /// </summary>
            ABZ_LIMIT,
            /// <summary>
            /// 磁场强度低阈值
            /// </summary>
            MGL,
            /// <summary>
            /// 磁场强度高阈值
            /// </summary>
            MGH,
            /// <summary>
            /// 磁极对数
            /// </summary>
            NPP,
            /// <summary>
            /// Z轴值旋转方向
            /// </summary>
            RD,
            /// <summary>
            /// 磁场滞后
            /// </summary>
            HYST,
            /// <summary>
            /// 过滤深度选择
            /// </summary>
            FILTER_DEEP,
            /// <summary>
            /// 所有寄存器数量
            /// </summary>
            REG_NUM,
        }

        #endregion
    }
}
