/*
 * Extension helpers for WinForms windows. They place any control inside a FormContainer and show
 * it as a modal dialog, a modeless window, a single-instance window or a hidden window. They also
 * attach mouse and keyboard handlers to existing forms, for dragging and for closing with Esc. The
 * Type-based ShowInDialog creates the control and passes it to the Control-based overload, which
 * finds its owner through GetHostForm. Both ShowOnlyOne overloads share the static _forminstances
 * map, keyed by runtime type: an entry is added when a window opens and removed in FormClosed. The
 * event helpers keep their state in locals captured by lambdas, so each call adds its own separate
 * set of handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dorvitec.Core;
using System.Drawing;
using System.Xml.Serialization;

namespace Dorvitec.Core
{
    public static class CtrlFormExt
    {
        /// <summary>
        /// 向上递归寻找拥有该控件的窗体
        /// </summary>
        /// <param name="ctl"></param>
        /// <returns></returns>
        public static Form GetAncestorForm(this Control ctl)
        {
            // The walk starts at ctl itself, so a Form passed in is returned as it is. A control
            // whose parent chain ends without reaching a form yields null, and so does a null
            // argument.
            for (; ctl != null; ctl = ctl.Parent)
                if (ctl is Form)
                    return ctl as Form;
            return null;
        }

        

        /// <summary>
        /// 在窗口内详细展示指定类型的UI控件，适合实时监控对象
        /// </summary>
        /// <param name="thectltype"></param>
        /// <param name="ShowinTaskBar"></param>
        /// <param name="Title"></param>
        /// <param name="host">表示这个对话框是由哪个窗口弹出的</param>
        /// <returns></returns>
        public static DialogResult ShowInDialog(this Type thectltype, bool ShowinTaskBar = false, string Title = "", Control host = null)
        {
            // Activator.CreateInstance needs a public parameterless constructor and throws without
            // one. A type that can be built but is not a Control gives null here, and the method
            // then returns Cancel without showing anything.
            var ctl = Activator.CreateInstance(thectltype) as Control;

            if (ctl != null)
            {
                return ctl.ShowInDialog(ShowinTaskBar, Title, host);
            }
            return DialogResult.Cancel;
        }
       
        /// <summary>
        /// 让无标题栏的窗体支持左键拖动窗体位置
        /// </summary>
        /// <param name="form"></param>
        public static void LeftMouseMoveForm(this Control form)
        {
            // mouseOff and leftFlag are captured by all three lambdas below and hold the drag
            // state for this call only. Calling the method twice on the same control adds a
            // second, separate set of handlers.
            Point mouseOff=new Point();
            bool leftFlag = false;
            form.MouseDown += (s, e) =>
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Stores where the host window's top-left lies from the cursor, so the window
                    // keeps that distance while dragged, also when the click lands on a child
                    // control away from the window's corner.
                    Form host = form.GetHostForm();
                    Point down = form.PointToScreen(e.Location);
                    mouseOff = host == null ? new Point(-e.X, -e.Y) : new Point(host.Left - down.X, host.Top - down.Y);
                    leftFlag = true;
                }
            };
            form.MouseMove += (s, e) =>
            {
                if (leftFlag)
                {
                    Point mouseSet = Control.MousePosition;
                    // Example: the host at screen (100, 50) and a press at screen (130, 70) give
                    // mouseOff (-30, -20). When the cursor later reaches (200, 100), the host
                    // moves to (170, 80).
                    mouseSet.Offset(mouseOff.X, mouseOff.Y);
                    // The host is looked up again on every move rather than kept from the press.
                    // When none is found, the move is ignored.
                    Form findform = form.GetHostForm();
                    if (findform != null)
                    {
                        findform.Location = mouseSet;
                    }
                }
            };
            form.MouseUp += (s, e) =>
            {
                if (leftFlag)
                {
                    // Releasing any mouse button ends the drag. The stored offset stays until the
                    // next left press overwrites it.
                    leftFlag = false;
                  
                }
            };
        }
        /// <summary>
        /// 窗体设置Esc关闭的功能
        /// </summary>
        /// <param name="form"></param>
        public static void SetKeyEscCloseForm(this Form form, bool IncludeAllCtrols = true)
        {
            if (form == null) return;
            // The form's own KeyDown sees keys only while the form itself has focus, unless
            // KeyPreview is on, so the children get the same handler below.
            form.KeyDown += (s, e) =>
              {
                  if (e.KeyCode == System.Windows.Forms.Keys.Escape)
                  {
                      // Setting DialogResult before Close makes a modal ShowDialog call return
                      // Cancel.
                      form.DialogResult = DialogResult.Cancel;
                      form.Close();
                  }
              };

            // Only the form's current direct children are covered, and only when IncludeAllCtrols
            // is set. Controls nested in containers or added later do not react to Esc.
            if (IncludeAllCtrols)
                foreach (Control ctrl in form.Controls)
                {
                    ctrl.KeyDown += (s, e) =>
                    {
                        if (e.KeyCode == System.Windows.Forms.Keys.Escape)
                        {
                            form.DialogResult = DialogResult.Cancel;
                            form.Close();
                        }
                    };
                }
        }


       //在已有窗体中返回展示UI组件的对话框 ,调用方用if(DialogResult.OK==form1.ShowInDialog())的方式使用返回值
        public static DialogResult ShowInDialog(this Control ctl, bool ShowinTaskBar = false, string Title = "", Control host=null)
        {
            // The container is disposed when ShowDialog returns, so the window exists only for
            // this blocking modal call.
            using (var form = new FormContainer())
            {
                form.SetControl(ctl);
                if (!string.IsNullOrEmpty(Title))
                {
                    form.Text = Title;
                }
                
                // Whatever GetHostForm returns for host becomes the owner. Having an owner
                // switches placement from the centre of the screen to the centre of that owner.
                form.Owner = host.GetHostForm();
                if (form.Owner != null)
                    form.StartPosition = FormStartPosition.CenterParent;
                else  form.StartPosition = FormStartPosition.CenterScreen;

                form.ShowInTaskbar = ShowinTaskBar;
                // TopMost keeps the dialog above all windows that are not topmost, including its
                // owner.
                form.TopMost = true;
                DialogResult result = form.ShowDialog();
                return result;
            }
        }
       
        /// <summary>
        /// 在控件展示在承载窗体中
        /// </summary>
        /// <param name="ctl"></param>
        /// <param name="ShowinTaskBar"></param>
        /// <param name="TopLevel"></param>
        /// <returns></returns>
        public static Form ShowInForm(this Control ctl, string title = null, bool ShowinTaskBar = false, bool TopLevel = false)
        {
            // Unlike ShowInDialog, this window is modeless and is not disposed here. The caller
            // receives the form and is responsible for its lifetime.
            FormContainer form = new FormContainer();
            form.SetControl(ctl);
            if (!string.IsNullOrEmpty(title))
            {
                form.Text = title;
            }
            form.ShowInTaskbar = ShowinTaskBar;
            form.TopMost = true;
            form.Show();
            return form;
        }
        /// <summary>
        /// Both ShowOnlyOne overloads share this map. A Form subclass maps to the form itself, and
        /// a control type maps to the FormContainer hosting it. Entries are removed only by the
        /// FormClosed handlers.
        /// </summary>
        static Dictionary<Type, Form> _forminstances = new Dictionary<Type, Form>();
        public static void ShowOnlyOne(this Form form)
        {
            // A second form of a type that is already open is never shown. The first form is
            // brought forward and the new instance is left untouched.
            if (_forminstances.ContainsKey(form.GetType()))
            {
                _forminstances[form.GetType()].Activate();
            }
            else
            {
                _forminstances[form.GetType()] = form;
                form.FormClosed += (s, e) =>
                {
                    _forminstances.Remove(form.GetType());//窗口关闭的时候，移除字段里的值
                };
                form.Show();
            }
        }
        /// <summary>
        /// 保证同一个控件只展示一个窗体
        /// </summary>
        /// <param name="ctl"></param>
        /// <returns></returns>
        public static Form ShowOnlyOne(this Control ctl)
        {
            // Example: calling ShowOnlyOne on two different instances of one control type returns
            // the first container both times, and the second control is never placed in a window.
            if (_forminstances.ContainsKey(ctl.GetType()))
            {
                _forminstances[ctl.GetType()].Activate();
                return _forminstances[ctl.GetType()];
            }
            else
            {
                FormContainer form = new FormContainer();
                form.SetControl(ctl);

                // The handler removes the entry by type, so closing the window frees the slot for
                // the next instance of that control type.
                form.FormClosed += (s, e) =>
                {
                    _forminstances.Remove(ctl.GetType());//窗口关闭的时候，移除字段里的值
                };
                _forminstances[ctl.GetType()] = form;
                form.Show();
                return form;
            }
        }
        /// <summary>
        /// 在控件展示在隐藏的承载窗体中  可选择是否能显示在任务栏，主要用于对象实时监控
        /// </summary>
        /// <param name="ctl"></param>
        public static void ShowInInvisibleForm(this Control ctl)
        {
            // Nothing stores or returns the container, so the only way back to it is through ctl's
            // ancestry, for example with GetAncestorForm.
            FormContainer form = new FormContainer();
            form.Visible = false;
            form.ShowInTaskbar = false;
            form.SetControl(ctl);
            // Show creates the window and the control's handles; Hide keeps the window off screen.
            form.Show();
            form.Hide();
        }

     

        /// <summary>
        /// 创建多个usercontrol集成一个TabControl页面，标题为userControl.Title
        /// </summary>
        /// <param name="ucs"></param>
        /// <returns></returns>
        public static TabControl CreateTabs(params UserControl[] ucs)
        {
            TabControl ctl = new TabControl();
            foreach (var item in ucs)
            {
                var page = new TabPage();
                // Title is read by reflection, so any UserControl can be passed. A null,
                // non-string or empty value falls back to the control's Name. Example: Title "Log"
                // labels the tab Log, while Title "" uses the Name.
                var Title = Reflect.GetPropertyValue(item, "Title");
                page.Text = Title == null || string.IsNullOrEmpty(Title as string) ? item.Name : Title as string;

                // Fill docking makes each control follow its page's size. The TabControl is docked
                // the same way, so it fills whatever it is added to.
                item.Dock = DockStyle.Fill;

                page.Controls.Add(item);
                ctl.TabPages.Add(page);
            }
            ctl.Dock = DockStyle.Fill;
            return ctl;
        }


		   /// <summary>
        /// 让无标题栏的窗体支持左键拖动窗体位置
        /// </summary>
        /// <param name="form"></param>
        public static void LeftMouseMoveForm(this Form form)
        {
            // This overload is chosen over the Control one when the argument is typed as Form. It
            // stores the negated press point in client coordinates, which matches the distance to
            // the window's top-left corner when the form has no title bar or border. Example: a
            // press at client (30, 20), with the cursor later at screen (200, 100), puts the form
            // at (170, 80).
            Point mouseOff = new Point();
            bool leftFlag = false;
            form.MouseDown += (s, e) =>
            {
                if (e.Button == MouseButtons.Left)
                {
                    mouseOff = new Point(-e.X, -e.Y);
                    leftFlag = true;
                }
            };
            form.MouseMove += (s, e) =>
            {
                if (leftFlag)
                {
                    Point mouseSet = Control.MousePosition;
                    mouseSet.Offset(mouseOff.X, mouseOff.Y);
                    
                    form.Location = mouseSet;
                 
                }
            };
            form.MouseUp += (s, e) =>
            {
                if (leftFlag)
                {
                    leftFlag = false;
                   
                }
            };
        }
    }
}
