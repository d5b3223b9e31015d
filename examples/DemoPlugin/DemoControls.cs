using System.Windows.Forms;
using DalteNia.MeldeTor.Service;

namespace DemoPlugin
{
    /// <summary>
    /// A plugin document: the shell shows it from the plugin bar and its exported method on the
    /// toolbar.
    /// </summary>
    [PluginControl(DisplayName = "计数器", Cat = "示例", Index = 1, IconPath = "demo.png", Help = "示例插件")]
    public class CounterControl : UserControl
    {
        readonly Label _label = new Label { Dock = DockStyle.Fill, Text = "0", Font = new System.Drawing.Font("Sans", 36) };

        public CounterControl()
        {
            Name = "CounterControl";
            Controls.Add(_label);
        }

        public string Title => "计数器";

        public int Count { get; private set; }

        [PluginControlMethod(Name = "加一", Index = 1)]
        public void Increment()
        {
            Count++;
            _label.Text = Count.ToString();
        }
    }

    /// <summary>
    /// A plugin that only a registered and authorized user may open.
    /// </summary>
    [Authorize]
    [PluginControl(DisplayName = "授权功能", Cat = "示例", Index = 2, IconPath = "demo.png", Help = "需要授权")]
    public class LicensedControl : UserControl
    {
        public LicensedControl()
        {
            Name = "LicensedControl";
            Controls.Add(new Label { Dock = DockStyle.Fill, Text = "已授权" });
        }

        public string Title => "授权功能";
    }
}
