/*
 * Holds one register's descriptive record (id, name, bit width, reset value and description),
 * which the constructor fills in and which stays publicly settable afterwards.
 */
using System;

namespace SensorControl.Common
{
    public class RegInformation
    {
        /// <summary>
        /// 寄存器ID
        /// </summary>
        public int Id { get;set; }
        /// <summary>
        /// 寄存器名称
        /// </summary>
        public string RegName { get; set; }
        /// <summary>
        /// 寄存器位数
        /// </summary>
        public int RegBitNum { get; set; }
        /// <summary>
        /// 寄存器复位值
        /// </summary>
        public UInt32 RegResetValue { get; set; }
        /// <summary>
        /// 寄存器描述
        /// </summary>
        public string RegDescription { get; set; }

        public RegInformation(int id, string regName, int regBitNum, UInt32 resetValue, string regDescription)
        {
            this.Id = id;
            this.RegName = regName;
            this.RegBitNum = regBitNum;
            // The reset value is stored unchanged as a 32-bit unsigned number; nothing here masks
            // it to RegBitNum bits.
            this.RegResetValue = resetValue;
            this.RegDescription = regDescription;
        }
    }
}
