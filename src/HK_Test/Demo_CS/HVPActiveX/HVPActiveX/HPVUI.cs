using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace HVPActiveX
{
    [Guid("5564bd5d-1d6b-5e9b-b635-2a046951c0db")]
    public partial class HPVUI : UserControl, IObjectSafety
    {
        #region 定义接口符号
        const string _IID_IDispatch             = " {00020400-0000-0000-C000-000000000046} ";
        const string _IID_IDispatchEx           = " {a6ef9860-c720-11d0-9337-00a0c90dcaa9} ";
        const string _IID_IPersistStorage       = " {0000010A-0000-0000-C000-000000000046} ";
        const string _IID_IPersistStream        = " {00000109-0000-0000-C000-000000000046} ";
        const string _IID_IPersistPropertyBag   = " {37D84F60-42CB-11CE-8135-00AA004BB851} ";
        const int INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001;
        const int INTERFACESAFE_FOR_UNTRUSTED_DATA   = 0x00000002;
        const int S_OK = 0;
        /// <summary>
        /// These HRESULTs exceed int.MaxValue, so unchecked is needed to keep the same bit pattern.
        /// </summary>
        const int E_FAIL = unchecked((int)0x80004005);
        const int E_NOINTERFACE = unchecked((int)0x80004002);
        #endregion
        private bool _fSafeForScripting = true;
        private bool _fSafeForInitializing = true;
        #region 静态变量
        private static int g_iCount = -1;
        #endregion
        private int iValue   = -1;
        #region 动态库导入函数
        /// <summary>
        /// 视频预览
        /// </summary>
        /// <param name="hWnd">预览窗口句柄</param>
        /// <param name="iIndex">标识符, 获取当前预览句柄 </param>
        /// <param name="iType">播放模式 0为SDK解码模式,1为回调取流 </param>
        /// <param name="bChanList"> 是否显示设备左侧设备列表 </param>
        /// <param name="isTalk"> 是否开始对讲 </param>
        [DllImport(@"HikVideoPlugin.dll", EntryPoint = "HVP_ShowVideoPlugin")]
        public static extern int HVP_ShowVideoPlugin(IntPtr hWnd, int iIndex, int iType, bool bChanList,bool isTalk);

        /// <summary>
        /// 设置视频预览信息
        /// </summary>
        /// <param name="iIndex">标识符, 获取当前预览句柄</param>
        /// <param name="szAddress">IP地址,域名,DDNS地址</param>
        /// <param name="szAlarmTime">查询告警信息开始时间</param>
        /// <param name="szSerial">序列号</param>
        /// <param name="bFlag">true 为序列号登陆，false 为IP 地址登陆</param>
        /// <param name="bSecretKey">是否启用视频加密</param>
        /// <param name="szSecretKey">视频加密密钥</param>
        [DllImport(@"HikVideoPlugin.dll", EntryPoint = "HVP_SetInfo")]
        public static extern bool HVP_SetInfo(string szAddress, string szAlarmTime,  string szSerial,  string szChanNo, bool bFlag,  bool bSecretKey,  string szSecretKey,  int iIndex,bool bAutoTalk);


        /// <summary>
        /// 设置玩具IPC,智能AP信息
        /// </summary>
        /// <param name="szAddress">IP /域名/DDNS</param>
        /// <param name="sPort">端口号</param>
        /// <param name="szAlarmTime">告警时间</param>
        /// <param name="szChanNo">通道号</param>
        /// <param name="bFlag">是否启用预览</param>
        /// <param name="bSecretKey">视频加密</param>
        /// <param name="szSecretKey">视频密钥</param>
        [DllImport(@"HikVideoPlugin.dll", EntryPoint = "HVP_SetLanDeviceInfo")]
        public static extern bool HVP_SetLanDeviceInfo(string szAddress, string sPort, string szAlarmTime, string szChanNo, bool bFlag, bool bSecretKey, string szSecretKey, int iIndex);

        /// <summary>
        /// 销毁资源
        /// </summary>
        /// <param name="iIndex">标识符, 获取当前预览句柄 </param>
        [DllImport(@"HikVideoPlugin.dll", EntryPoint = "HVP_DestroyVideoPlugin")]
        public static extern void HVP_DestroyVideoPlugin(int iIndex);
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public HPVUI()
        {
            InitializeComponent();
            // The static counter starts at -1, so the first control gets index 0, the next 1, and
            // so on. It is never decremented, so an index is not handed out again after an
            // instance is disposed.
            g_iCount++;
            iValue = g_iCount;
        }

		/// <summary>
		/// 析构
		/// </summary>
		~HPVUI()
		{
		     
		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            // This runs whether or not disposing is true, so the plugin for this index is released
            // on both the Dispose path and the finalizer path.
            HVP_DestroyVideoPlugin(iValue);
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
            base.Dispose(disposing);
		}

     #region 插件接口
        /// <summary>
        /// 启动
        /// </summary>
        /// <param name="szAddress">IP地址</param>
        /// <param name="szAlarmTime">告警时间</param>
        /// <param name="szSerial">序列号</param>
        /// <param name="szChanNo">通道号</param>
        /// <param name="bFlag">true 为序列号登陆，false 为IP 地址登陆</param>
        /// <param name="bSecretKey">是否加密</param>
        /// <param name="szSecretKey">加密秘钥</param>
        /// <param name="bChanList">左侧设备列表</param>
        /// <param name="isTalk">是否开启对讲</param>
        /// <param name="bAutoTalk">是否自动开启对讲</param>
        public bool HVP_StartWork(string szAddress, string szAlarmTime, string szSerial, string szChanNo, bool bFlag, bool bSecretKey,
             string szSecretKey, bool bChanList, bool isTalk, bool bAutoTalk)
        {
            try
            {
                if (isTalk)
                {
                    this.Width = 530;
                    this.Height = 450;
                }
                else
                {
                    // These values match the size set in the designer.
                    this.Width = 1125;
                    this.Height = 530;
                }
                // SetInfo must succeed before the window is shown. Both calls use iValue so they
                // address the same plugin instance.
                if (HVP_SetInfo(szAddress, szAlarmTime, szSerial, szChanNo, bFlag, bSecretKey, szSecretKey, iValue, bAutoTalk))
                {
                    // Handle creates the window handle if it does not exist yet. The method
                    // returns true once SetInfo succeeds, whatever HVP_ShowVideoPlugin returns.
                    HVP_ShowVideoPlugin(this.Handle, iValue, 0, bChanList, isTalk);
                    return true;
                }
                return false;
            }
			catch (System.Exception exp)
			{
			    // Exceptions such as a missing DLL are shown in a message box and then fall
			    // through to return false.
			    MessageBox.Show(exp.ToString());
			}

            return false;
        }

        /// <summary>
        /// 启动玩具IPC,AP
        /// </summary>
        /// <param name="szAddress">IP /域名/DDNS</param>
        /// <param name="szPort">端口号</param>
        /// <param name="szAlarmTime">告警信息时间</param>
        /// <param name="szChanNo">通道号</param>
        /// <param name="bFlag">是否启用预览</param>
        /// <param name="bSecretKey">是否启用视频加密</param>
        /// <param name="szSecretKey">视频加密秘钥</param>
        /// <param name="bChanList">是否显示左侧设备列表</param>
        public bool HVP_StartLanDeviceWork(string szAddress, string szPort, string szAlarmTime, string szChanNo, bool bFlag,
            bool bSecretKey, string szSecretKey, bool bChanList)
        {
            try
            {
                if (HVP_SetLanDeviceInfo(szAddress, szPort, szAlarmTime, szChanNo, bFlag, bSecretKey, szSecretKey, iValue))
                {

                    // Mode 1 is callback streaming, and talk is always off for these devices.
                    HVP_ShowVideoPlugin(this.Handle, iValue, 1, bChanList, false);
                    return true;
                }
                return false;
         
            }
            catch (System.Exception exp)
            {
                MessageBox.Show(exp.ToString());
            }
            return false;
        }

         #endregion
        /// <summary>
        /// 接口安全机制
        /// </summary>
        public void GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions)
        {
            pdwSupportedOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;
            // Script interfaces report only the untrusted-caller bit, and persistence interfaces
            // report only the untrusted-data bit.
            if (riid == new Guid(_IID_IDispatch) || riid == new Guid(_IID_IDispatchEx))
            {
                pdwEnabledOptions = _fSafeForScripting ? INTERFACESAFE_FOR_UNTRUSTED_CALLER : 0;
            }
            else if (riid == new Guid(_IID_IPersistStorage) || riid == new Guid(_IID_IPersistStream) || riid == new Guid(_IID_IPersistPropertyBag))
            {
                pdwEnabledOptions = _fSafeForInitializing ? INTERFACESAFE_FOR_UNTRUSTED_DATA : 0;
            }
            else
            {
                throw new COMException("不支持的接口", E_NOINTERFACE);
            }
        }

        public void SetInterfaceSafetyOptions(ref Guid riid, int pdwSupportedOptions, int pdwEnabledOptions)
        {
            int iSupported;
            int iEnabled;
            // For an unlisted riid this throws E_NOINTERFACE, which propagates to the caller.
            GetInterfaceSafetyOptions(ref riid, out iSupported, out iEnabled);
            // A request is refused only if it asks for a bit that is not enabled for this riid.
            // For IDispatch the enabled value is 1, so mask 3 with enabled 2 gives 3 & 2 & ~1 = 2
            // and throws, while 1/1 gives 0 and passes. Accepting a request stores nothing.
            if ((pdwSupportedOptions & pdwEnabledOptions & ~iEnabled) != 0)
            {
                throw new COMException("不安全的选项", E_FAIL);
            }
        }
    }

    /// <summary>
    /// These values must equal the private constants in HPVUI.
    /// </summary>
    public class IObjectSafetyEnums
    {
        public const int INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001;
	    public const int INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002;
    }

    #region 通用编织接口
    /// <summary>
    /// This is the IObjectSafety IID, so the interface is laid out as IUnknown-based.
    /// </summary>
    [ComImport, Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectSafety
    {
        /// <summary>
        /// Method order defines the vtable slots, so do not reorder these methods.
        /// </summary>
        void GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions);
        void SetInterfaceSafetyOptions(ref Guid riid, int pdwSupportedOptions, int pdwEnabledOptions);
    }
    #endregion
}
