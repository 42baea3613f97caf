namespace MelbeTia
{
    // ButtonCCommon.h

    /* ---------------------------------------------------------------------------
     * ButtonCCommon
     * This class contains common I button definitions to be used throughout the
     * Wrapper library.
     */

    public class CommonDefs
    {
        public const string MOTO_BTN = "{BAFBC1A2BC3A4bfe9BBE147B0E341A180xbafbc1a2,0xbc3a0x4bfe{0x9b";
        public const string NONMOTO_BTN = "{6BCB32177E034B3CBDA0DDA9A6E8E4760xC3A4bfe1,0x4bfe1xAa7c{0xB9";
        public const string validFileNameChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789!#$%&'-@^_`{}~";
        public const string strLMP_1_2 = "cUN";
        public const string strLMP_2_2 = "AxA";

        public const int UDP_LENGTH = 32;
        public const int PAGE_SIZE = 32;
        public const int UDP_DATA_LENGTH = 28;
        public const int INVALID_SHANDLE = 0;
        public const int INVALID_FHANDLE = -1;

        public const int NUM_SECONDS_IN_DAY = 86400;

        /* ---------------------------------------------------------------------------
         * Dallas Semiconductor attempts to use standard 8 character Hex values as
         * family codes on their 1 Wire Product line.  The DS1994/DS1427 is a II based
         * Economy Clock and the family code is 0x04.  The DS1427 likes depth of memory so
         * the DS1996/DS1427 is a 64KB version of the DS1994/DS1327.  It has a FC of 0x0C.
         * The last version of the II Economy Clock is DS1963S also known as SHA-1.  It
         * has a family code of 0x18.*/

        public const int DS1994_FAMILY = 0x04;
        public const int DS1996_FAMILY = 0x0c;
        public const int DS1963_FAMILY = 0x18;
        public const int MAX_FAMILY_TYPE = 0x7F;

        /* ---------------------------------------------------------------------------
         * These numbers were selected based on the overall memory map structure
         * of the DS1994 and the Maxim Application Specific Requirements to confine
         * data access for specific partners.  We record the location of the serial
         * number within the file system (overall structure of customer namespace).
         * We will also reserve communities for each customer as a means of preventing
         * other people from deciphering the custom data in each file.*/

        public const int MAPF_VERSION_NUM_SZ = 6;
        public const int MAPF_DATA_SZ = 58;
        public const int MAPF_SN_START = 6;

        // Community = xyyz_wwww where x = Reserved Bit, y = Partner Bit
        // 'z' = Admin bit, 'w' = License Bits.  For Maxim Partners the license
        // bits byte number is indicated on the web page in the "Device Drivers and
        // Development Suites."

        // Allow 2 Maxim/Dallas communities

        public const int MAPF_COMMUNITY_START = 14;
        public const int MAPF_COMMUNITY_LEN = 2;
        public const int MAPF_USERID_START = 16;
        public const int MAPF_USERID_LEN = 10;
        public const int MAPF_PASSWORD = 26;
        public const int MAPF_PASSWORD_LEN = 8;


        /* ---------------------------------------------------------------------------
         * These numbers are related to the custom application memory that is
         * available to the battery mapping function. Specific commands for each customer
         * should correlate to the Reserved command function in the DS1994 and DS1996
         * datasheets.  Each file in the DS1996 has to be hardcoded in the hex file.
         * Therefore, the DS1996 was not chosen as the default one-wire component.
         * However, the DS1996e will be selected in late 1998, that will allow users
         * to change portions of the network based on components added and what the day
         * looks like as a file system.*/

        public const int NUM_WRITE_SCRATCH_CFG_BYTES = 3;
        public const int NUM_READ_SCRATCH_CFG_BYTES = 4;
        public const int NUM_COPY_SCRATCH_CFG_BYTES = 4;
        public const int NUM_READ_MEMORY_CFG_BYTES = 4;
        public const int CMD_READ_MEMORY = 0xF0;
        public const int CMD_WRITE_SCRATCH = 0x0F;
        public const int CMD_READ_SCRATCH = 0xAA;
        public const int CMD_COPY_SCRATCH = 0x55;
        public const int CMD_SKIP_ROM = 0xCC;
        public const int CMD_MATCH_ROM = 0x55;
        public const int CMD_ERASE_SCRATCH = 0xC3;
        public const int DS1994_SCRATCHPAD_SZ = 32;
        public const int MAX_ERR_MSG_SZ = 512;
        public const int SERIAL_NUM_SZ = 8;
        public const int MAX_FILENAME_LENGTH = 4;

        public const int MAX_FILE_DATA_SZ_1994_1963 = 420;
        public const int MAX_FILE_DATA_SZ_1996 = 0x1B91;

        /*---------------------------------------------------------------------------*/
        /* Note: port range is 0-15                                                  */
        /*---------------------------------------------------------------------------*/
        public const int MIN_PORT_NUM = 0;
        public const int MAX_PORT_NUM = 15;

        public ushort CRC16;
        public byte DOWCRC;

        // RTC Memory Registers
        // Status Register
        public const byte STATUS_REG_ADDR_LSB = 0x00;
        public const byte STATUS_REG_ADDR_MSB = 0x02;
        public const byte STATUS_REG_SZ = 0x01;
        public const byte STATUS_REG_OFFSET = 0x00;
        // Control Register
        public const byte CTRL_REG_ADDR_LSB = 0x01;
        public const byte CTRL_REG_ADDR_MSB = 0x02;
        public const byte CTRL_REG_SZ = 0x01;
        public const byte CTRL_REG_OFFSET = 0x01;
        // RTC Counter Registers
        public const byte RTC_CNTR_ADDR_LSB = 0x02;
        public const byte RTC_CNTR_ADDR_MSB = 0x02;
        public const byte RTC_CNTR_SZ = 0x05;
        public const byte RTC_CNTR_OFFSET = 0x02;
        // RTC Alarm Register 0
        public const byte RTC_ALARM_ADDR_LSB = 0x10;
        public const byte RTC_ALARM_ADDR_MSB = 0x02;
        public const byte RTC_ALARM_SZ = 0x05;
        public const byte RTC_ALARM_OFFSET = 0x10;
        // Interval Counter
        public const byte INTERVAL_CNTR_ADDR_LSB = 0x07;
        public const byte INTERVAL_CNTR_ADDR_MSB = 0x02;
        public const byte INTERVAL_CNTR_SZ = 0x05;
        public const byte INTERVAL_CNTR_OFFSET = 0x07;
        // Interval Alarm Register
        public const byte INTERVAL_ALARM_ADDR_LSB = 0x15;
        public const byte INTERVAL_ALARM_ADDR_MSB = 0x02;
        public const byte INTERVAL_ALARM_SZ = 0x05;
        public const byte INTERVAL_ALARM_OFFSET = 0x15;
        // Unallocated RTC Ram
        public readonly int[] dm = { 0, 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 365 };
        public const byte TIMEKEEPING_PG_ADDR_LSB = 0x00;
        public const byte TIMEKEEPING_PG_ADDR_MSB = 0x02;
        public const byte TIMEKEEPING_PG_SZ = 0x1E;

        public int[] in_overdrive = new int[2];

        public const int MIN_RETRY_CNT = 0;
        public const int DEFAULT_RETRY_CNT = 5;
        public const int MAX_RETRY_CNT = 10;
    }
}
