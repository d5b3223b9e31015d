using System;
using System.Threading;
using System.Windows.Forms;

namespace Updator
{
    /// <summary>
    /// The updater's screen: runs the update tasks on a background thread and lists every status
    /// line they report. It starts by itself when Program.AutoStart is set, else on its button.
    /// </summary>
    public class UCUpdator : UserControl
    {
        readonly ListBox _lines = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        readonly Button _start = new Button { Text = "开始更新", Dock = DockStyle.Bottom, Height = 32 };

        public UCUpdator()
        {
            Size = new System.Drawing.Size(480, 320);
            Controls.Add(_lines);
            Controls.Add(_start);
            _start.Click += (s, e) => Start();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Program.AutoStart)
                Start();
        }

        public void Start()
        {
            _start.Enabled = false;
            new Thread(() => RunUpdate(new TaskUpdateParam())) { IsBackground = true }.Start();
        }

        /// <summary>
        /// 关闭主程序，逐个版本配置文件下载、比较、同步，最后启动主程序
        /// </summary>
        public void RunUpdate(TaskUpdateParam ps)
        {
            RunTask(typeof(Task00QuitMainApp), ps);
            RunTask(typeof(Task10UpdateCfgFileFinder), ps);
            for (ps.CurCfgFileIndex = 0; ps.CurCfgFileIndex < ps.CfgFiles.Count; ps.CurCfgFileIndex++)
            {
                if (!RunTask(typeof(Task20DownLoadVerInfoFile), ps) || !RunTask(typeof(Task30CheckVerInfoFile), ps))
                    continue;
                if (!RunTask(typeof(Task40DownLoadFiles), ps))
                    continue;
                RunTask(typeof(Task50LocalFileSync), ps);
                RunTask(typeof(Task55CopyVersionFile), ps);
                RunTask(typeof(Task60ClearResource), ps);
            }
            // The last task hides the window and ends the message loop, so it runs on the UI thread.
            OnUIThread(() => RunTask(typeof(Task70QuiteMeStartApp), ps));
        }

        bool RunTask(Type theclass, TaskUpdateParam param)
        {
            var task = Activator.CreateInstance(theclass) as IUpdateTask;
            task.StatusChanged += Task_StatusChanged;
            var ret = task.Run(param);
            task.StatusChanged -= Task_StatusChanged;
            return ret;
        }

        void Task_StatusChanged(object sender, UpateTaskArgs e)
        {
            var line = e.ToString();
            OnUIThread(() => _lines.SelectedIndex = _lines.Items.Add(line));
        }

        void OnUIThread(Action action)
        {
            if (InvokeRequired)
                Invoke(action);
            else
                action();
        }
    }
}
