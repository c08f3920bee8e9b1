// Stand-in for Acr.UserDialogs (not served by NuGet here): the loading dialog only.
// The phone shows Loading under the current page while it is up.
namespace Acr.UserDialogs
{
    public enum MaskType { Black, Clear, Gradient, None }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
        string Loading { get; }
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogs();

        public string Loading { get; private set; }

        public void ShowLoading(string title = null, MaskType? maskType = null) => Loading = title ?? "";

        public void HideLoading() => Loading = null;
    }
}
