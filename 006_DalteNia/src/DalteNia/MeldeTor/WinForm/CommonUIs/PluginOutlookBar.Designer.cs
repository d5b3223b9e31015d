namespace DalteNia.MeldeTor.WinForm.CommonUIs
{
    partial class PluginOutlookBar
    {
        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PluginOutlookBar
            // 
            this.Name = "PluginOutlookBar";
            this.Size = new System.Drawing.Size(150, 431);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
