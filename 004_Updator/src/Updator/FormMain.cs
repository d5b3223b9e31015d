/*
 * Hosts one UCUpdator control in a centered, always-on-top window without a maximize button,
 * titled from the shared SettingUpdateApp singleton.
 */
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Dorvitec.Core;

namespace Updator
{
	public class FormMain : RadForm
	{
		public FormMain()
		{
			this.Icon = global::Updator.Properties.Resources.update;
			UCUpdator ucupdator = new UCUpdator();
			// Fill docking makes the control resize with the form.
			ucupdator.Dock = DockStyle.Fill;
			base.Text = Singleton<SettingUpdateApp>.Instance.Title;
			base.Controls.Add(ucupdator);
			base.StartPosition = FormStartPosition.CenterScreen;
			base.TopMost = true;
			base.MaximizeBox = false;
		}
	}
}
