using System;
using System.Reflection;
using System.Windows.Forms;

namespace BackEnd.Tests.P006
{
    /// <summary>Reaches a form's private controls and answers its modal dialogs, as a user would.</summary>
    static class FormAccess
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        public static object Get(object owner, string name)
        {
            Type type = owner.GetType();
            FieldInfo field = type.GetField(name, Private);
            return field != null ? field.GetValue(owner) : type.GetProperty(name, Private).GetValue(owner);
        }

        public static object Call(object owner, string method, params object[] args)
        {
            return owner.GetType().GetMethod(method, Private).Invoke(owner, args);
        }

        public static void Click(object owner, string button)
        {
            ((Button)Get(owner, button)).PerformClick();
        }

        /// <summary>Runs answer on the next modal form, once it has been open for half a second
        /// (Mono's file dialog deadlocks when closed while it still makes thumbnails).</summary>
        public static void Answer(Action<Form> answer)
        {
            var timer = new Timer { Interval = 100 };
            int ticksOpen = 0;
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms)
                    if (form.Modal && form.Visible && !form.InvokeRequired && ++ticksOpen == 5)
                    {
                        timer.Dispose();
                        answer(form);
                        return;
                    }
            };
            timer.Start();
        }
    }
}
