using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace HVPActiveX.Tests
{
    /// <summary>
    /// 如网页一样承载 HPVUI, 如脚本一样调用
    /// </summary>
    public class HPVUITests
    {
        /// <summary>
        /// 在窗体中显示控件后执行测试, 关闭窗体时释放控件
        /// </summary>
        private static void Hosted(Action<HPVUI> test)
        {
            // Disposing the form also disposes the control it holds, so each test's plugin index
            // is freed when the test returns.
            using (Form form = new Form())
            {
                HPVUI ui = new HPVUI();
                form.Controls.Add(ui);
                // Shown before the test so the calls run on a visible control, as they would in a
                // page.
                form.Show();
                test(ui);
            }
        }

        [Fact]
        public void PreviewByAddressStartsAndTakesPreviewSize()
        {
            Hosted(ui =>
            {
                Assert.True(ui.HVP_StartWork("localhost", "", "", "1", false, false, "", true, false, false));
                // With only the first of the last three flags set, the control is expected to take
                // this preview size.
                Assert.Equal(new Size(1125, 530), ui.Size);
            });
        }

        [Fact]
        public void TalkStartsAndTakesTalkSize()
        {
            Hosted(ui =>
            {
                Assert.True(ui.HVP_StartWork("localhost", "", "", "1", false, false, "", false, true, true));
                // With the last two flags set instead, the expected size is the talk size.
                Assert.Equal(new Size(530, 450), ui.Size);
            });
        }

        [Fact]
        public void LanDeviceStartsByAddressAndPort()
        {
            Hosted(ui => Assert.True(ui.HVP_StartLanDeviceWork("localhost", "8000", "", "1", true, false, "", false)));
        }

        [Fact]
        public void RefusedDeviceReturnsFalse()
        {
            Hosted(ui =>
            {
                // An empty address must be refused by both entry points with false, not an
                // exception.
                Assert.False(ui.HVP_StartWork("", "", "", "1", false, false, "", true, false, false));
                Assert.False(ui.HVP_StartLanDeviceWork("", "8000", "", "1", true, false, "", false));
            });
        }

        [Fact]
        public void EachControlHasItsOwnIndexFreedOnDispose()
        {
            Hosted(first =>
            {
                HPVUI second = new HPVUI();
                // Added to the same form so it is disposed with the form even though the first
                // control is disposed early.
                first.Parent.Controls.Add(second);
                Assert.True(first.HVP_StartWork("localhost", "", "", "1", false, false, "", true, false, false));
                Assert.True(second.HVP_StartWork("localhost", "", "", "2", false, false, "", true, false, false));
                int firstIndex = Index(first);
                int secondIndex = Index(second);
                // The indices must differ, or disposing one control would free the other's index.
                Assert.NotEqual(firstIndex, secondIndex);
                first.Dispose();
                // After disposal the freed index gives -1, while the live one still gives 0.
                Assert.Equal(-1, HPVUI.HVP_ShowVideoPlugin(IntPtr.Zero, firstIndex, 0, false, false));
                Assert.Equal(0, HPVUI.HVP_ShowVideoPlugin(IntPtr.Zero, secondIndex, 0, false, false));
            });
        }

        [Fact]
        public void SafeForUntrustedCallerThroughIDispatchAndDataThroughPersistenceOnly()
        {
            Hosted(ui =>
            {
                IObjectSafety safety = ui;
                Guid dispatch = new Guid("00020400-0000-0000-C000-000000000046");
                Guid propertyBag = new Guid("37D84F60-42CB-11CE-8135-00AA004BB851");
                Guid unknown = new Guid("00000000-0000-0000-C000-000000000046");
                int caller = IObjectSafetyEnums.INTERFACESAFE_FOR_UNTRUSTED_CALLER;
                int data = IObjectSafetyEnums.INTERFACESAFE_FOR_UNTRUSTED_DATA;
                int supported;
                int enabled;
                // For IDispatch both options are supported but only the untrusted-caller option is
                // enabled; the property bag enables only untrusted-data.
                safety.GetInterfaceSafetyOptions(ref dispatch, out supported, out enabled);
                Assert.Equal(caller | data, supported);
                Assert.Equal(caller, enabled);
                safety.GetInterfaceSafetyOptions(ref propertyBag, out supported, out enabled);
                Assert.Equal(data, enabled);
                safety.SetInterfaceSafetyOptions(ref dispatch, caller, caller);
                // Asking IDispatch for the data option fails with E_FAIL; an unlisted interface
                // fails with E_NOINTERFACE.
                Assert.Equal(unchecked((int)0x80004005), Assert.Throws<COMException>(() => safety.SetInterfaceSafetyOptions(ref dispatch, data, data)).ErrorCode);
                Assert.Equal(unchecked((int)0x80004002), Assert.Throws<COMException>(() => safety.GetInterfaceSafetyOptions(ref unknown, out supported, out enabled)).ErrorCode);
            });
        }

        /// <summary>
        /// 控件在插件中的标识符
        /// </summary>
        private static int Index(HPVUI ui)
        {
            // Reads the private field by name, so renaming iValue breaks this only at run time.
            return (int)typeof(HPVUI).GetField("iValue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ui);
        }
    }
}
