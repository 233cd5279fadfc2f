/*
 * Shows the selected option's text as the caption; a tap, while events are wired, lists the
 * options natively, and the picked key updates the caption before onValueSelected runs.
 */
using System;
using System.Linq;
using jalrofen.app;

namespace jalrofen.view
{
    /// <summary>A button showing the selected option's text; a tap lists the options to pick from.</summary>
    internal class Dropdown : LabelButtonUIViewEx
    {
        public (string key, string text)[] options { get; set; } = Array.Empty<(string key, string text)>();

        public Action<string>? onValueSelected { get; set; }

        public void setValue(string? key)
        {
            // A key that matches no option yields the default tuple, whose null text becomes an
            // empty caption.
            Caption = options.FirstOrDefault(a => a.key == key).text ?? "";
        }

        public override void wireEvents()
        {
            base.wireEvents();
            Action = _ => UIFramework.Current.showOptions(null, null, options, true, nativeView, key =>
            {
                setValue(key);
                onValueSelected?.Invoke(key);
            });
        }

        public override void unwireEvents()
        {
            base.unwireEvents();
            Action = null;
        }
    }
}
