using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.InteropServices;

namespace TestLibrary
{
    /// <summary>
    /// One SDK client and its connection state are shared by every call on this instance.
    /// </summary>
    public class Startup
    {
        //***************连接SDK*********************
        public zkemkeeper.CZKEMClass axCZKEM1 = new zkemkeeper.CZKEMClass(); 
        private bool bIsConnected = false;//the boolean value identifies whether the device is connected
        private int iMachineNumber = 1;//the serial number of the device.After connecting the device ,this value will be changed.
        //连接设备
        public async Task<object> Connect_Net(dynamic input)
        {
            string message = "";
            int idwErrorCode = 0;
            // The port arrives as a string; Convert.ToInt32 throws FormatException on non-numeric
            // text and turns a null string into 0.
            bIsConnected = axCZKEM1.Connect_Net((string)input.IP, Convert.ToInt32((string)input.Port));//输入参数：IP、端口号



            if (bIsConnected == true)
            {
                iMachineNumber = 1;//In fact,when you are using the tcp/ip communication,this parameter will be ignored,that is any integer will all right.Here we use 1.
                axCZKEM1.RegEvent(iMachineNumber, 65535);//Here you can register the realtime events that you want to be triggered(the parameters 65535 means registering all)
                // "1" tells the caller the connection succeeded; any other text is an error
                // message.
                message = "1";
            }
            else
            {
                axCZKEM1.GetLastError(ref idwErrorCode);

                message = "Unable to connect the device,ErrorCode=" + idwErrorCode.ToString();
            }

            return message;

        }
        //获取考勤数据
        public async Task<object> GetGeneralLogData(dynamic input)
        {
            string message = "";
            if (bIsConnected == false)
            {
                // Connect_Net contains no await, so it runs to completion before this line
                // returns; its result message is not used here.
                Connect_Net(input);
            }
           
            int idwErrorCode = 0;
            String sdwEnrollNumber = "";
            int idwVerifyMode = 0;
            int idwInOutMode = 0;
            int idwYear = 0;
            int idwMonth = 0;
            int idwDay = 0;
            int idwHour = 0;
            int idwMinute = 0;
            int idwSecond = 0;
            int idwWorkcode = 0;

            List<Dictionary<string, string>> items = new List<Dictionary<string, string>>();


            items.Clear();

            // The device stays disabled while records are read; both branches fall through to the
            // re-enable below before returning.
            axCZKEM1.EnableDevice(iMachineNumber, false);//disable the device

            if (axCZKEM1.ReadGeneralLogData(iMachineNumber))//read all the attendance records to the memory
            {
                //获取所有数据
                while (axCZKEM1.SSR_GetGeneralLogData(iMachineNumber, out sdwEnrollNumber, out idwVerifyMode,
                            out idwInOutMode, out idwYear, out idwMonth, out idwDay, out idwHour, out idwMinute, out idwSecond, ref idwWorkcode))
                //get records from the memory
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>();

                    dic.Add("sdwEnrollNumber", sdwEnrollNumber);
                    dic.Add("idwVerifyMode", idwVerifyMode.ToString());
                    dic.Add("idwInOutMode", idwInOutMode.ToString());
                    // The parts are not zero-padded, so single-digit months, days, hours, minutes
                    // and seconds appear as one digit.
                    dic.Add("date", idwYear.ToString() + "-" + idwMonth.ToString() + "-" + idwDay.ToString() + " " +
                        idwHour.ToString() + ":" + idwMinute.ToString() + ":" + idwSecond.ToString());
                    dic.Add("idwWorkcode", idwWorkcode.ToString());
                    items.Add(dic);
                }
            }
            else
            {
                axCZKEM1.GetLastError(ref idwErrorCode);

                if (idwErrorCode != 0)
                {
                    message = "Reading data from terminal failed,ErrorCode: " + idwErrorCode.ToString() + "Error";
                }
                else
                {
                    message = "No data from terminal returns!Error";
                }
            }

            axCZKEM1.EnableDevice(iMachineNumber, true);//enable the device
            // An empty message means the read succeeded, so callers get either a list of
            // dictionaries or a one-element string array and must handle both shapes.
            if (message == "")
            {
                return items;
            }
            else
            {
                return new string[] { message };
            }

        }

        //获取所有用户信息
        public async Task<object> GetAllUserInfo(dynamic input)
        {
            string message = "";
            if (bIsConnected == false)
            {
                Connect_Net(input);
            }

            
            String sEnrollNumber = "";
            String sName = "";
            String sPassword = "";
            int iPrivilege = 0;
            bool bEnabled = false;


            List<Dictionary<string, string>> items = new List<Dictionary<string, string>>();


            items.Clear();


            axCZKEM1.EnableDevice(iMachineNumber, false);//disable the device
            if (!axCZKEM1.ReadAllUserID(iMachineNumber))//read all the user information to the memory
            {
                int idwErrorCode = 0;
                axCZKEM1.GetLastError(ref idwErrorCode);
                message = "Reading data from terminal failed,ErrorCode: " + idwErrorCode.ToString() + "Error";
            }
            // This loop runs even when ReadAllUserID failed, but any rows it collects are dropped
            // because the non-empty message is returned instead.
            while (axCZKEM1.SSR_GetAllUserInfo(iMachineNumber, out sEnrollNumber, out sName, out sPassword, out iPrivilege, out bEnabled))//get all the users' information from the memory
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();

                dic.Add("sEnrollNumber", sEnrollNumber);
                dic.Add("sName", sName);
                dic.Add("sPassword", sPassword);
                dic.Add("iPrivilege", iPrivilege.ToString());
                // bool.ToString yields "True" or "False".
                dic.Add("bEnabled", bEnabled.ToString());
                items.Add(dic);
            }
            axCZKEM1.EnableDevice(iMachineNumber, true);//enable the device
            if (message != "")
            {
                return new string[] { message };
            }
            return items;

        }
    }

    
}
