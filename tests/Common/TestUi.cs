/*
 * Find builds on All, which walks the control tree depth first, yielding each parent before its
 * children.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests.Common
{
    /// <summary>
    /// What several test projects do alike: pump the message loop, look through a window's
    /// controls, hash a file as the update lists do, and compile a small program.
    /// </summary>
    public static class TestUi
    {
        /// <summary>
        /// Processes window messages every 10 ms until the condition holds or ms milliseconds pass;
        /// on timeout it returns silently, so callers assert afterwards.
        /// </summary>
        public static void Pump(Func<bool> until, int ms = 10000)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (!until() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (var d in All(c)) yield return d;
            }
        }

        public static T Find<T>(Control root) where T : Control
        {
            return All(root).OfType<T>().FirstOrDefault();
        }

        public static string Md5(string file)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(File.ReadAllBytes(file)).Select(b => b.ToString("x2")));
        }

        public static void Compile(string output, bool exe, string source, params string[] references)
        {
            var options = new CompilerParameters(references) { GenerateExecutable = exe, OutputAssembly = output };
            var result = CodeDomProvider.CreateProvider("CSharp").CompileAssemblyFromSource(options, source);
            // CompilerResults.Errors holds warnings as well as errors, so either one fails the
            // test.
            Assert.Empty(result.Errors);
        }
    }
}
