/*
 * Runs a delegate on the thread that owns a Windows Forms control, going through the blocking
 * Invoke only when the caller is on another thread.
 */
using System;
using System.Windows.Forms;

namespace Mxbase.Com.BaseUtil
{
    public static class ControlExtensions
    {
        /// <summary>
        /// 在控件的 UI 线程上执行, 已在该线程时直接执行
        /// </summary>
        public static void InvokeOnUiThreadIfRequired(this Control control, Action action)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
