using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Answers the next file dialog the way a person would: a timer started before the click finds
/// the dialog, types the file name into the box beside "File name:" and presses its Open or Save
/// button; with no name it presses Cancel.
/// </summary>
public static class Dialogs
{
    public static void AnswerNext(string fileName)
    {
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && Button(f, "Cancel") != null);
            if (form == null) return;
            timer.Stop();
            timer.Dispose();
            if (fileName == null)
            {
                Button(form, "Cancel").PerformClick();
                return;
            }
            var label = All(form).OfType<Label>().First(l => l.Text.StartsWith("File name"));
            var box = All(form).OfType<ComboBox>().Where(c => c.Left > label.Left).OrderBy(c => Math.Abs(c.Top - label.Top)).First();
            box.Text = fileName;
            (Button(form, "Open") ?? Button(form, "Save")).PerformClick();
        };
        timer.Start();
    }

    static Button Button(Control form, string text) =>
        All(form).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == text);

    static IEnumerable<Control> All(Control c) =>
        c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
}
