// Stand-in for DevExpress.XamarinForms.Editors (not served by NuGet here). Each editor is the
// Xamarin.Forms view it stands for, with the properties and events the app's XAML and code use;
// the label of an editor is its placeholder (or a picker's title), so the phone shows it.
using System;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors
{
    public class TextEdit : Entry
    {
        public string LabelText { get => Placeholder; set => Placeholder = value; }
        [TypeConverter(typeof(FontSizeConverter))]
        public double LabelFontSize { get; set; }
        public bool ReserveBottomTextLine { get; set; }
        public bool IsLabelFloating { get; set; }
        public Color BorderColor { get; set; }
        public Color FocusedBorderColor { get; set; }
        public Color FocusedLabelColor { get; set; }
        public double BorderThickness { get; set; }
        public string ErrorText { get; set; }
        public Color ErrorColor { get; set; }
        public bool HasError { get; set; }
    }

    public class PasswordEdit : TextEdit
    {
        public PasswordEdit() => IsPassword = true;
    }

    public class ComboBoxEdit : Picker
    {
        public ComboBoxEdit() => SelectedIndexChanged += (s, e) => SelectionChanged?.Invoke(this, e);

        public event EventHandler SelectionChanged;

        public string DisplayMember { set => ItemDisplayBinding = new Binding(value); }
        public string ValueMember { get; set; }
        public object SelectedValue => SelectedItem?.GetType().GetProperty(ValueMember).GetValue(SelectedItem);

        public string LabelText { get => Title; set => Title = value; }
        [TypeConverter(typeof(FontSizeConverter))]
        public double LabelFontSize { get; set; }
        public double TextFontSize { get => FontSize; set => FontSize = value; }
        public bool ReserveBottomTextLine { get; set; }
        public bool IsLabelFloating { get; set; }
        public Color BorderColor { get; set; }
        public Color FocusedBorderColor { get; set; }
        public Color FocusedLabelColor { get; set; }
        public double BorderThickness { get; set; }
        public string ErrorText { get; set; }
        public Color ErrorColor { get; set; }
        public bool HasError { get; set; }
    }

    public class CheckEdit : CheckBox
    {
        public string Label { get; set; }
        [TypeConverter(typeof(FontSizeConverter))]
        public double LabelFontSize { get; set; }
        public Color LabelColor { get; set; }
        public Color CheckBoxColor { get => Color; set => Color = value; }
        public Color CheckedCheckBoxColor { get; set; }
    }

    public class SimpleButton : Button
    {
        public double BorderThickness { get => BorderWidth; set => BorderWidth = value; }
    }
}

namespace DevExpress.XamarinForms.Editors.Native
{
    // The app names this namespace but uses nothing from it.
    internal static class Namespace
    {
    }
}

namespace DevExpress.XamarinForms.Navigation
{
    // The app names this namespace but uses nothing from it.
    internal static class Namespace
    {
    }
}
