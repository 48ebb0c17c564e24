// Stand-in for zkemkeeper.CZKEMClass, the terminal maker's COM SDK (Windows only): the members that
// Startup.cs calls. It reads the terminal's records over TCP, one a line, tab-separated (stubs/device.js).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;

namespace zkemkeeper
{
    public class CZKEMClass
    {
        private string sIP;
        private int iPort;
        private int iLastError;//error code of the last connection, or 0
        private Queue<string[]> logs;//attendance records read to the memory
        private Queue<string[]> users;//users read to the memory

        //reads the terminal's records that have that many fields
        private Queue<string[]> Read(int iFields)
        {
            Queue<string[]> records = new Queue<string[]>();
            try
            {
                using (TcpClient client = new TcpClient(sIP, iPort))
                using (StreamReader reader = new StreamReader(client.GetStream()))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] fields = line.Split('\t');
                        if (fields.Length == iFields)
                        {
                            records.Enqueue(fields);
                        }
                    }
                }
                iLastError = 0;
            }
            catch (SocketException e)
            {
                iLastError = (int)e.SocketErrorCode;
            }
            return records;
        }

        /// <summary>
        /// Connect_Net only opens a connection, reads and discards every line, and closes it again,
        /// whereas the real SDK keeps a session open until Disconnect.
        /// </summary>
        public bool Connect_Net(string IPAdd, int Port)
        {
            sIP = IPAdd;
            iPort = Port;
            Read(0);
            return iLastError == 0;
        }

        /// <summary>
        /// RegEvent ignores both arguments, registers for no real-time events and always returns
        /// true, whereas the real SDK call subscribes to the terminal's live events.
        /// </summary>
        public bool RegEvent(int dwMachineNumber, int EventMask)
        {
            return true;
        }

        public bool GetLastError(ref int dwErrorCode)
        {
            dwErrorCode = iLastError;
            return true;
        }

        /// <summary>
        /// EnableDevice sends nothing to the terminal and always returns true, whereas the real SDK
        /// call locks or unlocks the terminal's keypad.
        /// </summary>
        public bool EnableDevice(int dwMachineNumber, bool bFlag)
        {
            return true;
        }

        //attendance line: enroll number, verify mode, in/out mode, date, time, work code
        public bool ReadGeneralLogData(int dwMachineNumber)
        {
            logs = Read(6);
            return logs.Count > 0;
        }

        public bool SSR_GetGeneralLogData(int dwMachineNumber, out string sEnrollNumber, out int dwVerifyMode, out int dwInOutMode,
            out int dwYear, out int dwMonth, out int dwDay, out int dwHour, out int dwMinute, out int dwSecond, ref int dwWorkCode)
        {
            sEnrollNumber = "";
            dwVerifyMode = dwInOutMode = dwYear = dwMonth = dwDay = dwHour = dwMinute = dwSecond = 0;
            if (logs.Count == 0)
            {
                return false;
            }
            string[] fields = logs.Dequeue();
            DateTime time = DateTime.Parse(fields[3] + " " + fields[4], CultureInfo.InvariantCulture);
            sEnrollNumber = fields[0];
            dwVerifyMode = int.Parse(fields[1]);
            dwInOutMode = int.Parse(fields[2]);
            dwYear = time.Year;
            dwMonth = time.Month;
            dwDay = time.Day;
            dwHour = time.Hour;
            dwMinute = time.Minute;
            dwSecond = time.Second;
            dwWorkCode = int.Parse(fields[5]);
            return true;
        }

        //user line: enroll number, name, password, privilege, enabled
        public bool ReadAllUserID(int dwMachineNumber)
        {
            users = Read(5);
            return iLastError == 0;
        }

        public bool SSR_GetAllUserInfo(int dwMachineNumber, out string sEnrollNumber, out string Name, out string Password, out int Privilege, out bool Enabled)
        {
            sEnrollNumber = Name = Password = "";
            Privilege = 0;
            Enabled = false;
            if (users.Count == 0)
            {
                return false;
            }
            string[] fields = users.Dequeue();
            sEnrollNumber = fields[0];
            Name = fields[1];
            Password = fields[2];
            Privilege = int.Parse(fields[3]);
            Enabled = bool.Parse(fields[4]);
            return true;
        }
    }
}
