using System;

namespace Siemens.Automation.Pdm.UI.Factory
{
    /// <summary>
    /// Tells which kind of form was created or closed.
    /// </summary>
    public class FormEventArgs : EventArgs
    {
        public FormEventArgs(FormKind kind, FormAction action)
        {
            Kind = kind;
            Action = action;
        }

        public FormKind Kind { get; }

        public FormAction Action { get; }
    }
}
