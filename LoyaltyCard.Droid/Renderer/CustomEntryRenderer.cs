/*
 * Registered for every Xamarin.Forms Entry on Android, this renderer restyles the native edit
 * control after it is created: transparent background, no suggestions and white hint text.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using LoyaltyCard.Droid.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Entry), typeof(CustomEntryRenderer))]
namespace LoyaltyCard.Droid.Renderer
{
    public class CustomEntryRenderer : EntryRenderer
    {
        public CustomEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Control is the native EditText and can be null while the element is being torn down,
            // so styling is applied only when it exists.
            if (Control != null)
            {
                // A transparent GradientDrawable replaces the default background drawable, which
                // removes the platform underline.
                var gd = new GradientDrawable();
                gd.SetColor(Android.Graphics.Color.Transparent.ToArgb());
                Control.SetBackground(gd);
                Control.SetRawInputType(InputTypes.TextFlagNoSuggestions);
                Control.SetHintTextColor(Android.Graphics.Color.White);
            }
        }
    }
}
