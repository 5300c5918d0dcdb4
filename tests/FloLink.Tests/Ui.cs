using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace FloLink.Tests
{
    /// <summary>
    /// Runs a test's windows on a thread of their own, and answers the windows that a click opens
    /// as a user would, so that no test waits on a message box.
    /// </summary>
    internal static class Ui
    {
        public static void Run(Action body)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try { body(); }
                catch (Exception e) { error = e is TargetInvocationException ? e.InnerException : e; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            if (!thread.Join(30000))
                throw new TimeoutException("the windows did not finish");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).Invoke(target, args);
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>The text of a message box, or its title for another window.</summary>
        public static string TextOf(Form form)
        {
            FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return text == null ? form.Text : (string)text.GetValue(form);
        }

        /// <summary>
        /// Gives each modal window that opens while <paramref name="action"/> runs, in order, to the next
        /// answer; returns the text of every window answered.
        /// </summary>
        public static List<string> Answering(Action action, params Action<Form>[] answers)
        {
            List<string> shown = new List<string>();
            Queue<Action<Form>> pending = new Queue<Action<Form>>(answers);
            HashSet<Form> seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Modal && !seen.Contains(f));
                if (form == null || pending.Count == 0)
                    return;
                seen.Add(form);
                shown.Add(TextOf(form));
                Action<Form> answer = pending.Dequeue();
                form.BeginInvoke((Action)(() => answer(form)));
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            return shown;
        }

        /// <summary>Types a PIN into PinProtect's four boxes, one digit a box, as a user does.</summary>
        public static void TypePin(Form pinEntry, string pin)
        {
            for (int i = 0; i < 4; i++)
            {
                TextBox box = Field<TextBox>(pinEntry, "txtPin" + (i + 1));
                box.Focus();
                Application.DoEvents();
                box.Text = pin[i].ToString();
                Application.DoEvents();
            }
        }

        public static Action<Form> Reply(DialogResult result)
        {
            return form => form.DialogResult = result;
        }
    }
}
