/*
 * Drives a serial-port settings screen for a device with baud, channel, bandwidth, network ID and
 * power values. UI actions queue CMD entries on a shared list, and one background thread consumes
 * them in order. Port entries open, switch or close that thread's own SerialPort; other entries
 * are written as ASCII and their reply is collected until a terminator appears. After Link, a read
 * command is resent every two seconds until a reply parses into six fields, which are copied onto
 * the bound properties on the UI thread. Write sends each setting as a KEY=value line.
 */
using ALVIVIK.Controls;
using ALVIVIK.General;
using ALVIVIK.Utility;
using SolmeLin.Models;
using SolmeLin.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Application = System.Windows.Application;
namespace SolmeLin.ViewModels
{
    public class MainViewModel : Caliburn.Micro.PropertyChangedBase
    {
        internal List<string> defcomlist = new List<string>();
        #region Construction

        /// <summary>
        /// The worker thread is only created here and View_Loaded starts it. The timer is created
        /// stopped; only LinkToRadio_Click starts it.
        /// </summary>
        public MainViewModel()
        {
            Init_Thread();

            timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 2);//2秒定时读写
            timer.Tick += Timer_Tick;
        }

        #endregion Construction

        #region Thread
        Thread rcv_thread;
        SerialPort rcvPort;
        /// <summary>
        /// FIFO command queue shared by the UI thread, write tasks and the worker; every access
        /// locks on the list itself.
        /// </summary>
        List<CMD> rcv_cmdList = new List<CMD>();
        /// <summary>
        /// Set once a read reply has been parsed; Timer_Tick stops resending AT+ when it is true.
        /// </summary>
        private bool rcv_readed;
        /// <summary>
        /// Set on window closing; the worker loop checks it each pass and closes the port on exit.
        /// </summary>
        private bool IsExiting = false;
        /// <summary>
        /// While false, the worker keeps the port closed and idles. Open and Close both set it
        /// true, and nothing in this class sets it back to false.
        /// </summary>
        private bool thread_run = false;

        private void Init_Thread()
        {
            rcv_thread = new Thread(Rcv_ThreadHandler);
            // Being a background thread, it cannot keep the process alive after Shutdown.
            rcv_thread.IsBackground = true;

            Rcv_RecvBackHandler += Thread_Rcv_RecvBackHandler;
        }
        /// <summary>
        /// Worker loop that opens and owns rcvPort. Each pass takes one queued command and either
        /// switches the port or writes the text and waits for the reply. Baud rate 9600 and the 500
        /// ms timeouts are fixed here; the port name comes from the first port command.
        /// </summary>
        private void Rcv_ThreadHandler()
        {
            rcvPort = new SerialPort();
            rcvPort.BaudRate = 9600;
            rcvPort.ReadBufferSize = 1024 * 10;
            rcvPort.WriteBufferSize = 1024 * 10;
            rcvPort.WriteTimeout = 500;
            rcvPort.ReadTimeout = 500;

            rcvPort.Encoding = Encoding.ASCII;
            rcvPort.DtrEnable = true;
            CMD cmd = null;
            string str = null;

            try
            {
                while (!IsExiting)
                {
                    if (!thread_run)
                    {
                        if (rcvPort.IsOpen)
                        {
                            rcvPort.Close();
                        }
                        Thread.Sleep(100);
                        continue;
                    }

                    // Dequeues under the lock and releases it before any port I/O, so the UI
                    // threads are not blocked during a read of up to about 1.2 s.
                    lock (rcv_cmdList)
                    {
                        if (rcv_cmdList.Count > 0)
                        {
                            cmd = rcv_cmdList[0];
                            rcv_cmdList.RemoveAt(0);
                        }
                    }
                    // When the queue is empty, it polls again after 200 ms.
                    if (cmd == null)
                    {
                        Thread.Sleep(200);
                        continue;
                    }

                    // Errors from opening, writing or reading for one command are swallowed, so
                    // the loop goes on with the next entry.
                    try
                    {
                        // Entries with SW set are port control, not data. A COM name that differs
                        // from the current one closes the old port before renaming, because
                        // PortName cannot change while the port is open. The same name only
                        // reopens the port if it is closed.
                        if (cmd.SW != null)
                        {
                            if (cmd.SW.Contains("COM"))
                            {
                                if (!cmd.SW.Equals(rcvPort.PortName))
                                {
                                    if (rcvPort.IsOpen)
                                    {
                                        rcvPort.Close();
                                    }
                                    //串口不一致，打开新串口
                                    rcvPort.PortName = cmd.SW;
                                    rcvPort.Open();
                                }
                                else if (!rcvPort.IsOpen)
                                {
                                    rcvPort.Open();
                                }
                            }
                            else if (cmd.SW == "Close")
                            {
                                // Close only closes the port; the loop keeps running because
                                // thread_run stays true.
                                if (rcvPort.IsOpen)
                                {
                                    rcvPort.Close();
                                }
                            }

                            // Clearing cmd matters because the dequeue only assigns when the list
                            // is non-empty, so a leftover command would otherwise be handled
                            // again.
                            cmd = null;
                            continue;
                        }

                        //串口没开
                        if (!rcvPort.IsOpen)
                        {
                            // A data command that arrives while the port is closed is dropped
                            // after a short pause, not requeued.
                            Thread.Sleep(100);
                            continue;
                        }

                        rcvPort.Write(cmd.cmdstr);
                        // The reply can be null after a timeout and is still handed to the
                        // handler, which ignores null.
                        str = Thread_Reading(rcvPort);

                        if (Rcv_RecvBackHandler != null)
                        {
                            Rcv_RecvBackHandler(cmd.owner, str);
                        }


                    }
                    catch (Exception)
                    {
                    }

                    cmd = null;

                }
                // Reached once IsExiting is set. The outer catch also closes the port if anything
                // outside the per-command try throws.
                if (rcvPort.IsOpen)
                {
                    rcvPort.Close();
                }
            }
            catch
            {
                if (rcvPort.IsOpen)
                {
                    rcvPort.Close();
                }
            }
        }

        /// <summary>
        /// Accumulates ASCII text until it contains either the banner string or OK, then returns
        /// all of it. waitCnt is not reset when data arrives, so one call allows at most six empty
        /// 200 ms polls, about 1.2 s of idle waiting. On that timeout, or on any exception, it
        /// returns null even if partial text was read.
        /// </summary>
        private string Thread_Reading(SerialPort port)
        {
            string rcv = null;
            try
            {
                int cnt = 0;
                bool awsIsOK = false;
                string strSub = null;
                int waitCnt = 0;
                while (!awsIsOK)
                {
                    cnt = port.BytesToRead;
                    if (cnt == 0)
                    {
                        Thread.Sleep(200);
                        waitCnt++;
                        if (waitCnt > 5)
                        {
                            awsIsOK = true;
                        }
                        continue;
                    }

                    byte[] buffer = new byte[cnt];
                    port.Read(buffer, 0, cnt);

                    strSub += Encoding.ASCII.GetString(buffer);

                    if (strSub.Contains("************Northwind Radio Co.************") || strSub.Contains("OK"))
                    {
                        awsIsOK = true;
                        rcv = strSub;
                    }
                }
            }
            catch
            {
            }
            return rcv;
        }

        private event DelegateRecvBackHandler Rcv_RecvBackHandler;
        private delegate void DelegateRecvBackHandler(string owner, string bkstr);
        /// <summary>
        /// Only replies longer than 100 characters are parsed, and only a six-field result is used;
        /// index 1 is not copied. Properties are set through the dispatcher because this runs on
        /// the worker thread. rcv_readed is set first and stops Timer_Tick. If JudgeBaudError
        /// throws, the later fields keep their old values. Leading zeros are stripped from the
        /// network ID, so 00042 becomes 42.
        /// </summary>
        private void Thread_Rcv_RecvBackHandler(string owner, string bkstr)
        {
            if (bkstr!=null)
            {
                if (bkstr.Length > 100)
                {
                    string errstr = null;
                    List<string> bklist = RegexStr.GetH800_Back_RegexStr(bkstr, ref errstr);

                    if (bklist.Count == 6)
                    {
                         Application.Current.Dispatcher.Invoke (new Action (() =>
                        {
                            try
                            {
                                rcv_readed = true;
                                IsEdit = true;
                                BAUDRATE = JudgeBaudError(bklist[0]);
                                CHANNEL = bklist[2];
                                BANDWIDTH = bklist[3];
                                NETID = bklist[4].TrimStart('0');
                                POWER = bklist[5];
                            }
                            catch (Exception)
                            {
                            }
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Values strictly between 9600 and 10000 are reported as 9600, so 9615 gives 9600, while
        /// 9600 and 115200 pass through unchanged. Non-numeric text throws from int.Parse.
        /// </summary>
        private string JudgeBaudError(string baud)
        {
            string res = baud;
            int baudValue = int.Parse(baud);
            if (baudValue > 9600 && baudValue < 10000)
            {
                res = "9600";
            }

            return res;
        }
        #endregion Thread

        #region property
        internal List<string> portList = new List<string>();

        private ObservableCollection<string> _portList = new ObservableCollection<string>();
        public ObservableCollection<string> PortList
        {
            get { return _portList; }
            set
            {
                _portList = value;
                NotifyOfPropertyChange(() => PortList);
            }
        }

        private string _portName;
        public string PortName
        {
            get { return _portName; }
            set
            {
                _portName = value;
                NotifyOfPropertyChange(() => PortName);
                // Any non-null name enables the link button here; LinkToRadio_Click disables it
                // again if the name lacks COM.
                if (PortName != null)
                {
                    IsEnableLinkBtn = true;
                }
            }
        }

        /// <summary>
        /// Keys are the POWER strings and values are the watt labels shown in the summary after a
        /// write, so POWER has to be one of these keys for that summary to format.
        /// </summary>
        private Dictionary<string, string> _powerList = new Dictionary<string, string>() { { "30DBM", "1W" }, { "29DBM", "0.8W" }, { "27DBM", "0.5W" }, { "24DBM", "0.25W" }, { "20DBM", "0.1W" } };
        public Dictionary<string, string> PowerList
        {
            get { return _powerList; }
            set
            {
                _powerList = value;
                NotifyOfPropertyChange(() => PowerList);
            }
        }

        private bool _isEnableLinkBtn;
        public bool IsEnableLinkBtn
        {
            get { return _isEnableLinkBtn; }
            set
            {
                _isEnableLinkBtn = value;
                NotifyOfPropertyChange(() => IsEnableLinkBtn);
            }
        }

        private bool _isEdit;
        public bool IsEdit
        {
            get { return _isEdit; }
            set
            {
                _isEdit = value;
                NotifyOfPropertyChange(() => IsEdit);
            }
        }

        private string _bAUDRATE;
        public string BAUDRATE
        {
            get { return _bAUDRATE; }
            set
            {
                _bAUDRATE = value;
                NotifyOfPropertyChange(() => BAUDRATE);
            }
        }
        private string _pOWER;
        public string POWER
        {
            get { return _pOWER; }
            set
            {
                _pOWER = value;
                NotifyOfPropertyChange(() => POWER);
            }
        }
        private string _cHANNEL;
        public string CHANNEL
        {
            get { return _cHANNEL; }
            set
            {
                _cHANNEL = value;
                NotifyOfPropertyChange(() => CHANNEL);
            }
        }
        private string _bANDWIDTH;
        public string BANDWIDTH
        {
            get { return _bANDWIDTH; }
            set
            {
                _bANDWIDTH = value;
                NotifyOfPropertyChange(() => BANDWIDTH);
            }
        }
        private string _nETID;
        public string NETID
        {
            get { return _nETID; }
            set
            {
                _nETID = value;
                NotifyOfPropertyChange(() => NETID);
            }
        }

        private string _lastData;
        public string LastData
        {
            get { return _lastData; }
            set
            {
                _lastData = value;
                NotifyOfPropertyChange(() => LastData);
            }
        }

        private System.Windows.Media.Brush _msgBrush = Brushes.White;
        public System.Windows.Media.Brush MsgBrush
        {
            get { return _msgBrush; }
            set
            {
                _msgBrush = value;
                NotifyOfPropertyChange(() => MsgBrush);
            }
        }


        #endregion property

        #region Function
        /// <summary>
        /// 获取计算机上的所有串口号
        /// </summary>
        private List<string> GetLocalPorts()
        {
            // Names come straight from SerialPort.GetPortNames. The second sort puts shorter names
            // first, so COM9 (4 characters) comes before COM10 (5), the reverse of a plain string
            // sort.
            List<string> defcomlist = SerialPort.GetPortNames().ToList();

            defcomlist.Sort();

            defcomlist.Sort((x, y) =>
            {
                return x.Length - y.Length;
            }
            );

            return defcomlist;
        }

        /// <summary>
        /// 通过WMI获取插入的串口
        /// </summary>
        /// <returns></returns>
        internal List<string> GetInsertSerial()
        {
            // Queries WMI Win32_SerialPort. Ports whose PNP ID matches one of the four listed
            // patterns are left out, as are ports whose description has the excluded words. The
            // rest are added by DeviceID. Results from GetOtherPort are then appended, and the
            // list is sorted the same way as GetLocalPorts.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(new ObjectQuery("SELECT * FROM Win32_SerialPort"));
            List<string> comlist = new List<string>();
            string name = null;
            portList.Clear();

            foreach (ManagementObject mo in searcher.Get())
            {
                // The uppercase copy makes the PNP ID pattern checks case-insensitive.
                string pnpId = mo.Properties["PNPDeviceID"].Value.ToString().ToUpper();
                // Ports matching these patterns only set name and are never added to comlist.
                if (pnpId.Contains("UBLOXVCP\\PNP0501") ||
                    pnpId.Contains("ACPI\\VEN_PNP&DEV_0501") ||
                    pnpId.Contains("USB\\VID_1546&PID_01A7") ||
                    pnpId.Contains("ACPI\\PNP0501"))
                {
                    name = mo.Properties["DeviceID"].Value.ToString();
                }
                else
                {
                    string desc = mo.Properties["Description"].Value.ToString();
                    if (!desc.ToUpper().Contains("U-BLOX VIRTUAL COM PORT") && !desc.ToUpper().Contains("GPS"))
                    {
                        name = mo.Properties["DeviceID"].Value.ToString();
                        if (name != null && name.Contains("COM"))
                        {
                            if (portList.FindIndex(x => x == name) < 0)
                                comlist.Add(name);
                        }
                    }
                }
            }

            List<string> otherlist = GetOtherPort(comlist);
            if (otherlist.Count > 0)
            {
                comlist.AddRange(otherlist);
            }

            comlist.Sort();
            comlist.Sort((x, y) =>
            {
                return x.Length - y.Length;
            }
            );

            return comlist;
        }

        /// <summary>
        /// 获取可能是蓝牙模管的端口
        /// </summary>
        /// <param name="pList">之前找到的端口号 避免重复</param>
        /// <returns></returns>
        public List<string> GetOtherPort(List<string> pList)
        {
            List<string> strarr = GetHardwareInfo(HardwareEnum.Win32_PnPEntity, "Name").ToList();
            strarr = strarr.FindAll(x => x.Contains("COM"));

            List<string> comlist = new List<string>();

            foreach (var item in strarr)
            {
                // Skips entries containing ->, Bluetooth, the two excluded descriptions, or
                // exactly (COM1). Names such as (COM10) do not contain (COM1) and are kept.
                if (!item.Contains("->") &&
                    !item.Contains("Bluetooth") &&
                    !item.ToUpper().Contains("U-BLOX VIRTUAL COM PORT") &&
                    !item.ToUpper().Contains("GPS") &&
                    !item.ToUpper().Contains("(COM1)")
                    )
                {
                    // The port name is cut from just after the opening bracket of (COM up to the
                    // last closing bracket. For a name ending in (COM12), startIndex lands on the
                    // C and length is 5, giving COM12. Only lengths 4 or 5 with a numeric tail
                    // pass, so COM1 to COM99, and names already in pList are skipped.
                    int startIndex = item.IndexOf("(COM") + 1;
                    int length = item.LastIndexOf(")") - startIndex;
                    if (length == 4 || length == 5)
                    {
                        var comName = item.Substring(startIndex, length);

                        if (int.TryParse(comName.Substring(3), out int _))
                        {
                            if (!pList.Contains(comName))
                                comlist.Add(comName);
                        }
                    }
                }
            }

            return comlist;
        }


        /// <summary>
        /// 获取计算机上指定硬件信息
        /// </summary>
        /// <param name="hardType">获取类型</param>
        /// <param name="propKey">通过哪个属性查询</param>
        /// <returns></returns>
        private string[] GetHardwareInfo(HardwareEnum hardType, string propKey)
        {
            // The WQL query takes the class name from the enum value, for example Win32_PnPEntity.
            // Entries with a null value for propKey are skipped, and any exception makes the
            // method return null instead of an array.
            List<string> strs = new List<string>();
            try
            {
                using (var searcher = new ManagementObjectSearcher("select * from " + hardType))
                {
                    //通过searcher实例的get方法来查找出符合的实例，这里得到的是实例集合ManagementObjectCollection the collection of WMI objects. 
                    var hardInfos = searcher.Get();

                    //通过遍历需找出由propKey指定的具体某个实例的值 
                    foreach (var hardInfo in hardInfos)
                    {
                        if (hardInfo.Properties[propKey].Value != null)
                        {
                            String strvalue = hardInfo.Properties[propKey].Value.ToString();
                            strs.Add(strvalue);
                        }
                    }
                }
                return strs.ToArray();
            }
            catch
            {
                return null;
            }
            finally
            {
                strs = null;
            }
        }
        /// <summary>
        /// Clears IsEdit so editing stays off until a reply is parsed, then queues the read
        /// command. Its reply is recognised by Thread_Reading on OK or the banner.
        /// </summary>
        private void SendAT()
        {
            IsEdit = false;
            Send("read", "AT+\r\n");  //用AT+\r\n读当前模块参数
        }

        /// <summary>
        /// 发命令修改参数
        /// </summary>
        /// <param name="num"></param>
        /// <param name="newcmd"></param>
        private void SendNewCmd(string num, string newcmd)
        {
            // Maps a two-digit code to its KEY= prefix and queues KEY=value plus CRLF; for
            // example, (03, 20) sends CHANNEL=20. Codes other than 00 to 05 are ignored.
            string str = null;
            switch (num)
            {
                case "00":
                    str = "NETID=";
                    break;
                case "01":
                    str = "COM0BAUD=";
                    break;
                case "02":
                    str = "COM1BAUD=";
                    break;
                case "03":
                    str = "CHANNEL=";
                    break;
                case "04":
                    str = "BANDWIDTH=";
                    break;
                case "05":
                    str = "POWER=";
                    break;
                default:
                    return;
            }

            str += newcmd + "\r\n";
            Send(num, str);
        }

        private void Send(string num, string cmdstr)
        {
            try
            {
                // Each send first queues a port entry for the current PortName, so the worker
                // opens or switches to that port just before this line is written.
                Open();
                if (cmdstr.Contains("AD+"))
                {
                    //有可能改了网ID  rcv_readed的状态要改为false 否则之后定时去读的话不进去读
                    rcv_readed = false;
                }
                lock (rcv_cmdList)
                {
                    // owner is cbox_b_ plus the code, for example cbox_b_03, and is passed back
                    // together with the reply.
                    rcv_cmdList.Add(new CMD
                    {
                        owner = "cbox_b_" + num,
                        cmdstr = cmdstr,
                    }
                    );
                }
            }
            catch
            {
            }
        }


        private void GetAllPortName()
        {
            // Refills the bound collection in place rather than replacing it, so the existing
            // binding sees the changes.
            List<string> curportlist = GetLocalPorts();
            PortList.Clear();
            foreach (string item in curportlist)
            {
                PortList.Add(item);
            }
        }

        private void Open()
        {
            try
            {
                // Enables the worker loop and queues a port-switch entry. FIFO order makes sure it
                // is handled before anything queued later.
                thread_run = true;
                lock (rcv_cmdList)
                {
                    rcv_cmdList.Add(new CMD { SW = PortName });
                }
            }
            catch
            {
            }
        }

        private void Close()
        {
            try
            {
                thread_run = true;      //这里不能是false  如果是false的话刚加进去的命令还来不及处理就会停止线程
                lock (rcv_cmdList)
                {
                    // Queued behind any pending writes, so the port closes only after they have
                    // been sent.
                    rcv_cmdList.Add(new CMD { SW = "Close" });
                }
            }
            catch
            {
            }
        }
        #endregion function

        #region Event

        /// <summary>
        /// 加载时
        /// </summary>
        /// <param name="sender"></param>
        public void View_Loaded(object sender)
        {
            // Hooks Closing and sizes the outer grid. Non-tablet screens always get 800 by 280. On
            // a tablet, the 520 grid width set for English gives 600 by 210, and any other width
            // gives 700 by 240. It then fills the port list and starts the worker thread; a Thread
            // can only be started once, so this must run a single time.
            MainView view = sender as MainView;
            view.Closing += Wnd_Closing;
            if (!Models.General.IsTabletPC())
            {
                if (view.gd.Width == 520)
                {
                    view.gd_br.Width = 800;
                    view.gd_br.Height = 280;
                }
                else
                {
                    view.gd_br.Width = 800;
                    view.gd_br.Height = 280;
                }

            }
            else
            {
                if (view.gd.Width == 520)
                {
                    view.gd_br.Width = 600;
                    view.gd_br.Height = 210;
                }
                else
                {
                    view.gd_br.Width = 700;
                    view.gd_br.Height = 240;
                }
            }


            GetAllPortName();

            rcv_thread.Start();
        }
        private void Wnd_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Lets the worker loop finish and close the port; as a background thread it does not
            // delay Shutdown.
            IsExiting = true;
            Application.Current.Shutdown();
        }

        /// <summary>
        /// 打开下拉时 刷新串口列表
        /// </summary>
        public void ComboBox_DropDownOpened(object sender, EventArgs e)
        {
            // Rescanning on every drop-down picks up ports added since the last scan.
            GetAllPortName();
        }

        #region 连接按钮
        /// <summary>
        /// Requires a name containing COM. rcv_readed is reset so the timer keeps resending AT+
        /// every two seconds until a reply is parsed.
        /// </summary>
        public void LinkToRadio_Click(object sender)
        {
            if (PortName == null || !PortName.Contains("COM"))
            {
                IsEnableLinkBtn = false;
                //串口名字不对的话 让连接按钮失效
                return;
            }

            rcv_readed = false;

            SendAT();

            //有回应的话表明确实是模管
            timer.Start();
        }
        #endregion 连接按钮

        #region 写入按钮
        /// <summary>
        /// Shows a confirmation box sized 600 by 220 on non-tablets and 500 by 180 on tablets; the
        /// write itself only happens in MessageBox_Click.
        /// </summary>
        public void BtnWrite_Click(object sender, RoutedEventArgs e)
        {
            if (!Models.General.IsTabletPC())
            {
                CustomMessageBox.Show(Hwnd.GetWindowByUI(sender), Strings.GetAppResourceByName("Lng_Msg_03"), Strings.GetAppResourceByName("Msg_Warning"), MessageBoxButton.OKCancel, MessageBoxImage.None,
                               new RoutedEventHandler(MessageBox_Click), true, 600, 220);
                return;
            }


            CustomMessageBox.Show(Hwnd.GetWindowByUI(sender), Strings.GetAppResourceByName("Lng_Msg_03"), Strings.GetAppResourceByName("Msg_Warning"), MessageBoxButton.OKCancel, MessageBoxImage.None,
                               new RoutedEventHandler(MessageBox_Click), true, 500, 180);
        }
        /// <summary>
        /// Only the button named BtnYes proceeds. The UI is disabled, then a background task checks
        /// the network ID, queues the six settings and reports a summary or a red error.
        /// </summary>
        private void MessageBox_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as Button).Name == "BtnYes")
            {
                LastData = null;
                IsEdit = false;
                IsEnableLinkBtn = false;

                // Trimmed on the UI thread before the task reads it.
                NETID = NETID.Trim();

                Task.Factory.StartNew(new Action(() =>
                {
                    try
                    {
                        // A non-numeric ID throws here and ends in the catch, which shows
                        // Lng_Msg_02. The accepted range is 1 to 65535.
                        int netid = int.Parse(NETID);
                        //验证 1-65535
                        if (netid > 0 && netid < 0xffff+1)
                        {
                            // Padded to five digits, so 42 becomes 00042. These calls only queue
                            // work, with 200 ms gaps between the entries, and COM1BAUD is always
                            // set to 115200.
                            SendNewCmd("00", NETID.PadLeft(5, '0'));
                            Thread.Sleep(200);

                            SendNewCmd("01", BAUDRATE);
                            Thread.Sleep(200);

                            SendNewCmd("02", "115200");
                            Thread.Sleep(200);

                            SendNewCmd("03", CHANNEL);
                            Thread.Sleep(200);


                            SendNewCmd("04", BANDWIDTH);
                            Thread.Sleep(200);

                            SendNewCmd("05", POWER);

                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                MsgBrush = Brushes.White;
                                // Placeholders 5 to 9 are the localised labels and 0 to 4 the
                                // values. Power is shown through PowerList, so POWER must be one
                                // of its keys.
                                string ws = string.Format("{5} = {0} , {6} = {1} , {7} = {2} \r\n{8} = {3} , {9} = {4}",
                                                            NETID, BAUDRATE, CHANNEL, BANDWIDTH, PowerList[POWER],
                                                            Strings.GetAppResourceByName("Lng_H800_Netid"),
                                                            Strings.GetAppResourceByName("Lng_H800_ComBaud"),
                                                            Strings.GetAppResourceByName("Lng_H800_Channel"),
                                                            Strings.GetAppResourceByName("Lng_H800_Bandwidth"),
                                                            Strings.GetAppResourceByName("Lng_H800_Power"));

                                // Removes full-width colons the label strings may carry.
                                LastData= ws.Replace("：", "");
                            }));
                        }
                        else
                        {
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                MsgBrush = Brushes.Red;
                                LastData = Strings.GetAppResourceByName("Lng_Msg_01");
                            }));
                        }
                    }
                    catch
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            MsgBrush = Brushes.Red;
                            LastData = Strings.GetAppResourceByName("Lng_Msg_02");
                        }));
                    }
                    finally
                    {
                        // Runs on every path, so the port is queued to close and the UI is
                        // re-enabled even after a rejected ID or an exception.
                        Close();
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            IsEdit = true;
                            IsEnableLinkBtn = true;
                        }));

                    }
                }));
            }
        }
        #endregion 写入按钮

        #region 定时
        DispatcherTimer timer;
        /// <summary>
        /// Resends AT+ every two seconds until a parsed reply has set rcv_readed.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (rcv_readed)
            {
                //收到回复就收手
                timer.Stop();
                return;
            }

            SendAT();
        }
        #endregion 定时


        #region 参数改变

        /// <summary>
        /// The command code is the text after the last underscore of the combo box name, so a box
        /// named cbox_b_03 sends CHANNEL=value. A missing selection or an unknown suffix is
        /// ignored.
        /// </summary>
        public void Param_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ComboBox cbox = e.OriginalSource as ComboBox;
                if (cbox != null)
                {
                    string name = cbox.Name;

                    string txt = cbox.SelectedValue.ToString();
                    int pos = name.LastIndexOf("_");
                    string num = name.Substring(pos + 1);
                    SendNewCmd(num, txt);
                }
            }
            catch
            {
            }
        }



        #endregion 参数改变

        #region 文本框事件
        /// <summary>
        /// Sends the ID as soon as the text is a number in range that differs from NETID, padded to
        /// five digits, so 7 becomes 00007. Non-numeric text throws in int.Parse and is ignored.
        /// </summary>
        public void TextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                string text = (e.OriginalSource as TextBox).Text;
                int id = int.Parse(text);
                //验证 1-65534
                if (id > 0 && id < 0xffff && NETID != text)
                {
                    SendNewCmd("00", text.PadLeft(5, '0'));
                }
            }
            catch
            {
            }
        }



        #endregion 文本框事件
        #endregion Event
    }

    /// <summary>
    /// Queue entry. A non-null SW makes it a port command (a COM name or Close); otherwise cmdstr
    /// is written and the reply is passed back with owner.
    /// </summary>
    class CMD
    {
        public string SW;
        public string cmdstr;
        public string owner;
    }
}
