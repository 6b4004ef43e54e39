using System;
using System.Reflection;
using System.Windows.Forms;
using HVPActiveX;

namespace HVPDemo
{
    /// <summary>
    /// 代替网页承载 HPVUI, 如脚本一样调用其接口
    /// </summary>
    static class Program
    {
        /// <summary>
        /// 参数: 接口名 (HVP_StartWork 或 HVP_StartLanDeviceWork), 再按其声明顺序给出各参数
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Form form = new Form();
            HPVUI ui = new HPVUI();
            form.AutoSize = true;
            form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            form.Controls.Add(ui);
            // Runs after Shown so the control is on screen, like a script after the page loads.
            form.Shown += delegate
            {
                // args[0] must name a public method with no overload; no match gives null.
                MethodInfo method = typeof(HPVUI).GetMethod(args[0]);
                ParameterInfo[] parameters = method.GetParameters();
                object[] values = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    // Each string is converted to the declared type, e.g. "false" to bool; too few
                    // arguments throw.
                    values[i] = Convert.ChangeType(args[i + 1], parameters[i].ParameterType);
                }
                Console.WriteLine(method.Invoke(ui, values));
            };
            Application.Run(form);
        }
    }
}
